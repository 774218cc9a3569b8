// Stand-in for the host server's scripting API and database.
using Microsoft.Data.Sqlite;

namespace SynergyServerScripting.Entities
{
	/// <summary>
	/// The file is attached as dbo, so dbo.[Setting] resolves; every command runs in one
	/// transaction that is rolled back on Dispose unless CommitChanges was called.
	/// </summary>
	internal class Database : IDatabase
	{
		public Database(string file)
		{
			_connection = new SqliteConnection("Data Source=:memory:");
			_connection.Open();
			DBCommand command = CreateCommand("ATTACH DATABASE @file AS dbo; CREATE TABLE IF NOT EXISTS dbo.[Setting] ([Name] TEXT PRIMARY KEY, [Value] TEXT)");
			command.Parameters.AddWithValue("@file", file);
			command.ExecuteNonQuery();
			_transaction = _connection.BeginTransaction();
		}

		public DBCommand CreateCommand(string sql)
		{
			return new DBCommand { Connection = _connection, Transaction = _transaction, CommandText = sql };
		}

		public void CommitChanges()
		{
			_transaction.Commit();
		}

		public void Dispose()
		{
			_transaction.Dispose();
			_connection.Dispose();
		}

		private readonly SqliteConnection _connection;
		private readonly SqliteTransaction _transaction;
	}
}
