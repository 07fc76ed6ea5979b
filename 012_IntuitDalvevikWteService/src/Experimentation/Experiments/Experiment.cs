using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Experimentation.Experiments
{
    /// <summary>
    /// Base of the experiments: Initialize reads this user's bucket and payload of ExperimentName
    /// from the experiment service; impressions and actions are sent as experiment events.
    /// </summary>
    public abstract class Experiment
    {
        private const string ImpressionEventName = "Impression";

        /// <summary>
        /// The payload (JSON text) of the user's bucket, or null.
        /// </summary>
        protected string payload;

        public abstract string ExperimentName { get; }

        /// <summary>
        /// The user's bucket, or null when the user is not in the experiment.
        /// </summary>
        public string CurrentBucketName { get; private set; }

        protected void Initialize()
        {
            CurrentBucketName = ExperimentService.Instance.GetBucket(ExperimentName);
            payload = ExperimentService.Instance.GetPayload(ExperimentName);
        }

        public bool IsExperimentValid()
        {
            return ExperimentService.Instance.IsExperimentActive(ExperimentName) && !string.IsNullOrEmpty(CurrentBucketName);
        }

        public void SendImpression()
        {
            ExperimentService.Instance.SendExperimentEvent(ExperimentName, ImpressionEventName);
        }

        public void SendAction(string actionName, Dictionary<string, string> properties)
        {
            ExperimentService.Instance.SendExperimentEvent(ExperimentName, actionName, properties);
        }
    }
}
