// Stand-in for the host server's scripting API and database.
using Microsoft.Data.Sqlite;

namespace SynergyServerScripting.Entities
{
	public class DBCommand : SqliteCommand
	{
		public new IDBReader ExecuteReader()
		{
			return new DBReader(base.ExecuteReader());
		}
	}
}
