/*
 * JSON model that maps the "code" and "content" fields to Code and XMLContent.
 */
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    [JsonObject]
    internal class ImportOrchestrationResponseJson
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("content")]
        public string XMLContent { get; set; }
    }
}
