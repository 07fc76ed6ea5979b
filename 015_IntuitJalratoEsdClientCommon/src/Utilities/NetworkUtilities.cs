using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
    /// <summary>
    /// Facts about this machine on the network, and the names the update client uses on it.
    /// </summary>
    public static class NetworkUtilities
    {
        /// <summary>
        /// The name of the pipe on which the update client's services are reached between processes.
        /// </summary>
        public const string IpcPipeName = "IntuitUpdateServiceV5";

        public static string GetMachineName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// The first IPv4 address of this machine, or the loopback address when it has none.
        /// </summary>
        public static IPAddress GetHostIPAddress()
        {
            IPAddress address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return address ?? IPAddress.Loopback;
        }

        /// <summary>
        /// The user agent of the update client's requests, with this assembly's version.
        /// </summary>
        public static string GetIntuitUpdaterUserAgentText()
        {
            return "Intuit-Updater/" + Assembly.GetExecutingAssembly().GetName().Version;
        }

        /// <summary>
        /// The speed of the fastest working network adapter other than loopback, in bytes per
        /// second; 0 when there is none.
        /// </summary>
        public static long GetConnectionSpeedInBytesPerSecond()
        {
            long bitsPerSecond = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.Speed)
                .DefaultIfEmpty(0)
                .Max();
            return bitsPerSecond / 8;
        }
    }
}
