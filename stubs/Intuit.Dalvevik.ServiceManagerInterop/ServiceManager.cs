// Stand-in for the web player platform's service manager (an outside host): its embedded services are not installed here.
namespace Intuit.Dalvevik.ServiceManagerInterop
{
    /// <summary>
    /// Starts and stops the platform's embedded persistence and return-logic services. Neither is installed
    /// here: a start is answered with status 503 and the services have no endpoint.
    /// </summary>
    public static class ServiceManager
    {
        public static string GetPersistenceEndpoint()
        {
            return string.Empty;
        }

        public static string GetReturnLogicEndpoint()
        {
            return string.Empty;
        }

        public static string StartPersistenceService()
        {
            return NotInstalled("persistence");
        }

        public static string StartReturnLogicService()
        {
            return NotInstalled("return-logic");
        }

        public static void StopPersistenceService()
        {
        }

        public static void StopReturnLogicService()
        {
        }

        public static void RegisterTkePropertyMap(string propertiesJson)
        {
        }

        public static void UnregisterTkePropertyMap()
        {
        }

        private static string NotInstalled(string service)
        {
            return "{\"code\":\"503\",\"headers\":{},\"content\":{\"status\":\"error\",\"message\":\"The " + service + " service is not installed\"}}";
        }
    }
}
