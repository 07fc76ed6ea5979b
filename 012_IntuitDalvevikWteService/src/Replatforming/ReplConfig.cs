/*
 * Defines the Newtonsoft.Json shapes of two configuration documents: a bundled config with content
 * paths, optional flags kept as strings, and topic-to-form-field pairs, and an engine config
 * listing fallback topics with formset versions.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Wte.Service.Replatforming
{
    [JsonObject]
    class BundledConfigJsonFormat
    {
        [JsonProperty(Required = Required.Default)]
        public string UseOnlineReturnLogic { get; set; }

        /// <summary>
        /// Required.Always makes deserialization throw if this property is missing or null.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string TopicContentPath { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string SharedContentPath { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string ForceError { get; set; }

        [JsonProperty(Required = Required.Always)]
        public List<TopicAndFormField> ReplTopics { get; set; }
    }

    [JsonObject]
    class TopicAndFormField
    {
        [JsonProperty(Required = Required.Always)]
        public string topic { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string formfield { get; set; }
    }

    [JsonObject]
    class EngineConfigJsonFormat
    {
        /// <summary>
        /// Starting with an empty list means a document that omits Topics still yields an empty
        /// list rather than null.
        /// </summary>
        public EngineConfigJsonFormat()
        {
            Topics = new List<FallbackTopic>();
        }

        [JsonProperty(Required = Required.Default)]
        public List<FallbackTopic> Topics { get; set; }
    }

    [JsonObject]
    class FallbackTopic
    {
        [JsonProperty(Required = Required.Always)]
        public string TopicName { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string FormsetVersion { get; set; }
    }
}
