/*
 * Checks the problem-report senders against a local QuickBaseServer that hosts a report table.
 * ReportTable registers a ticket and creates the table with the fields the senders write. One test
 * sends a ProblemReporter report and checks the stored record. The other checks the solution
 * lookup by error code. That lookup finds nothing at first and finds the URI once a record with
 * the same code holds one. It falls back to the fallback URI once the ticket is rejected.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Client.Common.Exceptions;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Map.Features.Reporter;
using LocalServers;
using Xunit;

namespace Tests.ClientCommon
{
    public class QuickBaseReportTests
    {
        private static string ReportTable(QuickBaseServer server, string ticket)
        {
            server.AddTicket(ticket);
            string dbid = server.CreateTable("Problem reports");
            foreach (string label in new[] { "Product Name", "Sub Product Name", "Version", "Release", "Error Code", "Message", "Report", "Solution URI", "Category", "Process Name", "Computer Name", "Metrics Source" })
            {
                // Only Report is a file field; it receives the report zip, which is why the record
                // shows Report.zip.
                server.AddField(dbid, label, label == "Report" ? "file" : "text");
            }
            return dbid;
        }

        [Fact]
        public void OlderProblemReporterSendsTheReportAsARecordOfTheHostedDatabase()
        {
            using (QuickBaseServer server = new QuickBaseServer())
            {
                string dbid = ReportTable(server, "<QUICKBASE_USER_TOKEN>");
                // A client exception appends the ESD diagnostics itself (the older appender's GAC
                // walk needs fusion.dll, which only Windows has).
                ProblemReporter reporter = new ProblemReporter(null, new RequestedServiceNotAvailableException(), dbid, "Updater Test", "3.1");
                // The report goes to the local server instead of the reporter's own destination.
                reporter.AlternateDestination = server.BaseUrl;
                reporter.MetricsSource = "tests";

                reporter.Send(false);

                // Exactly one record is expected. The sub product, message and category come from
                // the reporter and the exception, not from the test.
                var record = server.GetRecords(dbid).Single();
                Assert.Equal("Updater Test", record["Product Name"]);
                Assert.Equal("ESD", record["Sub Product Name"]);
                Assert.Equal("The requested service is not available", record["Message"]);
                Assert.Equal("Electronic Software Delivery", record["Category"]);
                Assert.Equal("Report.zip", record["Report"]);
                Assert.Equal(Environment.MachineName, record["Computer Name"]);
            }
        }

        [Fact]
        public void KnownSolutionIsFoundByErrorCodeAndTheFallbackStandsInWhenTheLookupFails()
        {
            using (QuickBaseServer server = new QuickBaseServer())
            {
                string dbid = ReportTable(server, "ticket");
                ProblemReport report = new ProblemReport(new InvalidOperationException("boom"), new ProductInfo("p", "s", "1", "1"));
                QuickBaseReportSender sender = new QuickBaseReportSender(report)
                {
                    QuickBaseTicket = "ticket",
                    ApplicationId = dbid,
                    QuickBaseSystemAlternateUri = server.BaseUrl,
                    ErrorCodeFieldName = "Error Code",
                    SolutionUriFieldName = "Solution URI",
                    CheckForSolutionFallbackUri = "http://127.0.0.1/fallback"
                };
                // The lookup works but no record carries this error code yet, so no solution
                // exists; the fallback applies only when the lookup fails.
                Assert.False(sender.CheckForSolution(report).SolutionExists);

                QuickBaseReportSender known = new QuickBaseReportSender(new ProblemReport(new ProductInfo("p", "s", "1", "1")))
                {
                    QuickBaseTicket = "ticket", ApplicationId = dbid, QuickBaseSystemAlternateUri = server.BaseUrl, ErrorCodeFieldName = "Error Code"
                };
                // Reusing report.ErrorCode gives the stored record the same code the later lookup
                // searches for.
                known.AddReportField("Error Code", report.ErrorCode);
                known.AddReportField("Solution URI", "http://127.0.0.1/solution");
                Assert.True(known.Send());

                ReportSolution solution = sender.CheckForSolution(report);
                Assert.True(solution.SolutionExists);
                Assert.Equal(new Uri("http://127.0.0.1/solution"), solution.SolutionUri);

                // With a ticket the server does not know, the lookup fails and the fallback URI is
                // returned instead.
                sender.QuickBaseTicket = "not a ticket";
                Assert.Equal(new Uri("http://127.0.0.1/fallback"), sender.CheckForSolution(report).SolutionUri);
            }
        }
    }
}
