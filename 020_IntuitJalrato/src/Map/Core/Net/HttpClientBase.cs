/*
 * Abstract base for the map core's HTTP clients: subclasses implement connectivity checks, XML,
 * byte and file downloads and posting, each download or post reporting cancellation through an out
 * flag. The base holds shared settings such as user agent, proxy and extra headers, and download
 * progress is raised through a cancelable event.
 */
using System;
using System.Net;
using log4net;

namespace Intuit.Jalrato.Map.Core.Net
{
    internal abstract class HttpClientBase : IDisposable
    {
        private WebHeaderCollection mHeaders;
        private bool mEnableAkamaiDebugLogging;

        public abstract bool CanConnect(Uri uri, int timeoutInMilliseconds);
        public abstract event EventHandler<CancelableDownloadProgressChangedEventArgs> CancelableDownloadProgressChanged;
        public abstract string DownloadXml(Uri uri, out bool canceled, out WebHeaderCollection responseHeaders);
        public abstract byte[] DownloadData(Uri uri, out bool canceled, out WebHeaderCollection responseHeaders);
        public abstract void DownloadFile(Uri uri, string fileName, out bool canceled);
        public abstract byte[] PostData(Uri uri, string contentType, byte[] data, out bool canceled, out WebHeaderCollection responseHeaders);


        public string UserAgent { get; set; }
        public IWebProxy Proxy { get; set; }
        public WebHeaderCollection Headers
        {
            get
            {
                // Created on first read, so callers never get null and can add entries directly.
                if (null == mHeaders) {
                    mHeaders = new WebHeaderCollection();
                }
                return mHeaders;
            }
        }

        public bool LogResponseHeaders { get; set; }

        public bool EnableAkamaiDebugLogging
        {
            get { return mEnableAkamaiDebugLogging; }
            set
            {
                mEnableAkamaiDebugLogging = value;
                // Turning this on forces LogResponseHeaders to true; turning it off leaves that
                // setting as it was.
                if (mEnableAkamaiDebugLogging) {
                    LogResponseHeaders = true;
                }
            }
        }

        public void Dispose()
        {

        }
    }
}
