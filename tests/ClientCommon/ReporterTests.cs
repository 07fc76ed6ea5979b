/*
 * Checks report sending against local report services. It covers Reporter and ProblemReporter
 * sending, the report zip's attachment rules, CrashReporterService's answers when the services
 * fail, a feedback sender falling back to its second address, and SFLoopReportSender recording the
 * error when nothing accepts the report. ZipEntryText reads one named entry of a zip byte array as
 * UTF-8 text for the checks on Report.xml. CrashReporterService is a single shared instance, so
 * the addresses each test sets on it stay set.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Intuit.Jalrato.Esd.Client.Common.Exceptions;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Map.Features.Reporter;
using Newtonsoft.Json.Linq;
using ReportServices;
using Xunit;

namespace Tests.ClientCommon
{
    public class ReporterTests
    {
        private static string ZipEntryText(byte[] zip, string name)
        {
            using (ZipFile file = new ZipFile(new MemoryStream(zip)))
            {
                ZipEntry entry = file.GetEntry(name);
                // Asserting the entry first makes a missing entry fail as an assertion and not as
                // a null dereference.
                Assert.NotNull(entry);
                using (StreamReader reader = new StreamReader(file.GetInputStream(entry), Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        [Fact]
        public void CrashReportOfAClientExceptionCarriesEsdDiagnosticsToTheLocalServices()
        {
            using (LocalReportServices services = new LocalReportServices())
            {
                CrashReporterService service = CrashReporterService.Instance;
                service.LogsUploadUri = services.LogsUploadUri;
                service.ReportIndexUri = services.ReportIndexUri;
                service.PermitCrashDataUpload = true;
                service.EmailAddress = "user@example.com";
                // The client exception appends the update client's diagnostics itself.
                Reporter reporter = new Reporter(null, new RequestedServiceNotAvailableException(), services.FeedbackUri, "Updater Test", "1.2.3");

                Assert.True(reporter.Send(false));

                // Exactly one report index document must have arrived, and its fields are read as
                // JSON.
                JObject document = JObject.Parse(services.Reports.Single());
                Assert.Equal("Updater Test", (string)document["product"]);
                Assert.Equal("ESD", (string)document["subProduct"]);
                Assert.Equal("user@example.com", (string)document["email"]);
                // The logs address recorded in the index lies under the upload address, so the
                // logs were uploaded and their location linked into the index.
                Assert.StartsWith(services.LogsUploadUri + "/", (string)document["logsUrl"]);
                // The uploaded logs arrive as base64 text of a zip, which is decoded before
                // Report.xml is read from it.
                string xml = ZipEntryText(Convert.FromBase64String(services.Logs.Single()), "Report.xml");
                Assert.Contains("The requested service is not available", xml);
                // Report.xml must hold the named CultureInfo and ExtendedUserInfo sections besides
                // the exception message.
                Assert.Contains("name=\"CultureInfo\"", xml);
                Assert.Contains("name=\"ExtendedUserInfo\"", xml);
            }
        }

        [Fact]
        public void ProblemReporterSentWithoutDialogAnswersOk()
        {
            using (LocalReportServices services = new LocalReportServices())
            {
                ProblemReporter reporter = new ProblemReporter(null, new RequestedServiceNotAvailableException(), services.FeedbackUri, "Updater Test", "1.2.3");

                Assert.Equal(System.Windows.Forms.DialogResult.OK, reporter.Send(false));
                Assert.Single(services.Feedback);
            }
        }

        [Fact]
        public void ReportZipHoldsItsAttachmentsOnce()
        {
            string attachment = Path.Combine(Path.GetTempPath(), "hrep-attach-" + Guid.NewGuid().ToString("N") + ".log");
            File.WriteAllText(attachment, "attached log line");
            Report report = new Report();
            report.AddAttachment(attachment);
            // The same path is added twice and a path with no file once. The zip is expected to
            // hold a single attachment, so duplicates are dropped and the missing file is left
            // out.
            report.AddAttachment(attachment);
            report.AddAttachment(attachment + ".missing");

            using (ZipFile file = new ZipFile(new MemoryStream(report.GetZipData())))
            {
                // Attachments sit under an Attachments/ folder prefix ending in the file's own
                // name.
                ZipEntry entry = Assert.Single(file.Cast<ZipEntry>(), e => e.Name.StartsWith("Attachments/"));
                Assert.EndsWith("/" + Path.GetFileName(attachment), entry.Name);
            }
        }

        [Fact]
        public void CrashServiceAnswersNoLogsAddressAndNotSentWhenTheServicesFail()
        {
            using (LocalReportServices services = new LocalReportServices())
            {
                // Every request to the services is answered with status 500.
                services.FailWithStatus = 500;
                CrashReporterService service = CrashReporterService.Instance;
                service.LogsUploadUri = services.LogsUploadUri;
                service.ReportIndexUri = services.ReportIndexUri;
                ProblemReport report = new ProblemReport(new ProductInfo("Updater Test", "ESD", "1", "1"));

                // On a failing service the upload returns null and the index post returns false,
                // with no exception reaching the test.
                Assert.Null(service.sendLogsToS3(0, "AAAA"));
                Assert.False(service.SendDatatoES(report, null, null, null));
            }
        }

        [Fact]
        public void FeedbackLoopSenderFallsBackToTheFinalDestination()
        {
            using (LocalReportServices services = new LocalReportServices())
            {
                ProblemReport report = new ProblemReport(new InvalidOperationException("boom"), new ProductInfo("Updater Test", "ESD", "2.0", "1"));
                // The first address points at a path the services do not serve, and the second at
                // the feedback address. Send is true only because the second one accepted the
                // report.
                SimpleFeedbackLoopReportSender sender = new SimpleFeedbackLoopReportSender(report, services.BaseUrl + "missing", services.FeedbackUri);

                Assert.True(sender.Send());

                var received = services.Feedback.Single();
                // Report fields travel in the query string, URL encoded, so the space in the
                // product name becomes %20.
                Assert.Contains("product=Updater%20Test", received.Key);
                Assert.Contains("errorCode=" + report.ErrorCode, received.Key);
                Assert.Contains("boom", ZipEntryText(received.Value, "Report.xml"));
            }
        }

        [Fact]
        public void SenderReportsNotSentWithTheErrorWhenNoDestinationTakesTheReport()
        {
            using (LocalReportServices services = new LocalReportServices())
            {
                // A path the services do not serve is the only destination.
                SFLoopReportSender sender = new SFLoopReportSender(services.BaseUrl + "missing", null);
                bool wasSent;
                sender.Send(new ProblemReport(new ProductInfo("p", "s", "1", "1")), out wasSent);

                // The result comes through the out flag, and the cause is kept in LastError as a
                // WebException.
                Assert.False(wasSent);
                Assert.IsAssignableFrom<System.Net.WebException>(sender.LastError);
            }
        }
    }
}
