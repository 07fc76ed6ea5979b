using System;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Intuit.Jalrato.Esd.Client.Common.Exceptions;
using Intuit.Jalrato.Map.Features.Reporter;
using Newtonsoft.Json.Linq;
using ReportServices;
using Xunit;

namespace Tests.Part015
{
    public class ReporterTests
    {
        private static string ZipEntryText(byte[] zip, string name)
        {
            using (ZipFile file = new ZipFile(new MemoryStream(zip)))
            {
                ZipEntry entry = file.GetEntry(name);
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
            string attachment = Path.Combine(Path.GetTempPath(), "hrep-attach-" + Guid.NewGuid().ToString("N") + ".log");
            File.WriteAllText(attachment, "attached log line");
            using (LocalReportServices services = new LocalReportServices())
            {
                // The client exception appends the update client's diagnostics itself.
                ProblemReport report = new ProblemReport(new RequestedServiceNotAvailableException(), new ProductInfo("Updater Test", "ESD", "1.2.3", "4"));
                report.AddAttachment(attachment);
                CrashReporterService service = CrashReporterService.Instance;
                service.LogsUploadUri = services.LogsUploadUri;
                service.ReportIndexUri = services.ReportIndexUri;
                service.EmailAddress = "user@example.com";

                string zipPath = service.AttachFiles(report);
                string logsUrl = service.sendLogsToS3(report.ErrorCode, Convert.ToBase64String(File.ReadAllBytes(zipPath)));
                bool sent = service.SendDatatoES(report, report.Exception, logsUrl, null);

                Assert.True(sent);
                Assert.StartsWith(services.LogsUploadUri + "/", logsUrl);
                JObject document = JObject.Parse(services.Reports.Single());
                Assert.Equal("Updater Test", (string)document["product"]);
                Assert.Equal(logsUrl, (string)document["logsUrl"]);
                Assert.Equal("user@example.com", (string)document["email"]);
                byte[] zip = Convert.FromBase64String(services.Logs.Single());
                string xml = ZipEntryText(zip, "Report.xml");
                Assert.Contains("The requested service is not available", xml);
                Assert.Contains("name=\"CultureInfo\"", xml);
                Assert.Contains("name=\"ExtendedUserInfo\"", xml);
                using (ZipFile file = new ZipFile(new MemoryStream(zip)))
                {
                    Assert.Contains(file.Cast<ZipEntry>(), e => e.Name.EndsWith("/" + Path.GetFileName(attachment)));
                }
            }
        }

        [Fact]
        public void CrashServiceAnswersNoLogsAddressAndNotSentWhenTheServicesFail()
        {
            using (LocalReportServices services = new LocalReportServices())
            {
                services.Failing = true;
                CrashReporterService service = CrashReporterService.Instance;
                service.LogsUploadUri = services.LogsUploadUri;
                service.ReportIndexUri = services.ReportIndexUri;
                ProblemReport report = new ProblemReport(new ProductInfo("Updater Test", "ESD", "1", "1"));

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
                SimpleFeedbackLoopReportSender sender = new SimpleFeedbackLoopReportSender(report, services.BaseUri + "missing", services.FeedbackUri);

                Assert.True(sender.Send());

                var received = services.Feedback.Single();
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
                SFLoopReportSender sender = new SFLoopReportSender(services.BaseUri + "missing", null);
                bool wasSent;
                sender.Send(new ProblemReport(new ProductInfo("p", "s", "1", "1")), out wasSent);

                Assert.False(wasSent);
                Assert.IsAssignableFrom<System.Net.WebException>(sender.LastError);
            }
        }
    }
}
