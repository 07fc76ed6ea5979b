/*
 * Tests the update model's stored activity history and the sort of the recent-updates list.
 * Package makes the unique id from id and version, but the version-independent and component ids
 * from the id alone. Activity builds a one-minute activity ending the given number of minutes ago,
 * and a failed one gets result 1603 and a message. The first test writes activities through one
 * Model and reads them through a second Model over the same new temporary folder.
 */
using System;
using System.IO;
using System.Linq;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;
using Intuit.Jalrato.Esd.WinClient.Application.UX;
using Xunit;

namespace Tests.ApplicationUX
{
    public class ModelTests
    {
        private static UpdatePackage Package(string id, string version)
        {
            // For Package("a", "2") the unique id is "a-2", the title "a 2" and the component
            // "component-a".
            return new UpdatePackage { UniqueId = id + "-" + version, VersionIndependentId = id, ComponentId = "component-" + id, DisplayTitle = id + " " + version };
        }

        private static T Activity<T>(UpdatePackage package, int minutesAgo, bool ok) where T : UpdateActivity, new()
        {
            DateTime end = DateTime.Now.AddMinutes(-minutesAgo);
            // Successful activities carry no result code and no message.
            return new T { UpdatePackage = package, StartDateTime = end.AddMinutes(-1), EndDateTime = end, IsSuccessful = ok, ResultCode = ok ? (int?)null : 1603, ErrorMessage = ok ? null : "Failed_InstallText" };
        }

        [Fact]
        public void HistoryRecentAndInstalledUpdatesComeFromTheStore()
        {
            // A new folder name on each run keeps history from earlier runs out.
            string directory = Path.Combine(Path.GetTempPath(), "hrep-model-" + Guid.NewGuid().ToString("N"));
            Model model = new Model("app", directory);
            model.AddActivity(Activity<CheckForUpdatesActivity>(null, 50, true));
            model.AddActivity(Activity<InstallUpdateActivity>(Package("a", "1"), 40, true));
            model.AddActivity(Activity<InstallUpdateActivity>(Package("a", "2"), 30, true));
            model.AddActivity(Activity<DownloadUpdateActivity>(Package("b", "1"), 20, true));
            model.AddActivity(Activity<InstallUpdateActivity>(Package("b", "1"), 10, false));

            // A second model over the same folder reads what the first one wrote.
            Model reread = new Model("app", directory);
            // History is newest first. The activities ended 10 to 50 minutes ago, so the failed b
            // install comes first, and the server check, which has no package, comes last.
            Assert.Equal(new[] { "b 1", "b 1", "a 2", "a 1", null },
                reread.GetUpdateHistory(null, null, null).Select(a => a.UpdatePackage == null ? null : a.UpdatePackage.DisplayTitle));
            // Since 35 minutes ago the install activities are "a 2" at 30 minutes and "b 1" at 10
            // minutes; only the first succeeded.
            Assert.Single(reread.GetUpdateHistory(DateTime.Now.AddMinutes(-35), null, typeof(InstallUpdateActivity)), a => a.IsSuccessful);
            // "a 1" is not listed, because "a 2" shares its VersionIndependentId and came later.
            // With false, the test expects 2 entries.
            Assert.Equal(new[] { "a 2" }, reread.GetCurrentlyInstalledUpdates(true).Select(a => a.UpdatePackage.DisplayTitle));
            Assert.Equal(2, reread.GetCurrentlyInstalledUpdates(false).Count);
            Assert.Equal(4, reread.RecentUpdateActivities.Count);
            // LastServerCheck comes from the check 50 minutes ago. It is matched within 5 seconds
            // because DateTime.Now moves between the calls.
            Assert.Equal(DateTime.Now.AddMinutes(-50), reread.LastServerCheck.Value, TimeSpan.FromSeconds(5));

            reread.AcknowledgeRecentUpdateActivities();
            // The acknowledgement is stored in the folder, so a new model over it sees no recent
            // activities.
            Assert.Empty(new Model("app", directory).RecentUpdateActivities);
            // Version 3 was never recorded, yet "component-a" is expected, the same as for the
            // recorded "a" versions.
            Assert.Equal("component-a", reread.GetComponentIdForPackage(Package("a", "3")));
        }

        [Fact]
        public void RecentUpdatesSortOldestFirst()
        {
            var sorted = RecentUpdatesForm.SortRecentUpdates(new UpdateActivity[]
            {
                Activity<InstallUpdateActivity>(Package("x", "1"), 5, true),
                Activity<InstallUpdateActivity>(Package("y", "1"), 15, false),
                Activity<DownloadUpdateActivity>(Package("z", "1"), 10, true)
            }.ToList().AsReadOnly());

            // The sort ignores type and success: y ended 15 minutes ago, z 10 and x 5.
            Assert.Equal(new[] { "y 1", "z 1", "x 1" }, sorted.Select(a => a.UpdatePackage.DisplayTitle));
        }
    }
}
