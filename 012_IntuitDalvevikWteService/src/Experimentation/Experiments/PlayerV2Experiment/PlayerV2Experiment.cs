/*
 * Chooses which player version string to use for a topic from the PlayerV2 experiment payload. The
 * singleton reloads its payload through Initialize and Newtonsoft.Json on creation and on each
 * later Instance read, storing it in an instance field. GetPlayerVersion looks the topic up by
 * name, ignoring case. It returns the experiment version only for topics that are enabled and
 * whose experimentVersion is at least PlayerReleaseVersion; otherwise it returns the payload's
 * default.
 */
using System;
using System.Linq;
using Intuit.Dalvevik.LoggerWindows;

namespace Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.PlayerV2Experiment
{
    /// <summary>
    /// This class will control the PlayerV2 experiment behavior 
    /// </summary>
    public class PlayerV2Experiment : Experiment
    {
        private const string PlayerV2_EXPERIMENT_NAME = "TTD-PlayerV2-Update";
        private const string PlayerV2_BUCKET_NAME = "EnablePlayerVersion";
        /// <summary>
        /// Minimum experimentVersion a topic needs before it can get the experiment player version;
        /// a topic at exactly 1.0 qualifies.
        /// </summary>
        private const double PlayerReleaseVersion = 1.0;

        private static PlayerV2Experiment instance = null;
        /// <summary>
        /// An instance field rather than static, but the class is only reachable through the
        /// singleton. It is nulled on a failed parse and kept when payload is empty.
        /// </summary>
        private PlayerV2BucketPayload payloadData = null;

        public override string ExperimentName => PlayerV2_EXPERIMENT_NAME;

        public static PlayerV2Experiment Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayerV2Experiment();
                }
                else
                {
                    instance.UpdateExperiment();
                }
                return instance;
            }
        }

        /// <summary>
        /// topicsEnabledForPlayerVersion, defaultVersion and topics must all be present in the JSON
        /// (Required.AllowNull). Otherwise the catch sets payloadData to null and GetPlayerVersion
        /// returns null.
        /// </summary>
        private void UpdateExperiment()
        {
            Initialize();
            if (!string.IsNullOrEmpty(payload))
            {
                try
                {
                    this.payloadData = Newtonsoft.Json.JsonConvert.DeserializeObject<PlayerV2BucketPayload>(payload);
                }
                catch (Exception ex)
                {
                    this.payloadData = null;
                    LoggerUtil.CloudLoggingError("PlayerV2_Error", "Error on PlayerV2 Experiment Payload Deserializes to the specified object type." + ex);
                }
                LoggerUtil.CloudLoggingInfo("Experiment", "Is PlayerV2 experiment valid ?  - " + IsExperimentValid().ToString());
            }
        }

        private PlayerV2Experiment()
        {
            UpdateExperiment();
        }

        /// <summary>
        ///  Returns the version to be used 
        /// </summary>
        /// <param name="topicName"></param>
        public string GetPlayerVersion(string topicName)
        {
            // With no payload loaded there is no decision, so callers get null rather than a
            // default.
            if (this.payloadData == null) return null;
            var experimentBucketName = this.payloadData.topicsEnabledForPlayerVersion;
            var defaultPlayerVersion = this.payloadData.defaultVersion;

            // Case-insensitive match using ToLowerInvariant on both sides, where the first match
            // wins. topicName and topics must be non-null, as neither is checked before use.
            var topicData = this.payloadData.topics.FirstOrDefault(x => x.name.ToLowerInvariant() == topicName.ToLowerInvariant());
            if (topicData == null) return defaultPlayerVersion;

            // double.Parse uses the current culture and throws on non-numeric text, which is not
            // caught here. Example: experimentVersion "1.2" with isEnabled true returns
            // topicsEnabledForPlayerVersion; "0.9", or isEnabled false, returns defaultVersion.
            if ((PlayerReleaseVersion <= double.Parse(topicData.experimentVersion))
                && topicData.isEnabled)
            {
                return experimentBucketName;
            }
            return defaultPlayerVersion;
        }
    }

    [Newtonsoft.Json.JsonObject]
    public class PlayerV2BucketPayload
    {
        /// <summary>
        /// Player version used for topics enabled in the experiment
        /// </summary>
        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.AllowNull)]
        public string topicsEnabledForPlayerVersion { get; set; }

        /// <summary>
        /// Default player version
        /// </summary>
        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.AllowNull)]
        public string defaultVersion { get; set; }

        /// <summary>
        /// Topic Payload
        /// </summary>
        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.AllowNull)]
        public TopicPayload[] topics { get; set; }
    }

    /// <summary>
    /// One entry in the topics array: name is the lookup key, and experimentVersion is parsed as a
    /// double when the topic is matched.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    public class TopicPayload
    {
        /// <summary>
        /// Topic Name
        /// </summary>
        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.AllowNull)]
        public string name { get; set; }

        /// <summary>
        /// Is Enabled for Player Version
        /// </summary>
        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.AllowNull)]
        public bool isEnabled { get; set; }

        /// <summary>
        /// Experiment version 
        /// </summary>
        [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.AllowNull)]
        public string experimentVersion { get; set; }
    }
}
