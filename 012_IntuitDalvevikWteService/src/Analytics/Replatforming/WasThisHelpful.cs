/*
 * Records a was-this-helpful response for an asset, topic and screen, with the action taken.
 */
using Newtonsoft.Json;
using System;

namespace Intuit.Dalvevik.Wte.Service.Analytics.Replatforming
{
    [JsonObject] //Need to use label attributes if using other than <PropertyName>PascalCase</PropertyName>
    public class WasThisHelpful : ApplicationMetrics
    {
        /// <summary>
        /// Newtonsoft.Json maps each property to the lowercase name in its attribute, so Asset
        /// appears as asset in JSON.
        /// </summary>
        [JsonProperty("asset")]
        public string Asset { get; set; }

        [JsonProperty("topic")]
        public string Topic { get; set; }

        [JsonProperty("screen")]
        public string Screen { get; set; }

        [JsonProperty("action")]
        public string Action { get; set; }
    }
}
