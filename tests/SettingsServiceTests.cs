/*
 * Saves settings through SettingsService into a fresh SQLite file and checks GetSettings. A later
 * save replaces an earlier value, and quotes survive. A null or missing value reads back as empty,
 * and a null or empty name set gives an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ConnectorWFMV3.Tests
{
	public class SettingsServiceTests
	{
		public SettingsServiceTests()
		{
			// xUnit builds a new instance for each test, so each test gets its own new database
			// file through the HOST_DATABASE variable that Databases.Create reads.
			Environment.SetEnvironmentVariable("HOST_DATABASE", Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.db"));
		}

		[Fact]
		public void SavedSettingsComeBackAndAMissingOrNullValueComesBackEmpty()
		{
			var settings_service = new SettingsService();
			settings_service.SaveSettings(new Dictionary<string, string> { { "Region", "north" }, { "O'Brien", "it's" }, { "Blank", null } });
			settings_service.SaveSettings(new Dictionary<string, string> { { "Region", "south" } });

			Dictionary<string, string> settings = settings_service.GetSettings(new HashSet<string> { "Region", "O'Brien", "Blank", "Missing" });

			Assert.Equal(new Dictionary<string, string> { { "Region", "south" }, { "O'Brien", "it's" }, { "Blank", "" }, { "Missing", "" } }, settings);
		}

		[Fact]
		public void NoNamesGiveAnEmptyDictionary()
		{
			Assert.Empty(new SettingsService().GetSettings(null));
			Assert.Empty(new SettingsService().GetSettings(new HashSet<string>()));
		}
	}
}
