// Stand-in for the host server's scripting API and database.
using System;

namespace SynergyServerScripting.Entities
{
	public static class Server
	{
		/// <summary>
		/// Inserts or replaces the named setting through the given database, inside its transaction.
		/// </summary>
		public static void SetSetting(string name, string value, IDatabase db)
		{
			DBCommand command = db.CreateCommand("INSERT OR REPLACE INTO dbo.[Setting] ([Name], [Value]) VALUES (@name, @value)");
			command.Parameters.AddWithValue("@name", name);
			command.Parameters.AddWithValue("@value", (object)value ?? DBNull.Value);
			command.ExecuteNonQuery();
		}
	}
}
