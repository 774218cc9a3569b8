// Stand-in for the host server's scripting API and database.
using System;

namespace SynergyServerScripting.Entities
{
	public interface IDBReader : IDisposable
	{
		bool Read();

		bool IsDBNull(string column);

		string GetString(string column);
	}
}
