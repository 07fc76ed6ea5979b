/*
 * Defines JSON shapes for a bearer token reply and a client activation reply; snake_case property
 * names match the JSON fields, so Newtonsoft binds them by name.
 */
using Newtonsoft.Json;


namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    [JsonObject]
    public class BearerTokenResponse
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
    }

    [JsonObject]
    internal class ActivateClientResponse
    {
        public string client_id { get; set; }
        public string client_secret { get; set; }
    }
}
