/*
 * Resolves a host name through DNS and picks its first IPv4 address, either for the local machine
 * or for a named computer.
 */
using System.Net;
using System.Net.Sockets;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
    /// <summary>
    /// Static-only helper; the private constructor prevents instances from being created.
    /// </summary>
    public sealed class NetworkUtilities
    {
        /// <summary>
        /// Create new instance.
        /// </summary>
        private NetworkUtilities()
        {
        }

        public static IPAddress GetHostIPAddress()
        {
            return GetHostIPAddressByName(Dns.GetHostName());
        }

        /// <summary>
        /// Returns the first InterNetwork address in the order DNS lists them, or null when the
        /// host has only IPv6 addresses or none at all. Dns.GetHostEntry throws SocketException if
        /// the name cannot be resolved.
        /// </summary>
        public static IPAddress GetHostIPAddressByName(string computerName)
        {
            // Default ip address we'll use.
            IPAddress address = null;

            // Get the host object
            IPHostEntry host = Dns.GetHostEntry(computerName);

            // We only support IPv4.
            for (int i=0; i<host.AddressList.Length; i++)
            {
                if (host.AddressList[i].AddressFamily ==
                    AddressFamily.InterNetwork)
                {
                    address = host.AddressList[i];
                    break;
                }
            }
            return address;
        }
    }
}
