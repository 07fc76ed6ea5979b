/*
 * Abstract HTTP client contract: subclasses implement connectivity checks, XML and file downloads
 * and data posts, with the download and post methods reporting cancellation through an out flag,
 * while this base holds shared settings such as the user agent, a lazily created header collection
 * and logging switches.
 */
using System;
using System.Net;

namespace Intuit.Jalrato.Esd.Core.Specific.Net
{
    public abstract class HttpClientBase
    {
        private WebHeaderCollection mHeaders;
        private Boolean mEnableAkamaiDebugLogging;


        public abstract Boolean CanConnect(Uri uri, Int32 timeoutInMilliseconds);


        /// <summary>Raised when there is more data downloaded.</summary>
        public abstract event EventHandler<CancelableDownloadProgressChangedEventArgs> CancelableDownloadProgressChanged;

        public abstract String DownloadXml(Uri uri, out Boolean canceled);
        
        public abstract void DownloadFile(Uri uri, String fileName, out Boolean canceled);
        
        public abstract Byte[] PostData(Uri uri, String contentType, Byte[] data, out Boolean canceled);


        public String UserAgent { get; set; }

        /// <summary>
        /// Created on first read, so every later caller gets and edits the same collection; there
        /// is no setter to replace it.
        /// </summary>
        public WebHeaderCollection Headers
        {
            get
            {
                if (mHeaders == null)
                {
                    mHeaders = new WebHeaderCollection();
                }
                return mHeaders;
            }
        }

        public Boolean LogResponseHeaders { get; set; }

        public Boolean EnableAkamaiDebugLogging 
        {
            get
            {
                return mEnableAkamaiDebugLogging;
            }
            set
            {
                mEnableAkamaiDebugLogging = value;
                // Turning the debug flag on also turns response header logging on; turning it off
                // leaves LogResponseHeaders unchanged.
                if (mEnableAkamaiDebugLogging)
                {
                    LogResponseHeaders = true;
                }
            }
        }
    }
}
