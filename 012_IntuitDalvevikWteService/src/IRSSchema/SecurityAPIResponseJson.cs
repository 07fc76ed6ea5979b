/*
 * Newtonsoft.Json maps a JSON object's errorCode and errorMessage strings onto these properties by
 * name.
 */
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Wte.Service.IRSSchema
{
    [JsonObjectAttribute]
    internal class SecurityAPIResponseJson
    {
        public string errorCode { get; set; }
        public string errorMessage { get; set; }
    }
}
