/*
 * Exercises the persistent store through freshly installed stores in new temporary directories. It
 * covers the install and upgrade status, the package and target accessors, culture-independent
 * date storage, all-or-nothing batches, and the global job, OIP job and settings records.
 * Per-application tests pass their directory to ApplicationPersistenceManager.Instance and the
 * accessors. The global-store tests instead set the static
 * ClientDirectoryUtilities.CommonApplicationDataDirectory before building accessors. Target rows
 * go in by plain SQL before any package for that target is added.
 */
using System;
using System.IO;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Xunit;

namespace Tests.DataAccess
{
	public class PersistentStoreTests
	{
		/// <summary>
		/// Returns a new GUID-named path only; nothing here creates or deletes it, so each call
		/// gives a store that no other test touches.
		/// </summary>
		private static string NewDirectory()
		{
			return Path.Combine(Path.GetTempPath(), "hesd-store-" + Guid.NewGuid().ToString("N"));
		}

		/// <summary>
		/// Every call builds an equal package, so a fresh copy gives the same unique id and the
		/// same delivery target as the one stored earlier. Its target (QB, empty parent, Pro, 2024)
		/// matches the DeliveryTarget row the tests insert.
		/// </summary>
		private static DeliveryPackageData Package(string internalName)
		{
			return new DeliveryPackageData
			{
				Domain = "QB", InternalName = internalName, MajorVersion = 1, DeliveryPackageType = "CustomUpdatePackage",
				PublishingPhase = "Live", PublishDateTime = "2024-05-01T10:00:00+00:00",
				DeliveryTarget = new DeliveryTargetData { Domain = "QB", ParentName = "", Name = "Pro", Version = "2024", Platform = "Windows" },
				DisplayTitle = new[] { new LocalizedText { Locale = "en-US", Text = "Hot fix" } }
			};
		}

		[Fact]
		public void InstallsTheStoreAndKeepsPackagesPerTarget()
		{
			var directory = NewDirectory();
			var manager = ApplicationPersistenceManager.Instance;
			manager.InstallOrUpgradePersistentStore(directory);
			Assert.Equal(PersistenceManager.PersistentStoreInstallStatus.Current, manager.GetPersistentStoreInstallStatus(directory));
			manager.GetPersistenceHelper(directory).ExecuteNonQuery(
				"INSERT INTO DeliveryTarget (Domain, ParentName, Name, Version, RegistrationDateTime) VALUES ('QB', '', 'Pro', '2024', '2024-05-01 10:00:00');");

			var packages = new DeliveryPackageBaseDataAccessor(directory);
			packages.AddDeliveryPackage(Package("hot1"));
			// The same package is added twice; Assert.Single below shows the store ends up holding
			// only one.
			packages.AddDeliveryPackage(Package("hot1"));
			packages.SetDeliveryPackageEnabled(Package("hot1").GetUniqueId(), true);

			var stored = Assert.Single(packages.GetDeliveryPackages(new[] { Package("hot1").DeliveryTarget }));
			Assert.Equal("hot1", stored.InternalName);
			Assert.Equal("Hot fix", stored.DisplayTitle[0].Text);
			Assert.True(packages.DeliveryPackageExists(Package("hot1").GetUniqueId()));

			var targets = new DeliveryTargetBaseDataAccessor(directory);
			// The target key joins domain, parent, name, version and platform with '~'; the empty
			// parent gives the double tilde in "QB~~Pro~2024~Windows". Reading it back in lower
			// case still finds the hash, so the lookup ignores case.
			targets.SetLastServerHash("QB~~Pro~2024~Windows", "Live", "abc=");
			Assert.Equal("abc=", targets.GetLastServerHash("qb~~pro~2024~windows", "Live"));
		}

		[Fact]
		public void UpgradesAnOlderStoreByReinstallingIt()
		{
			var directory = NewDirectory();
			var manager = ApplicationPersistenceManager.Instance;
			manager.InstallOrUpgradePersistentStore(directory);
			var helper = manager.GetPersistenceHelper(directory);
			helper.ExecuteNonQuery("INSERT INTO DeliveryTarget (Domain, ParentName, Name, Version, RegistrationDateTime) VALUES ('QB', '', 'Pro', '2024', '2024-05-01 10:00:00');");
			// Lowering the recorded schema version to '1.0' makes the store report
			// UpgradeRequired.
			helper.ExecuteNonQuery("UPDATE SchemaVersion SET Version = '1.0';");
			Assert.Equal(PersistenceManager.PersistentStoreInstallStatus.UpgradeRequired, manager.GetPersistentStoreInstallStatus(directory));

			manager.InstallOrUpgradePersistentStore(directory);

			Assert.Equal(PersistenceManager.PersistentStoreInstallStatus.Current, manager.GetPersistentStoreInstallStatus(directory));
			// The null result shows the target row inserted before the upgrade is gone, so
			// upgrading reinstalls the store rather than keeping its data.
			Assert.Null(helper.ExecuteNonTransactedScalar("SELECT Id FROM DeliveryTarget;"));
		}

		[Fact]
		public void PackageDatesAreStoredInTheGregorianCalendarWhateverTheCulture()
		{
			var directory = NewDirectory();
			ApplicationPersistenceManager.Instance.InstallOrUpgradePersistentStore(directory);
			var helper = ApplicationPersistenceManager.Instance.GetPersistenceHelper(directory);
			helper.ExecuteNonQuery("INSERT INTO DeliveryTarget (Domain, ParentName, Name, Version, RegistrationDateTime) VALUES ('QB', '', 'Pro', '2024', '2024-05-01 10:00:00');");
			var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			// th-TH uses the Thai Buddhist calendar in .NET, so a culture-bound write would give
			// year 2567 instead of 2024.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
			try
			{
				new DeliveryPackageBaseDataAccessor(directory).AddDeliveryPackage(Package("hot1"));
			}
			finally
			{
				// Restored in finally so later tests on this thread do not inherit the Thai
				// culture.
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}

			var stored = helper.ExecuteNonTransactedScalar("SELECT PublishDateTime FROM DeliveryPackage;");
			Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0), Convert.ToDateTime(stored, System.Globalization.CultureInfo.InvariantCulture));
		}

		[Fact]
		public void ABatchThatFailsPartWayWritesNothing()
		{
			var directory = NewDirectory();
			var manager = ApplicationPersistenceManager.Instance;
			manager.InstallOrUpgradePersistentStore(directory);
			var helper = manager.GetPersistenceHelper(directory);
			var insert = "INSERT INTO DeliveryTarget (Domain, ParentName, Name, Version, RegistrationDateTime) VALUES ('QB', '', 'Pro', '2024', '2024-05-01 10:00:00')";

			// The second of two identical inserts throws; the null Id below shows the first insert
			// was rolled back too, so the array runs as one transaction.
			Assert.ThrowsAny<Exception>(() => helper.ExecuteNonQuery(new[] { insert, insert }));

			Assert.Null(helper.ExecuteNonTransactedScalar("SELECT Id FROM DeliveryTarget;"));
		}

		[Fact]
		public void WritesAndReadsGlobalJobAndSettingsRecords()
		{
			// The global accessors take their location from this static, so it is pointed at a
			// fresh directory before they are created.
			ClientDirectoryUtilities.CommonApplicationDataDirectory = NewDirectory();
			var jobs = new EsdJobDataAccessor();
			var settings = new SettingsDataAccessor();

			jobs.AddEsdJob("job-1", 4096);
			settings.SetInstallCount(3);

			Assert.True(jobs.Exists("job-1"));
			Assert.Equal(4096, jobs.GetTotalSize("job-1"));
			Assert.Equal(3, settings.GetInstallCount());
			// RemoveEsdJob returns 1 here, one for the single job removed.
			Assert.Equal(1, jobs.RemoveEsdJob("job-1"));
			Assert.False(jobs.Exists("job-1"));
		}

		[Fact]
		public void AFreshGlobalStoreKeepsOipJobs()
		{
			ClientDirectoryUtilities.CommonApplicationDataDirectory = NewDirectory();
			var oipJobs = new OipJobDataAccessor();

			oipJobs.AddOipJob("job-1", "oip-1");
			oipJobs.UpdateTransferStatus("job-1", TransferStatus.Suspended);

			Assert.Equal("oip-1", oipJobs.GetOipJobId("job-1"));
			Assert.Equal(TransferStatus.Suspended, oipJobs.GetTransferStatus("job-1"));
			Assert.Equal(1, oipJobs.RemoveOipJob("job-1"));
			Assert.False(oipJobs.AssociatedJobExists("job-1"));
		}
	}
}
