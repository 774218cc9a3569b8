/*
 * Reads and writes named settings through the scripting database layer. GetSettings queries
 * dbo.Setting for a set of names in one statement, and SaveSettings writes each pair with
 * Server.SetSetting and then commits once.
 */
using System.Collections.Generic;
using System.Linq;
using Contracts.Databases;
using SynergyServerScripting.Entities;

namespace ConnectorWFMV3
{
	public class SettingsService : ISettingsService
	{
		public Dictionary<string, string> GetSettings(HashSet<string> setting_names)
		{
			var result = new Dictionary<string, string>();

			if (setting_names == null || setting_names.Count == 0)
			{
				return result;
			}

			foreach (string setting_name in setting_names)
			{
				// Pre-seeding puts every requested name in the result; a name without a row, or
				// whose row has a NULL column, keeps an empty string.
				result.Add(setting_name, string.Empty);
			}

			// Single quotes are doubled, so a name a'b becomes the literal 'a''b' in the IN list.
			string setting_names_sql = $"'{string.Join("','", setting_names.Select(setting_name => setting_name.Replace("'", "''")))}'";

			using (IDatabase db = Databases.Create())
			{
				string sql = $"SELECT [Name], [Value] FROM dbo.[Setting] WHERE [Name] IN ({setting_names_sql})";
				using (IDBReader db_reader = db.CreateCommand(sql).ExecuteReader())
				{
					while (db_reader.Read())
					{
						if (db_reader.IsDBNull("Name") || db_reader.IsDBNull("Value"))
						{
							continue;
						}

						result[db_reader.GetString("Name")] = db_reader.GetString("Value");
					}
				}
			}

			return result;
		}

		public void SaveSettings(Dictionary<string, string> settings)
		{
			using (IDatabase db = Databases.Create())
			{
				foreach (KeyValuePair<string, string> setting in settings)
				{
					Server.SetSetting(setting.Key, setting.Value, db);
				}

				// Changes from all the SetSetting calls are committed together after the loop.
				db.CommitChanges();
			}
		}
	}
}
