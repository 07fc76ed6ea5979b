/*
 * Carries the two byte counts that OnForegroundProgressChanged hands to ForegroundProgressChanged
 * handlers, set once in the constructor.
 */
using System;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific
{
    public class ForegroundProgressChangedEventArgs : EventArgs
    {
        public long BytesTransferred { get; private set; }

        public long TotalBytes { get; private set; }

        public ForegroundProgressChangedEventArgs(long bytesTransferred, long totalBytes)
        {
            BytesTransferred = bytesTransferred;
            TotalBytes = totalBytes;
        }
    }
}
