/*
 * Shows an example application's update dialogs in turn and prints what each one displays. A
 * WinForms timer with the given interval acts on the newest open form on each tick. On the
 * recent-updates form it first opens the settings dialog once. On a tabbed form it moves from the
 * first tab to the second. Otherwise it prints the form's visible controls and closes it. Between
 * dialogs the model is given one update check and two installs, one of them failed, so the later
 * dialogs have rows to show; the history file is deleted first so that no earlier activity
 * appears.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Esd.WinClient.Api.Updates;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;
using Intuit.Jalrato.Esd.WinClient.Application.UX;

namespace UpdateDialogs
{
    /// <summary>
    /// Shows each update dialog of an example application in turn, for the given number of
    /// seconds each (default 3), and prints what each one shows:
    ///   UpdateDialogs.exe [seconds]
    /// </summary>
    internal static class Program
    {
        private const string ApplicationId = "UpdateDialogsExample";

        [STAThread]
        private static int Main(string[] args)
        {
            // A non-numeric argument makes int.Parse throw; the value becomes the timer interval
            // below, so 3 gives 3000 ms.
            int seconds = args.Length > 0 ? int.Parse(args[0]) : 3;
            Application.EnableVisualStyles();
            UXUpdateDialogData data = new UXUpdateDialogData
            {
                ApplicationId = ApplicationId,
                DisplayName = "Example Product 2026",
                ShortDisplayName = "Example Product",
                ProductVersion = "1.0",
                ProductLocale = "en-US"
            };
            Model model = new Model(ApplicationId);
            string store = Path.Combine(Intuit.Jalrato.Esd.Client.Common.Utilities.ClientDirectoryUtilities.GetApplicationDataDirectory(ApplicationId), "UpdateHistory.xml");
            File.Delete(store);
            UpdateDialog dialog = new UpdateDialog(data, model);

            // The settings button is clicked only once; without this flag every tick on the
            // recent-updates form would click it again and the form would never be printed and
            // closed.
            bool openedSettings = false;
            Timer closer = new Timer { Interval = seconds * 1000 };
            closer.Tick += (s, e) =>
            {
                // The last entry of OpenForms is taken as the form being shown, the most recently
                // opened one.
                Form form = Application.OpenForms.Count > 0 ? Application.OpenForms[Application.OpenForms.Count - 1] : null;
                Button settings = form is RecentUpdatesForm && !openedSettings ? FindButton(form, "Change update settings") : null;
                if (settings != null)
                {
                    // The recent-updates dialog opens the automatic update settings dialog.
                    openedSettings = true;
                    // BeginInvoke posts the click to run after this tick handler returns, not
                    // inside it.
                    form.BeginInvoke((Action)settings.PerformClick);
                    return;
                }
                TabControl tabs = form == null ? null : Find<TabControl>(form);
                // The first tick on a tabbed form only selects the second tab; the next tick
                // prints and closes the form, so the second tab's controls are what get printed.
                if (tabs != null && tabs.SelectedIndex == 0)
                {
                    tabs.SelectedIndex = 1;
                    return;
                }
                if (form != null)
                {
                    // Closing returns the dialog's Show call, and the next tick finds the next
                    // form.
                    Print(form, "");
                    form.Close();
                }
            };
            closer.Start();

            // No activity has been added yet, so this shows the recent-updates dialog with nothing
            // recorded.
            Console.WriteLine("== recent updates with none recorded (the dialog checks and shows nothing): " + dialog.ShowRecentUpdates(null));
            Console.WriteLine("== no updates available: " + dialog.ShowNoUpdatesAvailable(null, false));

            // The times are relative to now: the check ended 3 minutes ago, and the two installs
            // ended 2 and 1 minutes ago, so they sort after it.
            model.AddActivity(new CheckForUpdatesActivity { StartDateTime = DateTime.Now.AddMinutes(-3), EndDateTime = DateTime.Now.AddMinutes(-3), IsSuccessful = true });
            model.AddActivity(Install("Tax tables update", "Updates the tax tables.", true, null, -2));
            model.AddActivity(Install("Forms update", "Adds the latest forms.", false, "Failed_InstallText", -1));
            Console.WriteLine("== recent updates: " + dialog.ShowRecentUpdates(null));
            Console.WriteLine("== update history: " + dialog.ShowUpdateHistory(null));

            string message = Path.Combine(Path.GetTempPath(), "UpdateDialogsExample.html");
            File.WriteAllText(message, "<html><body><h2>Important</h2><p>The update service will restart tonight.</p><a href=\"http://127.0.0.1/more\">More</a></body></html>");
            // Every followed link in the message page is printed through the handler.
            Console.WriteLine("== custom message: " + dialog.ShowCustomMessage(null, new Uri(message), (s, e) => Console.WriteLine("link followed: " + e.Url)));
            return 0;
        }

        /// <summary>
        /// Builds an install one minute long that ends minutes from now; with -2 it runs from 3
        /// minutes ago to 2 minutes ago. A failed install gets result code 1603 and a successful
        /// one a null code.
        /// </summary>
        private static InstallUpdateActivity Install(string title, string summary, bool ok, string error, int minutes)
        {
            return new InstallUpdateActivity
            {
                StartDateTime = DateTime.Now.AddMinutes(minutes - 1),
                EndDateTime = DateTime.Now.AddMinutes(minutes),
                IsSuccessful = ok,
                ResultCode = ok ? (int?)null : 1603,
                ErrorMessage = error,
                UpdatePackage = new UpdatePackage { UniqueId = title + "-1", VersionIndependentId = title, ComponentId = "main", DisplayTitle = title, Summary = summary }
            };
        }

        /// <summary>
        /// Depth-first search that checks each child before its descendants; it returns the first
        /// control of type T, or null.
        /// </summary>
        private static T Find<T>(Control control) where T : Control
        {
            foreach (Control child in control.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static Button FindButton(Control control, string text)
        {
            foreach (Control child in control.Controls)
            {
                // The text has to match exactly, including any mnemonic ampersand.
                Button found = child is Button && child.Text == text ? (Button)child : FindButton(child, text);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static void Print(Control control, string indent)
        {
            // Control.Visible is false when a parent is hidden, so unselected tabs print nothing;
            // text boxes are skipped.
            if (control.Visible && !string.IsNullOrEmpty(control.Text) && !(control is TextBoxBase))
            {
                Console.WriteLine(indent + control.GetType().Name + ": " + control.Text.Replace("\n", " "));
            }
            foreach (Control child in control.Controls)
            {
                Print(child, indent + "  ");
            }
            // A ListView's rows are printed after its child controls, with up to three columns
            // each; a missing subitem prints as empty text.
            ListView list = control as ListView;
            if (list != null)
            {
                foreach (ListViewItem item in list.Items)
                {
                    Console.WriteLine(indent + "  row: " + string.Join(" | ", new[] { item.Text, item.SubItems.Count > 1 ? item.SubItems[1].Text : "", item.SubItems.Count > 2 ? item.SubItems[2].Text : "" }));
                }
            }
        }
    }
}
