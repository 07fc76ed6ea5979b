// Stand-in for the web player platform's service bus: no platform service is hosted, so every call is answered "service unavailable".
namespace Intuit.Dalvevik.ServiceBusWindows
{
    public static class ServiceBus
    {
        /// <summary>
        /// Posts the body to the named service and waits for its answer, a JSON object with the
        /// status "code" and the "content".
        /// </summary>
        public static string SyncPost(string serviceName, string headersJson, string parametersJson, string body)
        {
            return "{\"code\":\"503\",\"content\":\"\"}";
        }
    }
}
