/*
 * Carries download progress to event handlers and lets a handler stop the transfer by setting
 * Cancel.
 */
using System.ComponentModel;

namespace Intuit.Jalrato.Map.Core.Net
{
    public class CancelableDownloadProgressChangedEventArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// The percentage is bytes over total times 100, truncated to an int: 50 of 200 bytes gives
        /// 25.
        /// </summary>
        public CancelableDownloadProgressChangedEventArgs(long bytesDownloaded, long totalBytesToDownload, object userState)
			: base((int) ((float)bytesDownloaded / (float) totalBytesToDownload * 100f), userState)
        {
            BytesDownloaded = bytesDownloaded;
            TotalBytesToDownload = totalBytesToDownload;
        }

        public long BytesDownloaded { get; private set; }

        public long TotalBytesToDownload { get; private set; }

        public bool Cancel { get; set; }
    }
}
