/*
 * Broadcast request that describes one file: application id, file name, size and signature data.
 * The constructor validates its inputs and keeps only the file-name part of the local path.
 * Serialization writes eight strings in a fixed order, and DeserializeObjectData reads them back
 * in that same order, parsing the size as a long and the key id as an int.
 */
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using System.Collections.Generic;
using System.IO;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    public class DiscoverSharedFileRequest : BroadcastMessage
    {
        private SignatureData mSignatureData;
        private long mFileSize;
        private string mFileName;
        private string mApplicationId;
        private string mMessageVersion = "1.0";

        /// <summary>
        /// Leaves every field unset until DeserializeObjectData fills them.
        /// </summary>
        public DiscoverSharedFileRequest()
        {
        }

        public DiscoverSharedFileRequest(
            string applicationId,
            FileReferenceData data)
        {
            #region  Validate Parameters

            // Only the signature value, the hash, the local path and the id are checked; the
            // algorithm and the key id are taken as they are.
            ParamValidator.CheckIsNotNull(data, "data");
            ParamValidator.CheckIsNotNull(data.Signature, "data.Signature");
            ParamValidator.CheckIsNotNullOrEmptyString(data.Signature.Value, "data.Signature.Value");
            ParamValidator.CheckIsNotNullOrEmptyString(data.Signature.Hash, "data.Signature.Hash");
            ParamValidator.CheckIsNotNullOrEmptyString(data.LocalPath, "data.LocalPath");
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            #endregion

            this.mApplicationId = applicationId;
            this.mSignatureData = data.Signature;
            this.mFileSize = data.FileSize;
            // Only the name leaves this machine: a local path of C:\dl\setup.exe is sent as
            // setup.exe.
            this.mFileName = Path.GetFileName(data.LocalPath);
        }

        #region Properties

        public SignatureData SignatureData
        {
            get { return this.mSignatureData; }
        }

        public long FileSize
        {
            get { return this.mFileSize; }
        }

        public string FileName
        {
            get { return this.mFileName; }
        }

        public string ApplicationId
        {
            get { return this.mApplicationId; }
        }

        #endregion Properties

        #region Public static APIs
        /// <summary>
        /// The cast throws InvalidCastException if the bytes decode to another message type.
        /// </summary>
        new public static DiscoverSharedFileRequest FromByteArray(byte[] bytes)
        {
            return (DiscoverSharedFileRequest)BroadcastMessage.GetFromByteArray(bytes);
        }

        #endregion Public static APIs

        #region Protected methods

        /// <summary>
        /// Any change to this order or count must be mirrored in DeserializeObjectData, because the
        /// two sides share no field names.
        /// </summary>
        protected override void SerializeObjectData(Queue<string> stream)
        {
            stream.Enqueue(this.mMessageVersion);
            stream.Enqueue(this.mApplicationId);
            stream.Enqueue(this.mFileName);
            // The size and the key id travel as decimal text and are parsed back with long.Parse
            // and int.Parse.
            stream.Enqueue(this.mFileSize.ToString());
            stream.Enqueue(this.mSignatureData.Algorithm);
            stream.Enqueue(this.mSignatureData.KeyId.ToString());
            stream.Enqueue(this.mSignatureData.Value);
            stream.Enqueue(this.mSignatureData.Hash);
        }

        protected override void DeserializeObjectData(Queue<string> stream)
        {
            string messageVersion = stream.Dequeue();
            this.mApplicationId = stream.Dequeue();
            this.mFileName = stream.Dequeue();
            // long.Parse and int.Parse below throw FormatException if the text is malformed, which
            // aborts the whole read.
            this.mFileSize = long.Parse(stream.Dequeue());
            // A new SignatureData is built so that the algorithm, key id, value and hash can be
            // assigned from the queue one by one.
            this.mSignatureData = new SignatureData();
            this.mSignatureData.Algorithm = stream.Dequeue();
            this.mSignatureData.KeyId = int.Parse(stream.Dequeue());
            this.mSignatureData.Value = stream.Dequeue();
            this.mSignatureData.Hash = stream.Dequeue();
        }

        #endregion Protected methods
    }
}
