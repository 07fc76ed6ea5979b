using System;
using System.Collections.Generic;
using System.Threading;
using Intuit.Dalvevik.Wte.Service.Reporter;
using ReportServices;
using Xunit;

namespace Tests.Services
{
    [Collection("ConfigManager")]
    public class ProblemReportTests
    {
        // A problem the product hits in a feature is reported without asking: the zipped report goes to
        // the configured logs upload, its facts with the feature and the caller's fields to the report index.
        [Fact]
        public void AProblemIsSentToTheConfiguredCrashPipeline()
        {
            using (var services = new LocalReportServices())
            using (new ServicesTestConfig(new string[0], new string[0], new[]
            {
                "Endpoint.UploadPayloadtoS3", ServicesTestConfig.Endpoint(services.LogsUploadUri),
                "Endpoint.UploadReportToES", ServicesTestConfig.Endpoint(services.ReportIndexUri)
            }))
            {
                ProblemReporterService.Instance.Initalize();
                Assert.False(ProblemReporterService.Instance.AutoSendProblemReport);

                ProblemReporterService.Instance.SendReportInBackground(this, new InvalidOperationException("order could not be read"), "OrderHistory",
                    new Dictionary<string, string> { { "OrderId", "42" } }, false);

                for (int i = 0; i < 200 && (ProblemReporterService.Instance.ProcessingReport || services.Reports.Count == 0); i++)
                {
                    Thread.Sleep(50);
                }

                string report = Assert.Single(services.Reports);
                Assert.Contains("order could not be read", report);
                Assert.Contains("\"Feature\":\"OrderHistory\"", report);
                Assert.Contains("\"OrderId\":\"42\"", report);
                Assert.Single(services.Logs);
            }
        }
    }
}
