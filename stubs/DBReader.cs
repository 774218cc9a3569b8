// Stand-in for the host server's scripting API and database.
using Microsoft.Data.Sqlite;

namespace SynergyServerScripting.Entities
{
	internal class DBReader : IDBReader
	{
		public DBReader(SqliteDataReader reader)
		{
			_reader = reader;
		}

		public bool Read()
		{
			return _reader.Read();
		}

		public bool IsDBNull(string column)
		{
			return _reader.IsDBNull(_reader.GetOrdinal(column));
		}

		public string GetString(string column)
		{
			return _reader.GetString(_reader.GetOrdinal(column));
		}

		public void Dispose()
		{
			_reader.Dispose();
		}

		private readonly SqliteDataReader _reader;
	}
}
