using System.Net;
using System.Net.Sockets;

namespace Intuit.Dalvevik.Wte.Service.CommonUtils
{
    public static partial class CommonUtils
    {
        /// <summary>
        /// Tells whether a host name resolves, the program's check that the machine is online.
        /// </summary>
        public static class DNSResolverCheckService
        {
            /// <summary>
            /// 0 when the host name resolves to at least one address; otherwise the socket error
            /// code of the lookup (or -1 when it gave no address).
            /// </summary>
            public static int IsDomainDNSResolvable(string hostName)
            {
                try
                {
                    return Dns.GetHostAddresses(hostName).Length > 0 ? 0 : -1;
                }
                catch (SocketException e)
                {
                    return e.ErrorCode == 0 ? -1 : e.ErrorCode;
                }
            }
        }
    }
}
