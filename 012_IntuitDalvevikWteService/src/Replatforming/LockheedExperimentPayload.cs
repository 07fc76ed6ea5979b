/*
 * Plain data shapes for JSON. LockheedExperimentPayload and Topic hold the experiment
 * configuration, while TopicContingencyUserState and Replatformuserstate hold the per-topic error
 * tally kept in the encrypted user state file.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Replatforming
{
    public class LockheedExperimentPayload
    {
        public List<Topic> Topics { get; set; }
        public bool Enabled { get; set; }
        public string Version { get; set; }
    }

    public class Topic
    {
        public string TopicName { get; set; }
        public string Fallback { get; set; }
        public bool Enabled { get; set; }
        public string Version { get; set; }
    }

    public class TopicContingencyUserState
    {
        public List<Replatformuserstate> ReplatformUserState { get; set; }
    }

    public class Replatformuserstate
    {
        public string Topic { get; set; }
        public bool EnableFallback { get; set; }
        public string FallbackType { get; set; }
        /// <summary>
        /// Incremented once per failure; reaching 3 sets EnableFallback.
        /// </summary>
        public int ErrorCount { get; set; }
        public string Version { get; set; }
    }
}
