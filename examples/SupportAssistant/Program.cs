/*
 * Launches the support assistant wizard three times and lets a 500 ms WinForms timer answer
 * whatever is shown. The first run is the default wizard, walked to the summary and cancelled. The
 * second is a customized wizard posting to a local report receiver. The third is a customized
 * wizard whose post address has no listener, so its error dialog's save path writes the report to
 * a zip file. The static flags tell Drive how to answer and are set before each launch; each
 * outcome is checked afterwards by listing the zip's entries.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Intuit.SharedServices.SupportAssistant;

namespace SupportAssistantExample
{
    // Launches the support assistant wizard and clicks through it as a user would: a timer on the
    // UI thread finds the shown page and answers it.
    static class Program
    {
        /// <summary>
        /// Shared by Main, NewReport and Drive: the log attached to every report, and the path
        /// where the third run saves its report.
        /// </summary>
        static string logFile, savedFile;
        static ReportReceiver.ReportReceiver receiver;
        /// <summary>
        /// Main sets these before the launch they apply to; Drive reads them on every tick.
        /// </summary>
        static bool fillDetails, cancelAtSummary;

        /// <summary>
        /// The task page's alternate next page points at SystemInfoPage, and the details page has
        /// one question with two answers that Drive can pick from.
        /// </summary>
        static string Xml(string postUrl)
        {
            return "<Wizard><Title>Support Assistant</Title><ReportSender><PostUrl>" + postUrl + "</PostUrl><Email>support@example.com</Email></ReportSender><Pages>" +
                "<Page Type='SupportStartPage'/>" +
                "<Page Type='SelectTaskPage'><Contents><AlternateNextPage>SystemInfoPage</AlternateNextPage><AlternateText>Review my system information</AlternateText></Contents></Page>" +
                "<Page Type='DetailsPage'><Contents><Questions><Question><Text>When did the problem start?</Text><Answers><Answer>Today</Answer><Answer>After an update</Answer></Answers></Question></Questions></Contents></Page>" +
                "<Page Type='SystemInfoPage'/><Page Type='EmailPage'/><Page Type='SummaryPage'/><Page Type='SendPage'/></Pages></Wizard>";
        }

        /// <summary>
        /// WinForms windows and the common save dialog need a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            logFile = Path.Combine(Path.GetTempPath(), "support-example.log");
            savedFile = Path.Combine(Path.GetTempPath(), "support-example-report.zip");
            File.WriteAllText(logFile, "application log: something went wrong");
            // The saved file is deleted first, so the File.Exists check later sees only a file
            // saved by this run.
            File.Delete(savedFile);
            using (receiver = new ReportReceiver.ReportReceiver())
            {
                // A WinForms timer ticks on the UI thread's message loop, so it keeps firing while
                // a wizard is shown and can touch the controls directly.
                var timer = new Timer { Interval = 500 };
                timer.Tick += (s, e) => Drive();
                timer.Start();

                Console.WriteLine("== Default wizard: walk to the summary, then cancel (its sender is the hosted database's public address, which no run here calls)");
                cancelAtSummary = true;
                new SupportAssistantManager().LaunchDefaultWizard(null);
                cancelAtSummary = false;

                Console.WriteLine("== Send to the local receiver " + receiver.Url);
                new SupportAssistantManager().LaunchCustomizedWizard(null, NewReport(), Xml(receiver.Url));
                // The receiver's newest report, or null if none arrived.
                var zip = receiver.Reports.LastOrDefault();
                Console.WriteLine(zip == null ? "Nothing arrived" : "Arrived: " + string.Join(", ", Entries(zip)));

                Console.WriteLine("== Send to an address where nobody listens, then save to a file");
                fillDetails = true;
                new SupportAssistantManager().LaunchCustomizedWizard(null, NewReport(), Xml("http://127.0.0.1:9/reports/"));
                Console.WriteLine(File.Exists(savedFile) ? "Saved: " + string.Join(", ", Entries(File.ReadAllBytes(savedFile))) : "Nothing saved");
                timer.Stop();
            }
        }

        static Report NewReport()
        {
            var report = new Report();
            // Every report carries the log file written at the start of Main.
            report.AddFileToSend(logFile, false);
            return report;
        }

        static string[] Entries(byte[] zip)
        {
            // Reads the zip from memory and returns its entry names.
            using (var file = new ZipFile(new MemoryStream(zip)))
                return file.Cast<ZipEntry>().Select(e => e.Name).ToArray();
        }

        static Control Find(Control parent, string name)
        {
            // Searches all descendants and returns the first control with that name, or null;
            // Click would then throw when it calls PerformClick on null.
            return parent.Controls.Find(name, true).FirstOrDefault();
        }

        static void Click(Control parent, string name)
        {
            ((Button) Find(parent, name)).PerformClick();
        }

        static string lastState;

        /// <summary>
        /// Prints only when the state text changes, so a page that stays up over several ticks is
        /// reported once.
        /// </summary>
        static void Say(string state)
        {
            if (state != lastState)
                Console.WriteLine("  " + state);
            lastState = state;
        }

        /// <summary>
        /// The error and save dialogs are checked before the wizard because the wizard stays in
        /// OpenForms under them; checking the wizard first would click its buttons instead.
        /// </summary>
        static void Drive()
        {
            var forms = Application.OpenForms.Cast<Form>().ToList();
            var error = forms.FirstOrDefault(f => f.Name == "ErrorDialog");
            if (error != null)
            {
                Say("Error dialog: " + Find(error, "mLabel").Text.Split('\n')[0] + " -> Email (save to a file)");
                // The button named mSave leads to the save dialog, which the next tick fills in.
                Click(error, "mSave");
                return;
            }
            var save = forms.FirstOrDefault(f => f.Text.Contains("Save"));
            if (save != null)
            {
                // The file name box is taken to be the save dialog's first editable drop-down
                // combo box.
                var name = AllControls(save).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                name.Text = savedFile;
                Say("Save dialog: " + savedFile);
                // The ampersand is removed because a mnemonic marker may be part of the button
                // text.
                AllControls(save).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
                return;
            }
            var wizard = forms.FirstOrDefault(f => f.Name == "SupportAssistantWizard");
            if (wizard == null)
                return;
            // The current page is the visible WizardPage among the wizard's direct children.
            var page = wizard.Controls.OfType<WizardPage>().FirstOrDefault(p => p.Visible);
            if (page == null)
                return;
            switch (page.Name)
            {
                case "DetailsPage":
                    if (!fillDetails)
                        Say("DetailsPage: left empty (the wizard checks no field) -> Next");
                    else
                    {
                        Find(page, "mDescription").Text = "The program closed while printing.";
                        Find(page, "mQuestion1Answers").Text = "Today";
                        Say("DetailsPage: filled in -> Next");
                    }
                    Click(wizard, "mNext");
                    break;
                case "EmailPage":
                    Find(page, "mEmail").Text = "user@example.com";
                    Say("EmailPage: user@example.com -> Next");
                    Click(wizard, "mNext");
                    break;
                case "SummaryPage":
                    var files = Find(page, "mApplicationFiles");
                    var tabs = (TabControl) Find(page, "mNotesTab");
                    // Prints the summary's tab titles and the files in its first checked list,
                    // which should include the log attached by NewReport.
                    Say("SummaryPage: tabs " + string.Join("/", tabs.TabPages.Cast<TabPage>().Select(t => t.Text)) + "; files " + string.Join(", ", AllControls(files).OfType<CheckedListBox>().First().Items.Cast<object>()));
                    if (cancelAtSummary)
                    {
                        Say("SummaryPage: Cancel");
                        // mGoodBye serves as Cancel here and as the closing button on SendPage.
                        Click(wizard, "mGoodBye");
                    }
                    else
                        Click(wizard, "mNext");
                    break;
                case "SendPage":
                    var status = Find(page, "mStatusLabel").Text;
                    Say("SendPage: " + status.Split('\n')[0]);
                    // Until the status starts with "Thank you", nothing is clicked and the next
                    // tick checks again.
                    if (status.StartsWith("Thank you"))
                        Click(wizard, "mGoodBye");
                    break;
                // The start, task and system information pages are passed with Next and nothing
                // entered.
                default:
                    Say(page.Name + " -> Next");
                    Click(wizard, "mNext");
                    break;
            }
        }

        /// <summary>
        /// Yields every descendant depth-first, each control before its children, computed lazily.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (var d in AllControls(c))
                    yield return d;
            }
        }
    }
}
