/*
 * Exception raised for a failed download. It carries either an OIP error code or the HTTP status
 * and WebExceptionStatus taken from an HttpException, along with the local name, remote name and
 * bytes transferred. The serialization constructor and GetObjectData write and read the same six
 * keys, so the details survive a serialization round trip. ErrorCode reduces these fields to a
 * single number. The IReportErrorOverride implementation always reports the error as handled.
 */
using System;
using Intuit.Jalrato.Esd.Client.Common.Exceptions;
using Intuit.Jalrato.Map.Core.Net;
using System.Runtime.Serialization;
using Intuit.Jalrato.Map.Features.Reporter;
using System.Net;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Oip
{
    [Serializable]
    public class DownloadException : ClientModuleException, IReportErrorOverride
    {
        /// <summary>
        /// The keys must match those written in GetObjectData. The two nullable enums are read with
        /// GetValue as nullable types, so a null stored value comes back as null.
        /// </summary>
        public DownloadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            mOipErrorCode = info.GetInt32("mOipErrorCode");
            mHttpStatusCode = (System.Net.HttpStatusCode?)info.GetValue("mHttpStatusCode", typeof(System.Net.HttpStatusCode?));
            mWebExceptionStatus = (System.Net.WebExceptionStatus?)info.GetValue("mWebExceptionStatus", typeof(System.Net.WebExceptionStatus?));
            mLocalName = info.GetString("mLocalName");
            mRemoteName = info.GetString("mRemoteName");
            mBytesTransferred = info.GetInt64("mBytesTransferred");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The fields are added before the base data is written. The three reporting
            // auto-properties are not stored, so they are lost on deserialization.
            info.AddValue("mOipErrorCode", mOipErrorCode);
            info.AddValue("mHttpStatusCode", mHttpStatusCode);
            info.AddValue("mWebExceptionStatus", mWebExceptionStatus);
            info.AddValue("mLocalName", mLocalName);
            info.AddValue("mRemoteName", mRemoteName);
            info.AddValue("mBytesTransferred", mBytesTransferred);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Passes a code of 0, empty names and 0 bytes. With no HTTP data either, ErrorCode returns
        /// 0 for exceptions built this way.
        /// </summary>
        public DownloadException(string message)
            : this(message, 0, "", "", 0L)
        {
        }

        /// <summary>
        /// The HTTP status and WebExceptionStatus stay null, so ErrorCode depends only on the OIP
        /// code.
        /// </summary>
        public DownloadException(string message, int oipErrorCode, string localName, string remoteName, long bytesTransferred)
            : base(message)
        {
            mOipErrorCode = oipErrorCode;
            mLocalName = localName;
            mRemoteName = remoteName;
            mBytesTransferred = bytesTransferred;
        }

        public DownloadException(string message, int oipErrorCode, string localName, string remoteName, long bytesTransferred, Exception innerException)
            : base(message, innerException)
        {
            mOipErrorCode = oipErrorCode;
            mLocalName = localName;
            mRemoteName = remoteName;
            mBytesTransferred = bytesTransferred;
        }

        /// <summary>
        /// The OIP code stays 0, so ErrorCode falls through to the HTTP status, or to the
        /// WebExceptionStatus when no status is set.
        /// </summary>
        public DownloadException(string message, HttpException httpException, string localName, string remoteName, long bytesTransferred, Exception innerException)
            : base(message, innerException)
        {
            mHttpStatusCode = httpException.HttpStatusCode;
            mWebExceptionStatus = httpException.WebExceptionStatus;
            mLocalName = localName;
            mRemoteName = remoteName;
            mBytesTransferred = bytesTransferred;
        }

        /// <summary>
        /// ErrorCode treats 0 as meaning that no OIP code is present. The field is protected so
        /// derived classes can set it.
        /// </summary>
        protected int mOipErrorCode;
        private HttpStatusCode? mHttpStatusCode = null;
        private WebExceptionStatus? mWebExceptionStatus = null;
        private string mLocalName;
        private string mRemoteName;
        private long mBytesTransferred;

        public int OipErrorCode
        {
            get { return mOipErrorCode; }
        }

        public string LocalName
        {
            get { return mLocalName; }
        }

        public string RemoteName
        {
            get { return mRemoteName; }
        }

        public long BytesTransferred
        {
            get { return mBytesTransferred; }
        }

        public HttpStatusCode? HttpStatusCode
        {
            get { return mHttpStatusCode; }
        }

        public WebExceptionStatus? WebExceptionStatus
        {
            get { return mWebExceptionStatus; }
        }

        #region IReportErrorOverride Members

        /// <summary>
        /// This always reports true, and the setter discards any value assigned to it.
        /// </summary>
        bool IReportErrorOverride.Handled
        {
            get
            {
                return true;
            }
            set { }
        }

        string IReportErrorOverride.ProductName
        {
            get;
            set;
        }

        string IReportErrorOverride.Release
        {
            get;
            set;
        }

        string IReportErrorOverride.SubProductName
        {
            get;
            set;
        }

        string IReportErrorOverride.Version
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// This offset keeps WebExceptionStatus-based codes apart from OIP and HTTP codes. For
        /// example, a status whose enum value is 2 becomes 42002.
        /// </summary>
        private const int WEB_EXCEPTION_STATUS_ERROR_RANGE_BASE = 42000;

        /// <summary>
        /// The precedence is: OIP code if nonzero, then HTTP status, then the offset
        /// WebExceptionStatus, then 0. For example, an OIP code of 0 with HTTP status 404 yields
        /// 404.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                if (mOipErrorCode != 0)
                {
                    return mOipErrorCode;
                }
                else if (mHttpStatusCode.HasValue)
                {
                    return (int)mHttpStatusCode.Value;
                }
                else if (mWebExceptionStatus.HasValue)
                {
                    return WEB_EXCEPTION_STATUS_ERROR_RANGE_BASE + (int)mWebExceptionStatus.Value;
                }
                else
                {
                    return 0;
                }
            }
            // Assignments are ignored; the value is always derived from the fields.
            set
            {
            }
        }


    }
}
