/*
 * Event data that pairs a broadcast request with the response received for it. Both messages are
 * set once in the constructor and exposed read-only.
 */
using System;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast
{
    internal class ResponseReceivedEventArgs : EventArgs
    {
        private BroadcastMessage mRequestMessage;
        private BroadcastMessage mResponseMessage;

        /// <summary>
        /// Neither argument is checked, so either message may be null.
        /// </summary>
        public ResponseReceivedEventArgs(BroadcastMessage requestMessage, BroadcastMessage responseMessage)
        {
            this.mRequestMessage = requestMessage;
            this.mResponseMessage = responseMessage;
        }

        public BroadcastMessage RequestMessage
        {
            get { return this.mRequestMessage; }
        }

        public BroadcastMessage ResponseMessage
        {
            get { return this.mResponseMessage; }
        }
    }
}
