/*
 * Splits each argument into a name and an optional value, saves the named values through
 * SettingsService and prints what GetSettings returns for every name given. It then starts the
 * same manual job sync twice, printing the message of any exception the second start raises, and
 * ends it. Finally it times one throttled request made after sixty quick ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Contracts.Data;

namespace ConnectorWFMV3.Example
{
	/// <summary>
	/// Saves each NAME=VALUE argument, reads every name back, then shows the sync guard and the throttler at work.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			if (args.Length == 0)
			{
				Console.WriteLine("Usage: dotnet run --project example -- NAME=VALUE ... NAME ...");
				return;
			}

			var settings = new Dictionary<string, string>();
			var setting_names = new HashSet<string>();
			foreach (string arg in args)
			{
				// A count of 2 keeps later '=' signs in the value, so "a=b=c" saves "b=c" under
				// "a", while a bare "a" is only read back, never saved.
				string[] name_and_value = arg.Split('=', 2);
				setting_names.Add(name_and_value[0]);
				if (name_and_value.Length == 2)
				{
					settings[name_and_value[0]] = name_and_value[1];
				}
			}

			var settings_service = new SettingsService();
			settings_service.SaveSettings(settings);
			foreach (KeyValuePair<string, string> setting in settings_service.GetSettings(setting_names))
			{
				Console.WriteLine($"{setting.Key}={setting.Value}");
			}

			var job = new List<ConnectorManualModeSetting> { new ConnectorManualModeSetting { Type = ConnectorMappingEntityType.Job, Value = "J-100" } };
			ConcurrentSyncPreventer.StartSync(job, ConnectorRunType.ManualImport);
			try
			{
				ConcurrentSyncPreventer.StartSync(job, ConnectorRunType.ManualImport);
			}
			catch (Exception exception)
			{
				Console.WriteLine(exception.Message);
			}

			ConcurrentSyncPreventer.EndSync(job, ConnectorRunType.ManualImport);

			for (int request = 0; request < 60; request++)
			{
				RequestThrottler.Instance.AllowNewRequest();
			}

			// The stopwatch starts after the sixty requests, so it times only the wait of the
			// 61st.
			Stopwatch stopwatch = Stopwatch.StartNew();
			RequestThrottler.Instance.AllowNewRequest();
			Console.WriteLine($"The 61st request waited {stopwatch.Elapsed.TotalSeconds:F0} s.");
		}
	}
}
