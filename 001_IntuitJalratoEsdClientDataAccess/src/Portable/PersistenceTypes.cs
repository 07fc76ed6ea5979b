/*
 * Enumerations shared by the persistence layer for download priority, metrics delivery state,
 * server logging level and transfer status.
 */
namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{

    public enum DownloadMode
    {
        Foreground = 0,
        High,
        Medium,
        Low,
        /// <summary>
        /// Background has the same value as Low, so the two cannot be told apart once stored, and
        /// AllFilesInBulk continues numbering from Low, at 4.
        /// </summary>
        Background = Low,
        AllFilesInBulk,
        SharedDownloads,
        Full,
        Strained,
        Severe,
        Poll
    }

    public enum MetricsStatus
    {
        Sent = 0,
        Unsent,
        Ignored
    }

    public enum ServerLoggingMode
    {
        Off = 0,
        Verbose,
        Extended
    }

    public enum TransferStatus
    {
        Active = 0,
        Suspended,
        Complete, 
        Error, 
        Unknown,
        /// <summary>
        /// The aliases share values with earlier members, and unassigned members continue from the
        /// previous one. Pending therefore follows InProgress (0) and equals Suspended at 1, and
        /// Downloaded follows Faulted (3) and equals Unknown at 4, while NoTransfer is 5.
        /// </summary>
        InProgress = Active,
        Pending,
        Completed = Complete,
        Faulted = Error,
        Downloaded,
        NoTransfer
    }
}
