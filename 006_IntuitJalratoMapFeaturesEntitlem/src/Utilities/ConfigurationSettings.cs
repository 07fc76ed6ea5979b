using System.Configuration;
using System.Globalization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
    /// <summary>
    /// Network settings of the entitlement service: the discovery groups and port, and the port
    /// its remoting endpoints listen on. Each one can be set in the application's appSettings
    /// under its own name.
    /// </summary>
    public sealed class ConfigurationSettings
    {
        private ConfigurationSettings()
        {
            IntuitEntitlementServiceDiscoveryUdpPort = GetInt("IntuitEntitlementServiceDiscoveryUdpPort", 42420);
            IntuitEntitlementServiceTcpPort = GetInt("IntuitEntitlementServiceTcpPort", 42421);
        }

        public static ConfigurationSettings GetConfigurationSettings()
        {
            return new ConfigurationSettings();
        }

        /// <summary>
        /// The UDP port that discovery requests and answers use.
        /// </summary>
        public int IntuitEntitlementServiceDiscoveryUdpPort { get; private set; }

        /// <summary>
        /// The TCP port of the service's remoting endpoints.
        /// </summary>
        public int IntuitEntitlementServiceTcpPort { get; private set; }

        /// <summary>
        /// The multicast group that clients send discovery requests to.
        /// </summary>
        public static string ClientToServiceUdpGroupAddress
        {
            get { return GetString("ClientToServiceUdpGroupAddress", "239.192.0.80"); }
        }

        /// <summary>
        /// The multicast group that the service answers discovery requests on.
        /// </summary>
        public static string ServiceToClientUdpGroupAddress
        {
            get { return GetString("ServiceToClientUdpGroupAddress", "239.192.0.81"); }
        }

        private static string GetString(string name, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[name];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        private static int GetInt(string name, int defaultValue)
        {
            return int.Parse(GetString(name, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        }
    }
}
