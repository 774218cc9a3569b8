/*
 * Drives the static sync guard through StartSync and EndSync and checks which later starts throw.
 * A UI or service run is expected to block every other start until it is ended with its own run
 * type. Manual runs block only the entries already running, and running manual syncs still let a
 * UI run start. Null or blank entries are never held.
 */
using System;
using System.Collections.Generic;
using Contracts.Data;
using Xunit;

namespace ConnectorWFMV3.Tests
{
	/// <summary>
	/// The guard is static: every test ends what it starts, and these tests share one class so they never run in parallel.
	/// </summary>
	public class ConcurrentSyncPreventerTests
	{
		[Theory]
		[InlineData(ConnectorRunType.UIImport)]
		[InlineData(ConnectorRunType.ServiceImport)]
		public void FullSyncRefusesEveryLaterStartUntilEndedByANonManualRunType(ConnectorRunType connector_run_type)
		{
			List<ConnectorManualModeSetting> job = Settings(ConnectorMappingEntityType.Job, "1");
			ConcurrentSyncPreventer.StartSync(null, connector_run_type);
			// Ending a manual job that was never started must leave the full sync in place, so the
			// three starts below still throw.
			ConcurrentSyncPreventer.EndSync(job, ConnectorRunType.ManualImport);

			Assert.Throws<Exception>(() => ConcurrentSyncPreventer.StartSync(null, ConnectorRunType.UIImport));
			Assert.Throws<Exception>(() => ConcurrentSyncPreventer.StartSync(null, ConnectorRunType.ServiceImport));
			Assert.Throws<Exception>(() => ConcurrentSyncPreventer.StartSync(job, ConnectorRunType.ManualImport));

			// Ending with the run type that started the full sync clears it, so a manual job can
			// start again.
			ConcurrentSyncPreventer.EndSync(null, connector_run_type);
			ConcurrentSyncPreventer.StartSync(job, ConnectorRunType.ManualImport);
			ConcurrentSyncPreventer.EndSync(job, ConnectorRunType.ManualImport);
		}

		[Fact]
		public void ManualSyncRefusesAJobOrCompanyAlreadyRunningButTakesOthers()
		{
			List<ConnectorManualModeSetting> first = Settings(ConnectorMappingEntityType.Job, "1");
			List<ConnectorManualModeSetting> others = Settings(ConnectorMappingEntityType.Job, "2");
			others.AddRange(Settings(ConnectorMappingEntityType.Company, "1"));
			ConcurrentSyncPreventer.StartSync(first, ConnectorRunType.ManualImport);
			// Company "1" is accepted although Job "1" is running, so entries are told apart by
			// type as well as by value.
			ConcurrentSyncPreventer.StartSync(others, ConnectorRunType.ManualImport);
			// A UI run starts while manual syncs are running, and ending it leaves them running,
			// as the refusals below show.
			ConcurrentSyncPreventer.StartSync(null, ConnectorRunType.UIImport);
			ConcurrentSyncPreventer.EndSync(null, ConnectorRunType.UIImport);

			Assert.Throws<Exception>(() => ConcurrentSyncPreventer.StartSync(first, ConnectorRunType.ManualImport));
			Assert.Throws<Exception>(() => ConcurrentSyncPreventer.StartSync(Settings(ConnectorMappingEntityType.Company, "1"), ConnectorRunType.ManualImport));
			List<ConnectorManualModeSetting> third = Settings(ConnectorMappingEntityType.Job, "3");
			List<ConnectorManualModeSetting> refused = new List<ConnectorManualModeSetting>(third);
			refused.AddRange(first);
			// Job 3 is free but Job 1 is running, so the whole list is refused. The start of Job 3
			// alone on the next line shows that the refused call held none of its entries.
			Assert.Throws<Exception>(() => ConcurrentSyncPreventer.StartSync(refused, ConnectorRunType.ManualImport));
			ConcurrentSyncPreventer.StartSync(third, ConnectorRunType.ManualImport);
			ConcurrentSyncPreventer.EndSync(third, ConnectorRunType.ManualImport);

			// After both manual syncs are ended, the same lists start again, so EndSync released
			// every entry they held.
			ConcurrentSyncPreventer.EndSync(first, ConnectorRunType.ManualImport);
			ConcurrentSyncPreventer.EndSync(others, ConnectorRunType.ManualImport);
			ConcurrentSyncPreventer.StartSync(first, ConnectorRunType.ManualImport);
			ConcurrentSyncPreventer.StartSync(others, ConnectorRunType.ManualImport);
			ConcurrentSyncPreventer.EndSync(first, ConnectorRunType.ManualImport);
			ConcurrentSyncPreventer.EndSync(others, ConnectorRunType.ManualImport);
		}

		[Fact]
		public void StaffContactsHaveOneManualSyncAtATime()
		{
			List<ConnectorManualModeSetting> staff = Settings(ConnectorMappingEntityType.StaffContact, "all");
			ConcurrentSyncPreventer.StartSync(staff, ConnectorRunType.ManualImport);

			// A second staff-contact sync is refused while one is running.
			Assert.Throws<Exception>(() => ConcurrentSyncPreventer.StartSync(staff, ConnectorRunType.ManualImport));

			ConcurrentSyncPreventer.EndSync(staff, ConnectorRunType.ManualImport);
			List<ConnectorManualModeSetting> job = Settings(ConnectorMappingEntityType.Job, "1");
			ConcurrentSyncPreventer.StartSync(job, ConnectorRunType.ManualImport);
			List<ConnectorManualModeSetting> refused = new List<ConnectorManualModeSetting>(staff);
			refused.AddRange(job);
			// Staff contacts are free here, but Job 1 is running, so the mixed list is refused.
			// The staff start below shows the refused call did not keep staff contacts held.
			Assert.Throws<Exception>(() => ConcurrentSyncPreventer.StartSync(refused, ConnectorRunType.ManualImport));
			ConcurrentSyncPreventer.EndSync(job, ConnectorRunType.ManualImport);
			ConcurrentSyncPreventer.StartSync(staff, ConnectorRunType.ManualImport);
			ConcurrentSyncPreventer.EndSync(staff, ConnectorRunType.ManualImport);
		}

		[Fact]
		public void BlankValuesAreSkipped()
		{
			var blanks = new List<ConnectorManualModeSetting> { null };
			blanks.AddRange(Settings(ConnectorMappingEntityType.Job, ""));
			blanks.AddRange(Settings(ConnectorMappingEntityType.StaffContact, " "));

			// Starting the same list twice without ending it does not throw, so a null entry and
			// empty or whitespace values are never held. That is also why this test ends nothing.
			ConcurrentSyncPreventer.StartSync(blanks, ConnectorRunType.ManualImport);
			ConcurrentSyncPreventer.StartSync(blanks, ConnectorRunType.ManualImport);
		}

		/// <summary>
		/// Returns a new one-entry list on each call, so callers can AddRange onto it without
		/// touching other lists.
		/// </summary>
		private static List<ConnectorManualModeSetting> Settings(ConnectorMappingEntityType type, string value)
		{
			return new List<ConnectorManualModeSetting> { new ConnectorManualModeSetting { Type = type, Value = value } };
		}
	}
}
