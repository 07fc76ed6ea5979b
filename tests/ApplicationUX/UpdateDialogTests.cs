/*
 * Checks the update dialog's update command against a local update server. When a published
 * package applies, the command ends on the recent-updates form and the download is recorded. When
 * none applies, it ends on the no-updates form. Run pairs each dialog with an UpdateRetriever
 * whose Applicable handler accepts all or none of the offered packages, and hands the command to
 * ClosingDialogs. ClosingDialogs runs the command on the test thread under a ControlContext while
 * a timer closes the closing forms and notes their type and label texts. The constructor sets the
 * static EsdConfiguration.MessageServer, which every later check in the process then uses.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Install;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Esd.WinClient.Api.Updates;
using Intuit.Jalrato.Esd.WinClient.Application.UX;
using Tests.Install;
using Xunit;
using Advanced = Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Tests.ApplicationUX
{
    public class UpdateDialogTests : IClassFixture<UpdateServerFixture>
    {
        /// <summary>
        /// Shared by every test of the class through IClassFixture; its Publish puts packages on
        /// the server that the retriever queries.
        /// </summary>
        private readonly UpdateServerFixture mServer;

        public UpdateDialogTests(UpdateServerFixture server)
        {
            mServer = server;
            // The static message server address is set for each test instance, so the dialog's
            // check reaches this fixture's server and not a configured one.
            EsdConfiguration.MessageServer = server.Server.BaseUri.ToString();
        }

        /// <summary>
        /// Decides which form a test ends on: with all true every offered package is applicable,
        /// with false none is.
        /// </summary>
        private class Applicable : CustomUpdatePackageApplicabilityHandler
        {
            private readonly bool mAll;

            public Applicable(bool all)
            {
                mAll = all;
            }

            public override Collection<CustomUpdatePackage> DetermineApplicableUpdates(ReadOnlyCollection<CustomUpdatePackage> customUpdatePackages)
            {
                // Always returns a new collection, either a copy of the offered packages or an
                // empty one.
                return new Collection<CustomUpdatePackage>(mAll ? customUpdatePackages.ToList() : new System.Collections.Generic.List<CustomUpdatePackage>());
            }
        }

        private static DialogResult Run(UpdateDialog dialog, bool applicable, System.Collections.Generic.List<string> shown)
        {
            // The descriptor's fields match the package the first test expects: its id
            // QB~~Pro~2024~Windows~hot1 starts with this domain, name and version.
            UpdateRetriever retriever = new UpdateRetriever(new ApplicationDescriptor { Domain = "QB", Name = "Pro", Version = "2024" });
            retriever.RegisterApplicabilityHandler(new Applicable(applicable));
            // The dialog result is passed back, but the tests assert on the shown list instead.
            return ClosingDialogs(() => dialog.CheckForUpdates(null, retriever), shown);
        }

        /// <summary>
        /// Runs the update command, closing each dialog it ends on (not the progress dialog) and
        /// noting its type and labels.
        /// </summary>
        internal static T ClosingDialogs<T>(Func<T> command, System.Collections.Generic.List<string> shown)
        {
            // The retriever raises its events on the context of the caller, here the dialogs' thread.
            // Mono's WindowsFormsSynchronizationContext posts to the first thread that made a control
            // in the process (another test's), and each new control installs one: a context over a
            // control of this thread stands in, with that installing turned off.
            System.Threading.SynchronizationContext previous = System.Threading.SynchronizationContext.Current;
            // This control is made on the test thread, so the ControlContext below marshals the
            // retriever's callbacks back to this thread.
            using (Control marshal = new Control())
            using (Timer closer = new Timer { Interval = 200 })
            {
                closer.Tick += (s, e) =>
                {
                    // OpenForms is copied to a list first because Close changes that collection
                    // during the loop.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // Only the two forms a command ends on are closed; any other open form,
                        // such as the progress dialog, is left alone.
                        if (form is RecentUpdatesForm || form is NoUpdatesAvailableForm)
                        {
                            // Each entry reads as "TypeName: label, label", which the tests match
                            // with StartsWith and Contains.
                            shown.Add(form.GetType().Name + ": " + string.Join(", ", Texts(form)));
                            form.Close();
                        }
                    }
                };
                // The timer is started before the command so it is already running when the
                // command's forms start their message loop.
                closer.Start();
                // CreateControl makes the window handle that BeginInvoke and Invoke in
                // ControlContext need.
                marshal.CreateControl();
                System.Threading.SynchronizationContext.SetSynchronizationContext(new ControlContext(marshal));
                WindowsFormsSynchronizationContext.AutoInstall = false;
                try
                {
                    return command();
                }
                finally
                {
                    // Restoring both settings in finally keeps a failing command from leaving this
                    // thread's context or the auto-install switch changed for later tests.
                    WindowsFormsSynchronizationContext.AutoInstall = true;
                    System.Threading.SynchronizationContext.SetSynchronizationContext(previous);
                }
            }
        }

        /// <summary>
        /// Post queues the callback with BeginInvoke and returns at once. Send blocks on Invoke.
        /// Both run the callback on the thread that owns the wrapped control.
        /// </summary>
        private sealed class ControlContext : System.Threading.SynchronizationContext
        {
            private readonly Control mControl;

            public ControlContext(Control control)
            {
                mControl = control;
            }

            public override void Post(System.Threading.SendOrPostCallback d, object state)
            {
                mControl.BeginInvoke(d, state);
            }

            public override void Send(System.Threading.SendOrPostCallback d, object state)
            {
                mControl.Invoke(d, state);
            }

            /// <summary>
            /// Returns the same instance, so any copy taken by the retriever still marshals to the
            /// same control.
            /// </summary>
            public override System.Threading.SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        /// <summary>
        /// Walks the control tree depth first in Controls order and yields each Label's non-empty
        /// text before the texts of that label's children. Other controls add text only through
        /// their descendants.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<string> Texts(Control control)
        {
            foreach (Control child in control.Controls)
            {
                if (child is Label && !string.IsNullOrEmpty(child.Text))
                {
                    yield return child.Text;
                }
                foreach (string text in Texts(child))
                {
                    yield return text;
                }
            }
        }

        [Fact]
        public void UpdateCommandDownloadsTheAvailableUpdateAndShowsItAmongTheRecentUpdates()
        {
            // Publishes the fixture's update, which the assertions expect to be the hot1 package
            // titled Hot fix 1.
            mServer.Publish(mServer.AppDll, mServer.AppDll);
            // A fresh GUID in the application id keeps this dialog's id apart from any other
            // run's.
            string appId = "hrep-dialog-" + Guid.NewGuid().ToString("N");
            UpdateDialog dialog = new UpdateDialog(new UXUpdateDialogData { ApplicationId = appId, DisplayName = "QB Pro 2024", ProductLocale = "en-US" });
            var shown = new System.Collections.Generic.List<string>();

            Run(dialog, true, shown);

            // Exactly one form must have closed the command, and it must list the downloaded hot
            // fix.
            string recent = Assert.Single(shown);
            Assert.StartsWith("RecentUpdatesForm: ", recent);
            Assert.Contains("Hot fix 1", recent);
            var history = dialog.Model.GetUpdateHistory(null, null, null);
            // The history holds a successful check and exactly one successful download, the hot1
            // package of the descriptor's channel.
            Assert.Contains(history, a => a is Advanced.CheckForUpdatesActivity && a.IsSuccessful);
            Advanced.UpdateActivity download = Assert.Single(history, a => a is Advanced.DownloadUpdateActivity);
            Assert.True(download.IsSuccessful);
            Assert.Equal("QB~~Pro~2024~Windows~hot1", download.UpdatePackage.VersionIndependentId);
            Assert.Empty(dialog.Model.RecentUpdateActivities);
        }

        [Fact]
        public void UpdateCommandShowsNoUpdatesWhenNoneApplies()
        {
            mServer.Publish(mServer.AppDll, mServer.AppDll);
            UpdateDialog dialog = new UpdateDialog(new UXUpdateDialogData { ApplicationId = "hrep-dialog-" + Guid.NewGuid().ToString("N"), ProductLocale = "en-US" });
            var shown = new System.Collections.Generic.List<string>();

            // The handler rejects every package, so the command ends on the no-updates form
            // without downloading.
            Run(dialog, false, shown);

            Assert.StartsWith("NoUpdatesAvailableForm: ", Assert.Single(shown));
            // The only history entry left is the check itself.
            Assert.Single(dialog.Model.GetUpdateHistory(null, null, null));
        }
    }
}
