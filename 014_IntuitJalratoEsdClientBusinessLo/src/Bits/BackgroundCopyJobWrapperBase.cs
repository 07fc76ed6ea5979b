/*
 * Defines the abstract contract for a download job used by the transfer logic: identity, files,
 * priority and timeout, lifecycle calls, state and progress queries, and the error of a failed
 * job. Subclasses call the protected raise methods when the job finishes or fails. Subscribers
 * then receive the notified wrapper as sender, together with event args carrying the job wrapper
 * and, for failures, its DownloadException. Both EventArgs classes expose only private setters,
 * assigned once in their constructors.
 */
namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Bits
{
    using System;

    using Intuit.Jalrato.Esd.Client.DataAccess.Portable;

    using Microsoft.ApplicationBlocks.Updater.Downloaders;

    public abstract class BackgroundCopyJobWrapperBase
    {
        public event EventHandler<JobTransferredEventArgs> JobTransferredEvent;

        protected virtual void RaiseJobTransferredEvent(BackgroundCopyJobWrapperBase backgroundCopyJob)
        {
            // Nothing is raised when there are no subscribers, and the args may hold a different
            // wrapper object than the sender.
            if (JobTransferredEvent != null) JobTransferredEvent(this, new JobTransferredEventArgs(backgroundCopyJob));
        }

        public event EventHandler<JobErrorEventArgs> JobErrorEvent;

        protected virtual void RaiseJobErrorEvent(BackgroundCopyJobWrapperBase backgroundCopyJob, DownloadException error)
        {
            if (JobErrorEvent != null) JobErrorEvent(this, new JobErrorEventArgs(backgroundCopyJob, error));
        }

        public abstract string Id { get; }

        public abstract void AddFile(string remoteUrl, string localFilePath);

        public abstract string DisplayName { get; }

        public abstract int NoProgressTimeoutInSeconds { get; set; }

        public abstract DownloadMode Priority { get; set; }

        public abstract void Resume();

        public abstract void Suspend();

        public abstract void Cancel();

        public abstract void Complete();

        /// <summary>
        /// Internal, so only this assembly sees the raw BITS state enum, while other callers rely
        /// on IsCompleted and HasError.
        /// </summary>
        internal abstract BG_JOB_STATE State { get; }

        public abstract void GetProgress(out long bytesTransferred, out long bytesTotal);

        /// <summary>
        /// True for a job that has finished either way; HasError separates failure from success.
        /// </summary>
        public abstract bool IsCompleted();
        
        public abstract bool HasError();

        public abstract DownloadException Error { get; }
    }

    public class JobTransferredEventArgs : EventArgs
    {
        public BackgroundCopyJobWrapperBase BackgroundCopyJob { get; private set; }

        public JobTransferredEventArgs(BackgroundCopyJobWrapperBase backgroundCopyJobWrapper)
        {
            BackgroundCopyJob = backgroundCopyJobWrapper;
        }
    }

    public class JobErrorEventArgs : EventArgs
    {
        public BackgroundCopyJobWrapperBase BackgroundCopyJobWrapper { get; private set; }
        public DownloadException Error { get; private set; }

        public JobErrorEventArgs(BackgroundCopyJobWrapperBase backgroundCopyJobWrapper, DownloadException error)
        {
            BackgroundCopyJobWrapper = backgroundCopyJobWrapper;
            Error = error;
        }
    }
}
