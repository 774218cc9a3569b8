// Stand-in for the host server's scripting API and database.
using System;

namespace SynergyServerScripting.Entities
{
	public static class Databases
	{
		/// <summary>
		/// Opens the SQLite file that HOST_DATABASE names (default host.db in the current folder).
		/// </summary>
		public static IDatabase Create()
		{
			return new Database(Environment.GetEnvironmentVariable("HOST_DATABASE") ?? "host.db");
		}
	}
}
