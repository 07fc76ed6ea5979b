/*
 * Drives the support assistant wizard against a local report receiver. Sending posts a zip to the
 * receiver's URL, saving writes the same kind of zip to a file, and a page list from XML sets the
 * order of the wizard's pages. xUnit builds a new instance for each test, so each test gets its
 * own receiver and rewrites the log file; Dispose stops the receiver and deletes the file. Entries
 * and Entry open the posted or saved bytes with SharpZipLib to check what went into the report.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Intuit.SharedServices.SupportAssistant;
using Intuit.SharedServices.SupportAssistant.Derived;
using Xunit;

namespace Tests.SupportAssistant
{
    public class SupportAssistantTests : IDisposable
    {
        /// <summary>
        /// Collects each posted body in Reports; disposing it stops listening at Url.
        /// </summary>
        readonly ReportReceiver.ReportReceiver receiver = new ReportReceiver.ReportReceiver();
        readonly string file = Path.Combine(Path.GetTempPath(), "support-app.log");

        public SupportAssistantTests()
        {
            File.WriteAllText(file, "application log line");
        }

        public void Dispose()
        {
            receiver.Dispose();
            File.Delete(file);
        }

        /// <summary>
        /// Builds a wizard definition whose ReportSender posts to the receiver. Pages are inserted
        /// as given, and there are none by default.
        /// </summary>
        string Xml(string pages = "")
        {
            return "<Wizard><Title>Support Assistant</Title><ReportSender><PostUrl>" + receiver.Url + "</PostUrl><Email>support@example.com</Email></ReportSender><Pages>" + pages + "</Pages></Wizard>";
        }

        /// <summary>
        /// Names come back in archive order, which the send test compares exactly.
        /// </summary>
        static string[] Entries(byte[] zip)
        {
            using (var archive = new ZipFile(new MemoryStream(zip)))
                return archive.Cast<ZipEntry>().Select(e => e.Name).ToArray();
        }

        static string Entry(byte[] zip, string name)
        {
            using (var archive = new ZipFile(new MemoryStream(zip)))
            using (var reader = new StreamReader(archive.GetInputStream(archive.GetEntry(name))))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// Each report carries the log file and a user email, which shows up in UserDetails.txt.
        /// </summary>
        Report NewReport()
        {
            var report = new Report();
            report.AddFileToSend(file, false);
            report.UserInfo.Email = "user@example.com";
            return report;
        }

        [Fact]
        public void SendPostsTheZippedReportWithTheChosenFiles()
        {
            using (var wizard = new WizardForm(Xml()))
            {
                wizard.Report = NewReport();
                wizard.Send();
            }
            var zip = receiver.Reports.Single();
            // The chosen log sits between the generated FileInfo.txt and UserDetails.txt entries.
            Assert.Equal(new[] { "SystemInfo.txt", "FileInfo.txt", "support-app.log", "UserDetails.txt" }, Entries(zip));
            Assert.Equal("application log line", Entry(zip, "support-app.log"));
            Assert.Contains("Email = user@example.com", Entry(zip, "UserDetails.txt"));
        }

        [Fact]
        public void SaveWritesTheSameReportToAFile()
        {
            var saved = Path.GetTempFileName();
            try
            {
                using (var wizard = new WizardForm(Xml()))
                {
                    wizard.Report = NewReport();
                    // Marks the one attached file for sending before the report is saved.
                    wizard.Report.FileContents.FilesToSend.Cast<FileContent>().Single().Send = true;
                    // Saving marks the report as sent by email and posts nothing, as the receiver
                    // check below shows.
                    wizard.SaveReport(saved);
                    Assert.Equal(ReportSender.SendMethod.Email, wizard.ReportSender.ReportSentMethod);
                }
                Assert.Contains("support-app.log", Entries(File.ReadAllBytes(saved)));
                Assert.Empty(receiver.Reports);
            }
            finally { File.Delete(saved); }
        }

        [Fact]
        public void SendFailsWhereNobodyListensAndSendsNothingWithoutAnAddress()
        {
            // Stopping the receiver first leaves nothing listening at the posted URL, so Send
            // throws WebException.
            receiver.Dispose();
            using (var wizard = new WizardForm(Xml()))
            {
                wizard.Report = NewReport();
                Assert.Throws<WebException>(() => wizard.Send());
            }
            // A sender built from an empty ReportSender element has no post URL and returns -1
            // instead of posting.
            Assert.Equal(-1, new ReportSender(new System.Xml.XmlDocument { InnerXml = "<ReportSender/>" }.DocumentElement).Send(new byte[1], "app"));
        }

        [Fact]
        public void PagesFromXmlWalkInOrderAndByName()
        {
            var pages =
                "<Page Type='SupportStartPage'/>" +
                "<Page Type='SelectTaskPage'><Contents><AlternateNextPage>SummaryPage</AlternateNextPage><AlternateText>Look only</AlternateText></Contents></Page>" +
                "<Page Type='DetailsPage'><NextPage>SummaryPage</NextPage><Contents><Questions><Question><Text>When?</Text><Answers><Answer>Today</Answer></Answers></Question></Questions></Contents></Page>" +
                "<Page Type='EmailPage'/>" +
                "<Page Type='SummaryPage'/>";
            using (var wizard = new WizardForm(Xml(pages)))
            {
                wizard.Report = NewReport();
                // The form must be shown before page visibility can be checked; shown finds the
                // single visible WizardPage.
                wizard.Show();
                var next = (Button) wizard.Controls["mNext"];
                Func<string> shown = () => wizard.Controls.OfType<WizardPage>().Single(p => p.Visible).Name;
                Assert.Equal("SupportStartPage", shown());
                next.PerformClick();
                Assert.Equal("SelectTaskPage", shown());
                // Next does not follow SelectTaskPage's AlternateNextPage; it goes on to
                // DetailsPage in document order.
                next.PerformClick();
                Assert.Equal("DetailsPage", shown());
                ((ComboBox) wizard.Controls["DetailsPage"].Controls["mQuestion1Answers"]).Text = "Today";
                // DetailsPage's NextPage skips EmailPage and leads straight to SummaryPage. On the
                // way, the answer chosen in the combo box is copied into Question1Answer.
                next.PerformClick();
                Assert.Equal("SummaryPage", shown());
                Assert.Equal("Today", wizard.Report.UserInfo.Question1Answer);
                ((Button) wizard.Controls["mBack"]).PerformClick();
                // Back from SummaryPage goes to EmailPage, the page before it in the XML, not to
                // DetailsPage where the walk came from.
                Assert.Equal("EmailPage", shown());
            }
        }
    }
}
