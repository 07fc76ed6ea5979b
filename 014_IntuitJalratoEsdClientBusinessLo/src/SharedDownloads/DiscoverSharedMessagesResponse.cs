/*
 * Broadcast response that holds an object URL and an optional last-server-check time, linked to
 * its request by the transaction id. It writes the version, the URL, and then either the
 * invariant-culture date text or the marker NULL. The reader consumes the same three strings in
 * the same order.
 */
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    public class DiscoverSharedMessagesResponse : BroadcastMessage
    {
        private DateTime? mLastServerCheck;
        private string mObjectUrl;
        private string mMessageVersion = "1.1";

        public DiscoverSharedMessagesResponse()
        {
        }

        public DiscoverSharedMessagesResponse(
            string transactionId,
            string objectUrl,
            DateTime? lastServerCheck)
            : base(transactionId)
        {
            this.mObjectUrl = objectUrl;
            this.mLastServerCheck = lastServerCheck;
        }

        public DateTime? LastServerCheck
        {
            get { return this.mLastServerCheck; }
        }

        public string ObjectUrl
        {
            get { return this.mObjectUrl; }
        }

        #region Public static API
        new public static DiscoverSharedMessagesResponse FromByteArray(byte[] bytes)
        {
            return (DiscoverSharedMessagesResponse)BroadcastMessage.GetFromByteArray(bytes);
        }
        #endregion Public Static API

        #region private functions
        protected override void SerializeObjectData(Queue<string> stream)
        {
            stream.Enqueue(this.mMessageVersion);
            stream.Enqueue(this.mObjectUrl);
            // Both branches leave three strings in the queue, so the reader's count stays fixed.
            if (this.mLastServerCheck == null)
            {
                stream.Enqueue("NULL");
                return;
            }
            // The invariant general pattern drops fractional seconds and the DateTimeKind, so
            // 08:00:00.900 UTC is read back as 08:00:00 with kind Unspecified.
            stream.Enqueue(this.mLastServerCheck.Value.ToString(DateTimeFormatInfo.InvariantInfo));
        }

        protected override void DeserializeObjectData(Queue<string> stream)
        {
            string messageVersion = stream.Dequeue();
            this.mObjectUrl = stream.Dequeue();
            string dateString = stream.Dequeue();
            if (dateString == "NULL")
            {
                this.mLastServerCheck = null;
                return;
            }
            // Throws FormatException when the text is neither NULL nor a valid invariant date.
            this.mLastServerCheck = DateTime.Parse(dateString, DateTimeFormatInfo.InvariantInfo);
        }
        #endregion private functions
    }
}
