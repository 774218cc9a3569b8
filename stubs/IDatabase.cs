// Stand-in for the host server's scripting API and database.
using System;

namespace SynergyServerScripting.Entities
{
	public interface IDatabase : IDisposable
	{
		DBCommand CreateCommand(string sql);

		void CommitChanges();
	}
}
