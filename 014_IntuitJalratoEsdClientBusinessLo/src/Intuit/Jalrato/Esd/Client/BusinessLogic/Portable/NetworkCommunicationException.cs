/*
 * Defines the exception raised for network communication failures, which can carry an optional
 * HTTP status code and an optional WebExceptionStatus beside the message. It is serializable so it
 * can pass between AppDomains: GetObjectData writes the two extra values under fixed keys, and the
 * protected constructor reads them back under the same keys. The public constructors take only a
 * message and an inner exception, so the two extra values start null and are assigned afterwards
 * through their properties. The reported client error is always NetworkCommunication.
 */
using System;
using System.Net;
using System.ComponentModel;
using System.Runtime.Serialization;    //for ISerializable

using Intuit.Jalrato.Esd.Client.Common.Exceptions;

using Intuit.Jalrato.Esd.Client.DataAccess.FeatureModel.Portable;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Portable
{

    //Makes the exception serializable since it is crossing separate AppDomains.
    [Serializable]
    public class NetworkCommunicationException : ClientModuleException
    {
        /// <summary>
        /// Null means no HTTP status was recorded, which is the state after either public
        /// constructor.
        /// </summary>
        private HttpStatusCode? mHttpStatusCode = default(HttpStatusCode?);
        private WebExceptionStatus? mWebExceptionStatus = default(WebExceptionStatus?);

        /// <summary>
        /// Used by the runtime when deserializing; the key strings must match those written in
        /// GetObjectData, because GetValue throws if a key is missing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected NetworkCommunicationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            //Get the extra items
            mHttpStatusCode = ((HttpStatusCode?)(info.GetValue("mHttpStatusCode", typeof(HttpStatusCode?))));
            mWebExceptionStatus = ((WebExceptionStatus?)(info.GetValue("mWebExceptionStatus", typeof(WebExceptionStatus?))));
        }
        /// <summary>
        /// Sets the SerializationInfo with information about the exception.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            //Serialize the extra items      
            info.AddValue("mHttpStatusCode", mHttpStatusCode);
            // The nullable values are added as they are, so a null is serialized and restored as
            // null.
            info.AddValue("mWebExceptionStatus", mWebExceptionStatus);
            //Let the base class do the real work
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NetworkCommunicationException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NetworkCommunicationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// The client error code associated with this exception
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override ClientErrorEnum ClientError
        {
            get
            {
                // The code is the same whatever the status values are, so callers tell causes
                // apart through HttpStatusCode and WebExceptionStatus.
                return ClientErrorEnum.NetworkCommunication;
            }
        }

        /// <summary>
        /// Settable because no constructor accepts a status code; the thrower assigns it after
        /// construction.
        /// </summary>
        public HttpStatusCode? HttpStatusCode
        {
            get
            {
                return mHttpStatusCode;
            }
            set
            {
                mHttpStatusCode = value;
            }
        }



        /// <summary>
        /// Like HttpStatusCode, it stays null unless it is assigned after construction.
        /// </summary>
        public WebExceptionStatus? WebExceptionStatus
        {
            get
            {
                return mWebExceptionStatus;
            }
            set
            {
                mWebExceptionStatus = value;
            }
        }
    }
}
