/*
 * Sends feedback through FeedbackService to a local server configured as the feedback endpoint,
 * twice: once accepted, and once with the server returning 500. Submit turns the callback-based
 * send into a bool by blocking on an event until the callback runs.
 */
using System.Threading;
using Intuit.Dalvevik.Wte.Service.Reporter;
using LocalServers;
using Xunit;

namespace Tests.Services
{
    [Collection("ConfigManager")]
    public class FeedbackTests
    {
        // The feedback the dialog submits goes, with the screen it was given on, to the configured feedback
        // endpoint; the dialog hears whether the service took it.
        [Fact]
        public void FeedbackIsPostedToTheConfiguredEndpoint()
        {
            using (var server = new FeedbackServer())
            using (new ServicesTestConfig(new string[0], new string[0], new[] { "Endpoint.Feedback", ServicesTestConfig.Endpoint(server.BaseUrl + "feedback") }))
            {
                Assert.True(FeedbackService.Instance.FeedbackSupported());
                var user = new FeedbackUserData { Comment = "The wages screen is clear", CustomerEmail = "user@example.com" };
                var engine = new FeedbackEngineService().CollectEngineServiceData(new HelpContext { ScreenId = "W2" });

                Assert.True(Submit(user, engine));
                Assert.Contains("The wages screen is clear", Assert.Single(server.Feedbacks));
                // The engine data is posted along with the comment and carries the screen id it
                // was collected with.
                Assert.Contains("\"ScreenId\":\"W2\"", server.Feedbacks[0]);

                server.FailWithStatus = 500;
                Assert.False(Submit(user, engine));
            }
        }

        private static bool Submit(FeedbackUserData user, FeedbackEngineData engine)
        {
            // Stays null until the callback runs.
            bool? result = null;
            using (var done = new ManualResetEventSlim())
            {
                FeedbackService.Instance.Submit(success => { result = success; done.Set(); }, user, engine);
                // Waits at most 10000 ms, so a callback that never fires fails this assert instead
                // of hanging the test, and result.Value is never read while it is null.
                Assert.True(done.Wait(10000));
            }

            return result.Value;
        }
    }
}
