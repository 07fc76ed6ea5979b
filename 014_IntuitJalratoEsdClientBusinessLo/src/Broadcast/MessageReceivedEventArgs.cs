/*
 * Pairs a deserialized broadcast message with the endpoint it arrived from; the UDP receiver
 * raises one per received datagram, and the server replies to Originator's address at the
 * message's response port.
 */
using System;
using System.Net;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast
{
    public class MessageReceivedEventArgs : EventArgs
    {
        private BroadcastMessage mMessage;
        private IPEndPoint mOriginator;

        /// <summary>
        /// Both values are stored exactly as given, with no null checks.
        /// </summary>
        public MessageReceivedEventArgs(IPEndPoint originator, BroadcastMessage message)
        {
            mOriginator = originator;
            mMessage = message;
        }

        /// <summary>
        /// The message that was received.
        /// </summary>
        public BroadcastMessage Message
        {
            get { return mMessage; }
        }

        /// <summary>
        /// The originator of the message.
        /// </summary>
        public IPEndPoint Originator
        {
            get { return mOriginator; }
        }



    }
}
