using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Intuit.Dalvevik.Wte.Service.Experimentation;
using Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.Contingency;
using Xunit;

namespace Tests.Services
{
    [Collection("ConfigManager")]
    public class ExperimentationTests
    {
        // The local experiment settings file assigns this installation its buckets; entries without a bucket
        // are dropped, and the feature flags of the contingency controller come from the FeatureFlags payload.
        [Fact]
        public void BucketsAndFeatureFlagsComeFromTheLocalSettingsFile()
        {
            using (var config = new ServicesTestConfig(
                new[] { "Intuit.Dalvevik.Wte.Service.ExpSetup.Enabled", "true", "Intuit.Dalvevik.Wte.Service.ExpSetup.BaseSettingPath", "{folder}" },
                new string[0]))
            {
                File.WriteAllText(Path.Combine(config.Folder, "Experiment.settings"),
                    "{\"ApplicationName\":\"TurboTax_Desktop\",\"UserId\":\"machine-1\",\"ExperimentList\":[" +
                    "{\"Name\":\"FeatureFlags\",\"Bucket\":\"Enabled\",\"Payload\":\"{\\\"enabled\\\":true,\\\"Features\\\":[{\\\"name\\\":\\\"SelfHelp\\\",\\\"enabled\\\":false}]}\"}," +
                    "{\"Name\":\"ConnectivityCheckExperiment\",\"Bucket\":\"ON\"}," +
                    "{\"Name\":\"NoBucket\"}]}");

                ExperimentService.Instance.Initialize();
                WaitForTheCheckedSettingsToBeSaved(Path.Combine(config.Folder, "Experiment.settings"));

                Assert.Equal("ON", ExperimentService.Instance.GetBucket("ConnectivityCheckExperiment"));
                Assert.False(ExperimentService.Instance.IsExperimentActive("NoBucket"));
                Assert.Null(ExperimentService.Instance.GetBucket("Qualtrics-survey"));
                CheckFeatureFlags();
            }
        }

        // The service saves the checked settings (without the entry that has no bucket) in the background:
        // waited for, so that the save is done before the configuration is taken down.
        private static void WaitForTheCheckedSettingsToBeSaved(string file)
        {
            for (int i = 0; i < 100 && File.ReadAllText(file).Contains("NoBucket"); i++)
            {
                Thread.Sleep(50);
            }

            Assert.DoesNotContain("NoBucket", File.ReadAllText(file));
        }

        // The controller reads its payload once, when first used: kept out of the test method so that this
        // happens after the settings are loaded.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CheckFeatureFlags()
        {
            Assert.False(ContingencyController.Instance.IsSelfHelpEnabled);
            Assert.True(ContingencyController.Instance.IsProductActivationEnabled);
        }
    }
}
