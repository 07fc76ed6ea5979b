// Stand-in for the A/B test portal (an outside analytics service): it keeps the local assignment and logs the events.
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.Experimentation
{
    /// <summary>
    /// The portal that assigns the experiments and receives their events.
    /// </summary>
    internal interface IABTestPortalService
    {
        /// <summary>
        /// True once the portal has answered with the settings of this run.
        /// </summary>
        bool IsExperimentsUpdated { get; }

        /// <summary>
        /// The settings the portal assigns, given the local ones (null asks for a fresh set).
        /// </summary>
        ExperimentSettings FetchExperimentSettings(ExperimentSettings localSettings);

        void SendExperimentEvents(string experimentName, string events);
    }

    internal class ABTestPortalService : IABTestPortalService
    {
        private readonly string applicationName;
        private readonly string userId;

        public ABTestPortalService(string applicationName, string userId)
        {
            this.applicationName = applicationName;
            this.userId = userId;
        }

        public bool IsExperimentsUpdated { get; private set; }

        public ExperimentSettings FetchExperimentSettings(ExperimentSettings localSettings)
        {
            IsExperimentsUpdated = localSettings != null;
            return localSettings;
        }

        public void SendExperimentEvents(string experimentName, string events)
        {
            Logger.Instance().Info("Experiment event of " + applicationName + "/" + userId + " for " + experimentName + ": " + events);
        }
    }
}
