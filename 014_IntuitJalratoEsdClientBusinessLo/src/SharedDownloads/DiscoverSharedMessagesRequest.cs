/*
 * Broadcast request that holds an application id and an optional time of the last server check. It
 * serializes as the version, the id, and either the date as invariant-culture text or the literal
 * marker NULL when no time is set. Deserialization reverses this and turns the marker back into
 * null.
 */
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    public class DiscoverSharedMessagesRequest : BroadcastMessage
    {
        private DateTime? mLastServerCheck;
        private string mApplicationId;
        private string mMessageVersion = "1.1";

        public DiscoverSharedMessagesRequest()
        {
        }

        public DiscoverSharedMessagesRequest(
            string applicationId,
            DateTime? lastServerCheck)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            this.mApplicationId = applicationId;
            this.mLastServerCheck = lastServerCheck;
        }

        public DateTime? LastServerCheck
        {
            get { return this.mLastServerCheck; }
        }

        public string ApplicationId
        {
            get { return this.mApplicationId; }
        }

        #region Public static API
        new public static DiscoverSharedMessagesRequest FromByteArray(byte[] bytes)
        {
            return (DiscoverSharedMessagesRequest)BroadcastMessage.GetFromByteArray(bytes);
        }
        #endregion Public Static API

        #region private functions
        protected override void SerializeObjectData(Queue<string> stream)
        {
            stream.Enqueue(this.mMessageVersion);
            stream.Enqueue(this.mApplicationId);
            // Both branches write exactly three strings, so the reader can always dequeue three.
            if (this.mLastServerCheck == null)
            {
                stream.Enqueue("NULL");
                return;
            }
            // The invariant general format keeps whole seconds only and no DateTimeKind, so
            // 13:05:07.250 comes back as 13:05:07 with kind Unspecified.
            stream.Enqueue(this.mLastServerCheck.Value.ToString(DateTimeFormatInfo.InvariantInfo));
        }

        protected override void DeserializeObjectData(Queue<string> stream)
        {
            string messageVersion = stream.Dequeue();
            this.mApplicationId = stream.Dequeue();
            string dateString = stream.Dequeue();
            // The comparison is exact and case-sensitive, matching the marker written by
            // SerializeObjectData.
            if (dateString == "NULL")
            {
                this.mLastServerCheck = null;
                return;
            }
            // DateTime.Parse throws FormatException for text that is neither the marker nor a
            // valid invariant date.
            this.mLastServerCheck = DateTime.Parse(dateString, DateTimeFormatInfo.InvariantInfo);
        }
        #endregion private functions
    }
}
