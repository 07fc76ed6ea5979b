/*
 * Carries the details of a failed file download: an error code, the local and remote names, the
 * byte count and optional HTTP and network status. These are kept through serialization via
 * GetObjectData and the serialization constructor, which must use the same key names. The
 * IReportErrorOverride members report the error as already handled. ErrorCode merges the three
 * possible sources into one number.
 */
using System;
using System.Runtime.Serialization;
using System.Net;
using Intuit.Jalrato.Map.Core.Net;
using Intuit.Jalrato.Esd.Client.Common.Exceptions;
using Intuit.Jalrato.Map.Features.Reporter;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific
{
	/// <summary>
	/// A custom exception indicating a file download failure
	/// </summary>
	[Serializable]
	public class DownloadException : ClientModuleException, IReportErrorOverride
	{
		protected int mBitsErrorCode;
		private string mLocalName;
		private string mRemoteName;
		private long mBytesTransferred;
		private HttpStatusCode? mHttpStatusCode;
		private WebExceptionStatus? mWebExceptionStatus;
		private const Int32 WEB_EXCEPTION_STATUS_ERROR_RANGE_BASE = 42000;

		public DownloadException(SerializationInfo info, StreamingContext context) : base(info, context) 
		{ 
			// The key names here must match those written in GetObjectData, or deserialization
			// throws.
			mBitsErrorCode = info.GetInt32("mBitsErrorCode");
			mHttpStatusCode = (HttpStatusCode?) info.GetValue("mHttpStatusCode", typeof(HttpStatusCode?));
			mWebExceptionStatus = (WebExceptionStatus?) info.GetValue("mWebExceptionStatus", typeof(WebExceptionStatus?)); 
			mLocalName =  info.GetString("mLocalName");
			mRemoteName = info.GetString("mRemoteName");
			mBytesTransferred = info.GetInt64("mBytesTransferred");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("mBitsErrorCode", mBitsErrorCode);
			info.AddValue("mHttpStatusCode", mHttpStatusCode);
			info.AddValue("mWebExceptionStatus", mWebExceptionStatus);
			info.AddValue("mLocalName", mLocalName);
			info.AddValue("mRemoteName", mRemoteName);
			info.AddValue("mBytesTransferred", mBytesTransferred);
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// Uses a zero error code and empty names, so ErrorCode falls back to the status fields,
		/// which stay null here, and yields 0 unless a subclass sets mBitsErrorCode.
		/// </summary>
		public DownloadException(string message)
			: this(message, 0, String.Empty, String.Empty, 0)
		{
		}

		public DownloadException(string message, Int32 bitsErrorCode, string localName, string remoteName, long bytesTransferred)
			: base(message)
		{
            mBitsErrorCode = bitsErrorCode;
			mLocalName = localName;
			mRemoteName = remoteName;
			mBytesTransferred = bytesTransferred;
		}

		public DownloadException(string message, Int32 bitsErrorCode, string localName, string remoteName, long bytesTransferred, Exception innerException)
			: base(message, innerException)
		{
            mBitsErrorCode = bitsErrorCode;
            mLocalName = localName;
			mRemoteName = remoteName;
			mBytesTransferred = bytesTransferred;
		}

        /// <summary>
        /// Leaves mBitsErrorCode at 0, so ErrorCode reports the HTTP status or the network status
        /// taken from the HttpException.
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

		public int BitsErrorCode
		{
            get { return mBitsErrorCode; }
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
        /// Always reports true; assignments are ignored.
        /// </summary>
        bool IReportErrorOverride.Handled
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		string IReportErrorOverride.ProductName { get; set; }
		string IReportErrorOverride.Release { get; set; }

		string IReportErrorOverride.SubProductName { get; set; }

        string IReportErrorOverride.Version { get; set; }

        /// <summary>
        /// Returns the first non-zero source in priority order. For example, with no bits code and
        /// HTTP 404 it returns 404. With only a network status whose numeric value is 2, it returns
        /// 42002, which keeps network statuses above the HTTP code range. The setter ignores
        /// assignments.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                if (mBitsErrorCode != 0)
                    return mBitsErrorCode;
                if (mHttpStatusCode != null)
                    return (int)mHttpStatusCode.Value;
                if (mWebExceptionStatus != null)
                    return WEB_EXCEPTION_STATUS_ERROR_RANGE_BASE + (int)mWebExceptionStatus.Value;
				return 0;
            }
            set
            {
            }
        }

		#endregion
	}
}
