/*
 * Carries download progress as byte counts alongside the base class percentage, plus a writable
 * Cancel flag that event handlers can set.
 */
using System;
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.Core.Specific.Net
{
    public class CancelableDownloadProgressChangedEventArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// The Single cast avoids integer division: 512 of 2048 bytes gives 0.25, times 100,
        /// truncated to 25.
        /// </summary>
        public CancelableDownloadProgressChangedEventArgs(Int64 bytesDownloaded, Int64 totalBytesToDownload, Object userState)
            : base((Int32) ((Single) bytesDownloaded / totalBytesToDownload * 100), userState)
        {
            BytesDownloaded = bytesDownloaded;
            TotalBytesToDownload = totalBytesToDownload;
        }
        
        public Int64 BytesDownloaded { get; private set; }

        public Int64 TotalBytesToDownload { get; private set; }
        
        public Boolean Cancel { get; set; }
    }
}
