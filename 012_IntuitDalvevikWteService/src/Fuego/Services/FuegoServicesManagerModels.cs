/*
 * JSON models for a version query response, nested as code, headers and content. Within content,
 * versionResponse holds a status and a data object that names a component and its version. The
 * JsonProperty attributes map the lowercase wire names to the C# properties.
 */
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Wte.Service.Fuego.Services
{
    internal class VersionData
    {
        [JsonProperty("component")]
        public string Component { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }
    }

    internal class VersionResponse
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("data")]
        public VersionData Data { get; set; }
    }

    internal class VersionContent
    {
        [JsonProperty("versionResponse")]
        public VersionResponse Response { get; set; }
    }

    internal class FuegoVersionResponse
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("headers")]
        public HttpHeaders Headers { get; set; }

        [JsonProperty("content")]
        public VersionContent Content { get; set; }
    }
}
