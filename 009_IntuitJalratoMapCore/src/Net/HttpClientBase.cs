/*
 * Abstract contract for the HTTP clients the factory creates, plus the settings a transfer reads:
 * user agent, proxy, extra request headers and two logging switches.
 */
using System;
using System.Net;

namespace Intuit.Jalrato.Map.Core.Net
{
    public abstract class HttpClientBase : IDisposable
    {
        private WebHeaderCollection mHeaders;
        private bool mEnableAkamaiDebugLogging;

        public string UserAgent { get; set; }

        public IWebProxy Proxy { get; set; }

        public WebHeaderCollection Headers
        {
            // Created on first read, so this property never returns null and callers can add
            // headers to it directly.
            get
            {
                if (mHeaders == null)
                    mHeaders = new WebHeaderCollection();
                return mHeaders;
            }
        }

        public bool LogResponseHeaders { get; set; }

        public bool EnableAkamaiDebugLogging
        {
            get { return mEnableAkamaiDebugLogging; }
            // Turning this on also turns on LogResponseHeaders; turning it off leaves
            // LogResponseHeaders as it was.
            set
            {
                mEnableAkamaiDebugLogging = value;
                if (mEnableAkamaiDebugLogging)
                    LogResponseHeaders = true;
            }
        }

        public abstract bool CanConnect(Uri uri, int timeoutInMilliseconds);

        public abstract event EventHandler<CancelableDownloadProgressChangedEventArgs> CancelableDownloadProgressChanged;

        public abstract string DownloadXml(Uri uri, out bool canceled, out WebHeaderCollection responseHeaders);

        public abstract byte[] DownloadData(Uri uri, out bool canceled, out WebHeaderCollection responseHeaders);

        public abstract void DownloadFile(Uri uri, String fileName, out bool canceled);
        public abstract byte[] PostData(Uri uri, string contentType, byte[] data, out bool canceled, out WebHeaderCollection responseHeaders);

        /// <summary>
        /// Empty; disposing has no effect.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
