/*
 * Checks the contingency switch that sends a topic of the new player back to a fallback
 * experience. A private experiment service answers only for the "Lockheed-Contingency" experiment
 * and returns a payload with two topics: W2, with fallback "Blaze", and Next, with none. The test
 * registers that service, listens to improved metrics events and points the user state file into
 * the temporary configuration folder. The failing calls run in a separate method so the controller
 * singleton is built only after this set-up. The registration and the subscription are
 * process-wide, so they are undone in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Analytics.Replatforming;
using static Intuit.Dalvevik.Wte.Service.CommonUtils.CommonUtils;
using Intuit.Dalvevik.Wte.Service.Experimentation;
using Intuit.Dalvevik.Wte.Service.Replatforming;
using Xunit;

namespace Tests.Services
{
    [Collection("ConfigManager")]
    public class ReplatformingTests
    {
        private class LockheedExperiment : IExperimentService
        {
            public void Initialize() { }
            public ExperimentSettings GetExperimentSettings() { return null; }
            /// <summary>
            /// Only this exact name is active; any other experiment asked about reads as off.
            /// </summary>
            public bool IsExperimentActive(string experimentName) { return experimentName == "Lockheed-Contingency"; }
            public void SendExperimentEvent(string experimentName, string eventName) { }
            public void SendExperimentEvent(string experimentName, string eventName, Dictionary<string, string> eventPayload) { }
            public string GetBucket(string experimentName) { return "On"; }
            public string GetPayload(string experimentName)
            {
                return "{\"Enabled\":true,\"Topics\":[{\"TopicName\":\"W2\",\"Fallback\":\"Blaze\",\"Enabled\":true,\"Version\":\"1.0\"}," +
                       "{\"TopicName\":\"Next\",\"Enabled\":true,\"Version\":\"5.0\"}]}";
            }
        }

        // The experiment payload names the topics the new player runs; three failures of a topic switch it
        // back to its fallback, send the contingency metric once and keep the count in the encrypted user state.
        [Fact]
        public void ThreeFailuresOfATopicSwitchItToItsFallback()
        {
            // The key sets the user state file name. ServicesTestConfig replaces "{folder}" with
            // its temporary folder, which the assertion below opens through config.Folder.
            using (var config = new ServicesTestConfig(new[] { "Intuit.Dalvevik.Wte.Service.Replatforming.ReplatformUserStateFileName", "{folder}/userstate.dat" }, new string[0]))
            {
                Ioc.Register<IExperimentService>(new LockheedExperiment());
                var metrics = new List<object>();
                // Records the EventType of each event. The cast throws InvalidCastException for
                // any args of another type.
                EventHandler handler = (s, e) => metrics.Add(((ImprovedMetricsAggregatorEventArgs)e).EventType);
                ServiceMediator.EventMediator.Subscribe("Intuit.Dalvevik.Map.ImprovedMetricsEvent", handler);
                try
                {
                    FailTopicFourTimes();
                    // Four failures yield exactly one metric, so the contingency metric is not
                    // repeated after the switch.
                    var sent = Assert.Single(metrics);
                    Assert.Equal("Blaze", ((LocalContingencyTriggered)sent).FallbackExperience);
                    // The state file is stored encrypted, so it is read back through
                    // DecryptAndLoadFile. The count keeps rising past the switch and ends at 4.
                    Assert.Contains("\"ErrorCount\":4", FileSecurityUtility.DecryptAndLoadFile(Path.Combine(config.Folder, "userstate.dat")));
                }
                finally
                {
                    ServiceMediator.EventMediator.Unsubscribe("Intuit.Dalvevik.Map.ImprovedMetricsEvent", handler);
                    // Overwrites the registration with null so the fake is not left registered for
                    // later tests.
                    Ioc.Register<IExperimentService>(null);
                }
            }
        }

        // The controller reads the experiment and the state once, when its type is first touched: kept out
        // of the test method so that this happens after the set-up.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FailTopicFourTimes()
        {
            var controller = LockheedContingencyController.Instance;
            // Before any failure, the query with lowercase "w2" returns false, while Next and the
            // unlisted "Other" return true.
            Assert.False(controller.IsContingencyEnabled("w2"));
            Assert.True(controller.IsContingencyEnabled("Next"));
            Assert.True(controller.IsContingencyEnabled("Other"));

            // Each RefreshAndSaveUserState call counts one failure of W2 and saves the state. The
            // fourth call goes one past the three that switch the topic.
            for (int i = 0; i < 4; i++)
            {
                controller.RefreshAndSaveUserState("W2");
            }

            // After the failures, the W2 query reports the contingency as enabled.
            Assert.True(controller.IsContingencyEnabled("W2"));
        }
    }
}
