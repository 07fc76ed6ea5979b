/*
 * Broadcast response that answers with an object URL and is tied to its request by the transaction
 * id passed to the base constructor. It serializes as a version tag followed by the URL, and
 * reading must take the two strings in that order.
 */
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using System.Collections.Generic;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    public class DiscoverSharedDownloadsServerResponse : BroadcastMessage
    {
        private string mObjectUrl;
        private string mMessageVersion = "1.0";

        public DiscoverSharedDownloadsServerResponse()
        {
        }

        /// <summary>
        /// The url is not validated, so it may be null or empty.
        /// </summary>
        public DiscoverSharedDownloadsServerResponse(
            string transactionId,
            string url)
            : base(transactionId)
        {
            this.mObjectUrl = url;
        }

        public string ObjectUrl
        {
            get { return this.mObjectUrl; }
        }

        #region Public static API
        /// <summary>
        /// The cast throws InvalidCastException if the bytes decode to another message type.
        /// </summary>
        new public static DiscoverSharedDownloadsServerResponse FromByteArray(byte[] bytes)
        {
            return (DiscoverSharedDownloadsServerResponse)BroadcastMessage.GetFromByteArray(bytes);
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
