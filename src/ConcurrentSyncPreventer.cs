/*
 * Serializes connector runs across threads through static state guarded by one lock. A UI or
 * service import sets a full-sync flag that makes every later StartSync throw until EndSync clears
 * it. A manual import instead claims each job or company identifier in a per-type set, and claims
 * the staff-contact type as a single flag. EndSync undoes whatever StartSync claimed, so callers
 * pass it the same settings list and run type.
 */
using System;
using System.Collections.Generic;
using Contracts.Data;

namespace ConnectorWFMV3
{
	/// <summary>
	/// Process-wide guard shared by every caller; each StartSync that returns must be paired with
	/// an EndSync using the same settings and run type, or the flags and identifiers stay set;
	/// one that throws holds nothing and is not ended.
	/// </summary>
	public static class ConcurrentSyncPreventer
	{
		public static void StartSync(List<ConnectorManualModeSetting> settings, ConnectorRunType connector_run_type)
		{
			// Checking and claiming happen under one lock, so two callers cannot both see an
			// identifier as free and both take it.
			lock (_lock_object)
			{
				if (_is_full_sync)
				{
					throw new Exception("The connector is already performing a full sync. Please try again shortly.");
				}

				// Run types other than these three claim nothing, though the full-sync check above
				// still applies to them.
				if (connector_run_type == ConnectorRunType.UIImport || connector_run_type == ConnectorRunType.ServiceImport)
				{
					_is_full_sync = true;
				}
				else if (connector_run_type == ConnectorRunType.ManualImport)
				{
					// If a later setting throws, the settings this call already registered are
					// released again, so a StartSync that throws holds nothing and is not ended.
					List<ConnectorManualModeSetting> registered_settings = new List<ConnectorManualModeSetting>();
					try
					{
						PerformManualSyncCheck(settings, registered_settings);
					}
					catch
					{
						// Only settings registered before the failing one are released. For
						// example, with Job A then Job B where B is held elsewhere, A is added and
						// then removed here, while B stays with the other sync.
						EndSync(registered_settings, connector_run_type);
						throw;
					}
				}
			}
		}

		private static void PerformManualSyncCheck(List<ConnectorManualModeSetting> settings, List<ConnectorManualModeSetting> registered_settings)
		{
			if (settings == null || settings.Count == 0)
			{
				return;
			}

			foreach (ConnectorManualModeSetting setting in settings)
			{
				if (string.IsNullOrWhiteSpace(setting?.Value))
				{
					continue;
				}

				if (setting.Type == ConnectorMappingEntityType.Job || setting.Type == ConnectorMappingEntityType.Company)
				{
					string current_sync_entity_type = setting.Type == ConnectorMappingEntityType.Job ? "job" : "company";
					// A key that is present but mapped to null is replaced by a fresh set, so the
					// Contains and Add below work on a real set.
					if (_current_entities.TryGetValue(setting.Type, out HashSet<string> current_sync_entity_identifiers))
					{
						if (current_sync_entity_identifiers == null)
						{
							_current_entities[setting.Type] = new HashSet<string>();
						}

						// Throwing before Add and before registration keeps the conflicting
						// identifier out of registered_settings, so the rollback cannot release
						// it. A value repeated within one list also throws here on its second
						// occurrence.
						if (_current_entities[setting.Type].Contains(setting.Value))
						{
							throw new Exception($"The connector is already performing another manual sync for the {current_sync_entity_type} with the identifier {setting.Value}.");
						}

						_current_entities[setting.Type].Add(setting.Value);
					}
					else
					{
						_current_entities[setting.Type] = new HashSet<string> { setting.Value };
					}
				}
				else if (setting.Type == ConnectorMappingEntityType.StaffContact && !string.IsNullOrWhiteSpace(setting.Value))
				{
					if (_is_staff_sync)
					{
						throw new Exception("The connector is already performing another manual sync for the staff contacts.");
					}
					
					_is_staff_sync = true;
				}

				// Settings of other types that carry a value are also recorded, but they hold
				// nothing and EndSync ignores them.
				registered_settings.Add(setting);
			}
		}

		public static void EndSync(List<ConnectorManualModeSetting> settings, ConnectorRunType connector_run_type)
		{
			lock (_lock_object)
			{
				if (connector_run_type == ConnectorRunType.ManualImport)
				{
					if (settings == null || settings.Count == 0)
					{
						return;
					}

					foreach (ConnectorManualModeSetting setting in settings)
					{
						if (string.IsNullOrWhiteSpace(setting?.Value))
						{
							continue;
						}

						if (setting.Type == ConnectorMappingEntityType.Job || setting.Type == ConnectorMappingEntityType.Company)
						{
							if (_current_entities.TryGetValue(setting.Type, out HashSet<string> current_sync_entity_identifiers))
							{
								if (current_sync_entity_identifiers != null && current_sync_entity_identifiers.Contains(setting.Value))
								{
									_current_entities[setting.Type].Remove(setting.Value);
								}
							}
						}
						else if (setting.Type == ConnectorMappingEntityType.StaffContact && !string.IsNullOrWhiteSpace(setting.Value))
						{
							_is_staff_sync = false;
						}
					}
				}
				else
				{
					// Any non-manual run type clears the flag, including run types for which
					// StartSync never set it.
					_is_full_sync = false;
				}
			}
		}
		
		private static readonly Dictionary<ConnectorMappingEntityType, HashSet<string>> _current_entities = new Dictionary<ConnectorMappingEntityType, HashSet<string>>();
		private static readonly object _lock_object = new object();
		private static bool _is_full_sync;
		private static bool _is_staff_sync;
	}
}
