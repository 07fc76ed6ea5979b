/*
 * Broadcast request that carries an application id. It is serialized as an ordered queue of
 * strings: a version tag, then the id. DeserializeObjectData must dequeue in the same order that
 * SerializeObjectData enqueues, and the version it reads back is not checked.
 */
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using System.Collections.Generic;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    public class DiscoverSharedDownloadsServerRequest : BroadcastMessage
    {
        private string mApplicationId;
        private string mMessageVersion = "1.0";

        /// <summary>
        /// Leaves the id null until DeserializeObjectData fills it in.
        /// </summary>
        public DiscoverSharedDownloadsServerRequest()
        {
        }

        public DiscoverSharedDownloadsServerRequest(
            string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            this.mApplicationId = applicationId;
        }

        public string ApplicationId
        {
            get { return this.mApplicationId; }
        }

        #region Public static API
        /// <summary>
        /// The cast throws InvalidCastException if the bytes decode to a different message type.
        /// </summary>
        new public static DiscoverSharedDownloadsServerRequest FromByteArray(byte[] bytes)
        {
            return (DiscoverSharedDownloadsServerRequest)BroadcastMessage.GetFromByteArray(bytes);
        }
        #endregion Public Static API

        #region Private methods

        protected override void SerializeObjectData(Queue<string> stream)
        {
            stream.Enqueue(this.mMessageVersion);
            stream.Enqueue(this.mApplicationId);
        }

        /// <summary>
        /// Reads exactly two strings, matching the two written by SerializeObjectData.
        /// </summary>
        protected override void DeserializeObjectData(Queue<string> stream)
        {
            string messageVersion = stream.Dequeue();
            this.mApplicationId = stream.Dequeue();
        }

        #endregion Private methods
    }
}
