/*
 * Reads named settings into a dictionary and saves a dictionary of settings.
 */
using System.Collections.Generic;

namespace Contracts.Databases
{
	public interface ISettingsService
	{
		Dictionary<string, string> GetSettings(HashSet<string> setting_names);

		void SaveSettings(Dictionary<string, string> settings);
	}
}
