using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.Serialization;

using Intuit.Jalrato.Map.Core.Net;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{

    /// <summary>
    /// Represents the exception that is thrown when a network fails or an update server is not available.
    /// </summary>
    [Serializable]
    public class NetworkCommunicationException : BaseException
    {
        #region Private Fields

        /// <summary>
        /// Http status code; set only if caused by a <c>HttpException</c> or a <c>WebException</c>.
        /// </summary>
        private HttpStatusCode? mHttpStatusCode = null;

        /// <summary>
        /// Web exception status code; set only if caused by a <c>HttpException</c> or a <c>WebException</c>.
        /// </summary>
        private WebExceptionStatus? mWebExceptionStatus = null;

        /// <summary>
        /// URL of the server; set only if caused by a <c>HttpException</c> or a <c>WebException</c>.
        /// </summary>
        private Uri mUrl = null;

        /// <summary>
        /// Proxy fields are filled only by the HttpException constructor; the WebException path
        /// leaves them null.
        /// </summary>
        private Uri mProxyUri = null;

        private string mProxyAuthenticationRealm = null;

        #endregion

        #region Serialization

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected NetworkCommunicationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Key names must match those written in GetObjectData, or deserialization fails.
            this.mHttpStatusCode = (HttpStatusCode?)info.GetValue("mHttpStatusCode", typeof(HttpStatusCode?));
            this.mWebExceptionStatus = (WebExceptionStatus?)info.GetValue("mWebExceptionStatus", typeof(WebExceptionStatus?));
            this.mUrl = (Uri)info.GetValue("mUrl", typeof(Uri));
            this.mProxyUri = (Uri)info.GetValue("mProxyUri", typeof(Uri));
            this.mProxyAuthenticationRealm = (string)info.GetValue("mProxyAuthenticationRealm", typeof(string));
        }

        /// <summary>
        /// Implements serialization functionality.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        override public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Fields are stored before the base data. The key strings are part of the serialized
            // form, so renaming one breaks reading older data.
            info.AddValue("mHttpStatusCode", this.mHttpStatusCode);
            info.AddValue("mWebExceptionStatus", this.mWebExceptionStatus);
            info.AddValue("mUrl", this.mUrl);
            info.AddValue("mProxyUri", this.mProxyUri);
            info.AddValue("mProxyAuthenticationRealm", this.mProxyAuthenticationRealm);
            base.GetObjectData(info, context);
        }

        #endregion

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NetworkCommunicationException() : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NetworkCommunicationException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NetworkCommunicationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NetworkCommunicationException(string message, HttpException httpException) : base(message, httpException)
        {
            // All five fields come from the HttpException. The WebException constructor sets only
            // status, code and url.
            this.mHttpStatusCode = httpException.HttpStatusCode;
            this.mWebExceptionStatus = httpException.WebExceptionStatus;
            this.mUrl = httpException.Url;
            this.mProxyUri = httpException.ProxyUri;
            this.mProxyAuthenticationRealm = httpException.ProxyAuthenticationRealm;
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NetworkCommunicationException(string message, WebException webException, Uri url) : base(message, webException)
        {
            this.mWebExceptionStatus = webException.Status;
            // Only a protocol error carries an HTTP response; for other statuses Response may be
            // missing or of another type, so the code stays null.
            if (webException.Status == System.Net.WebExceptionStatus.ProtocolError)
            {
                // The cast assumes an HTTP response whenever the status is ProtocolError.
                this.mHttpStatusCode = ((HttpWebResponse)webException.Response).StatusCode;
            }
            // The url comes from the caller because a WebException does not carry the request
            // address.
            this.mUrl = url;
        }

        #endregion

        #region Public API

        /// <summary>
        /// Http status code; null if not applicable. Applicable only if WebExceptionStatus == WebExceptionStatus.ProtocolError.
        /// </summary>
        public HttpStatusCode? HttpStatusCode
        {
            get
            {
                return this.mHttpStatusCode;
            }
        }

        /// <summary>
        /// Web exception status code; null if not applicable.
        /// </summary>
        public WebExceptionStatus? WebExceptionStatus
        {
            get
            {
                return this.mWebExceptionStatus;
            }
        }

        /// <summary>
        /// URL of the server; null if not applicable.
        /// </summary>
        public Uri Url
        {
            get
            {
                return this.mUrl;
            }
        }

        /// <summary>
        /// Proxy URI of the exceptions.
        /// </summary>
        public Uri ProxyUri
        {
            get
            {
                return this.mProxyUri;
            }
        }

        /// <summary>
        /// Proxy authentication realm of the exception.
        /// </summary>
        public string ProxyAuthenticationRealm
        {
            get
            {
                return this.mProxyAuthenticationRealm;
            }
        }

        #endregion
    }

}
