/*
 * JSON models for a service-bus HTTP-style reply: a string status code, headers carrying the
 * Server value, and content with status, message and stack trace. FuegoServicesManager reads only
 * Code and treats "200" as started.
 */
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Wte.Service.Fuego.Services
{
    public class HttpHeaders
    {
        [JsonProperty("Server")]
        public string Server { get; set; }
    }

    public class Content
    {

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("stacktrace")]
        public string StackTrace { get; set; }
    }

    public class HttpResponse
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("headers")]
        public HttpHeaders Headers { get; set; }

        [JsonProperty("content")]
        public Content Content { get; set; }
    }
}
