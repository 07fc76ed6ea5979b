/*
 * Broadcast response that returns an object URL and is linked to its request through the
 * transaction id given to the base constructor. It serializes as a version tag and then the URL,
 * and the reader must take the two strings in that order.
 */
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using System.Collections.Generic;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    public class DiscoverSharedFileResponse : BroadcastMessage
    {
        private string mObjectUrl;
        private string mMessageVersion = "1.0";

        public DiscoverSharedFileResponse()
        {
        }

        /// <summary>
        /// The objectUrl is stored unchecked, so it may be null.
        /// </summary>
        public DiscoverSharedFileResponse(
            string transactionId,
            string objectUrl)
            : base(transactionId)
        {
            this.mObjectUrl = objectUrl;
        }

        public string ObjectUrl
        {
            get { return this.mObjectUrl; }
        }

        #region Public static API
        /// <summary>
        /// The cast throws InvalidCastException when the bytes decode to another message type.
        /// </summary>
        new public static DiscoverSharedFileResponse FromByteArray(byte[] bytes)
        {
            return (DiscoverSharedFileResponse)BroadcastMessage.GetFromByteArray(bytes);
        }
        #endregion Public Static API

        #region Private methods
        protected override void SerializeObjectData(Queue<string> stream)
        {
            stream.Enqueue(this.mMessageVersion);
            stream.Enqueue(this.mObjectUrl);
        }

        protected override void DeserializeObjectData(Queue<string> stream)
        {
            string messageVersion = stream.Dequeue();
            this.mObjectUrl = stream.Dequeue();
        }
        #endregion Private methods
    }
}
