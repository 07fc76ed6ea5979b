using System.Net;
using System.Net.Sockets;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast
{
    /// <summary>
    /// UDP Client that can be used to send broadcast messages
    /// </summary>
    internal class UdpClientSender : IBroadcastSender
    {
        private static Common.Logging.ClientLogger sLog = Common.Logging.ClientLogger.GetInstance(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        public UdpClientSender()
        {
        }

        /// <summary>
        /// Sends the given bytes to the given endpoint.
        /// </summary>
        /// <param name="bytes">The data to send.</param>
        /// <param name="endPoint">The endpoint to send the data to.</param>
        public void Send(byte[] bytes, IPEndPoint endPoint)
        {

            sLog.Info("BROADCAST: UdpClient sending to " + endPoint.ToString());
            // A new socket for each send, closed straight after, so the source port is ephemeral.
            // Replies must target the ResponsePort carried in the message.
            using (var udpClient = new UdpClient())
            {
                udpClient.Send(bytes, bytes.Length, endPoint);
            }
            sLog.Info("BROADCAST: UdpClient sent to " + endPoint.ToString());
        }
    }
}
