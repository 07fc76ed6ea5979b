/*
 * Base class for transferring a set of file resources as one job, in the foreground or the
 * background, with the transfer itself left to subclasses. Callers Add resources, which also
 * builds up TotalBytes. They then call a public Transfer method with a job id, which records each
 * resource against that job through the data accessor and calls the matching abstract overload.
 * Subclasses move the byte counters and call OnForegroundProgressChanged, which raises the event
 * only when a counter has changed. CalculateEstimatedTransferTimeRemaining fills the estimate
 * fields, and SaveDefaultForegroundRate reads them, so a rate is saved only after two nonzero
 * progress points have been seen.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Portable.Logging;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific
{
    public abstract class FileTransferor
    {
        private static ClientLogger sLog = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private static int mForegroundTimeoutInSeconds = 30;
        /// <summary>
        /// Equals 1,209,600 seconds (60 × 60 × 24 × 14); like the foreground value it is only read
        /// here, through its property.
        /// </summary>
        private static int mBackgroundTimeoutInSeconds = 60 * 60 * 24 * 14; // 14 days

        /// <summary>
        /// Sum of FileSize over every resource passed to Add; subclasses may also overwrite it
        /// through TotalBytes.
        /// </summary>
        protected long mTotalBytes;

        protected long mTotalTransferred;

        //we want to make sure that we don't report progress is someone else hasn't consumed the last one - otherwise
        //updates to the consuming UI can happen too rapidly
        private long? mLastTotalTransferred = null;

        /// <summary>
        /// Holds mTotalBytes as it was at the last raised event, and works with
        /// mLastTotalTransferred in the duplicate check.
        /// </summary>
        private long? mLastTotalBytes = null;

        /// <summary>
        /// Called by the public overload after the job's files are recorded; as an out parameter,
        /// userCanceled must be assigned by every implementation.
        /// </summary>
        protected abstract void TransferNewJobInForeground(out bool userCanceled);

        public abstract void TransferExistingJobInForeground(out bool userCanceled);

        /// <summary>
        /// Called by TransferNewJobInBackground(string, DownloadMode) with the caller's mode and by
        /// StartForegroundJobInBackground with AllFilesInBulk.
        /// </summary>
        protected abstract void TransferNewJobInBackground(DownloadMode mode);

        public abstract TransferStatus FinalizeBackgroundTransfer();

        public abstract void CancelBackgroundTransfer();

        public abstract bool CanTransfer(FileResource resource);

        private CancelMode mForegroundCancelMode = CancelMode.Suspend;
        /// <summary>
        /// A fresh GUID string for each instance, independent of EsdJobId; subclasses read it
        /// through UniqueId.
        /// </summary>
        private String mUniqueId = Guid.NewGuid().ToString();

        protected List<FileResource> mFiles = new List<FileResource>();

        /// <summary>
        /// Starts unsignalled; CancelAsync sets it and nothing in this class resets it, so a cancel
        /// request stays visible.
        /// </summary>
        protected ManualResetEvent mCancelDownload = new ManualResetEvent(false);

        protected FileTransferor(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");
            EsdJobId = esdJobId;
        }

        /// <summary>
        /// Without a caller-supplied id, a new GUID string serves until a Transfer or Start method
        /// replaces it.
        /// </summary>
        protected FileTransferor()
        {
            EsdJobId = Guid.NewGuid().ToString();
        }

        public void TransferNewJobInForeground(string esdJobId, out bool userCanceled)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");
            // The id is stored before the files are recorded, so the abstract overload runs with
            // the new job id.
            EsdJobId = esdJobId;

            sLog.Trace("Kicking off foreground job " + esdJobId);

            EsdJobResourceDataAccessor dataAccessor = new EsdJobResourceDataAccessor();
            // Each queued resource is recorded under the job id; with no resources added, nothing
            // is recorded and the transfer still starts.
            foreach (FileResource resource in mFiles)
            {
                dataAccessor.AddFile(esdJobId, resource);
            }

            TransferNewJobInForeground(out userCanceled);
        }


        public void TransferNewJobInBackground(string esdJobId, DownloadMode mode)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");
            EsdJobId = esdJobId;

            sLog.Trace("Kicking off background job " + esdJobId);

            EsdJobResourceDataAccessor dataAccessor = new EsdJobResourceDataAccessor();
            foreach (FileResource resource in mFiles)
            {
                dataAccessor.AddFile(EsdJobId, resource);
            }

            TransferNewJobInBackground(mode);
        }

        public void StartForegroundJobInBackground(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");
            EsdJobId = esdJobId;

            sLog.Debug("Starting foreground job '" + esdJobId + "' in the background");

            // Unlike the two Transfer methods, this records no files before handing off, and it
            // always uses bulk mode.
            TransferNewJobInBackground(DownloadMode.AllFilesInBulk);
        }

        internal static int ForegroundTimeoutInSeconds
        {
            get { return mForegroundTimeoutInSeconds; }
        }

        internal static int BackgroundTimeoutInSeconds
        {
            get { return mBackgroundTimeoutInSeconds; }
        }

        public long TotalBytes
        {
            get { return mTotalBytes; }
            protected set { mTotalBytes = value; }
        }

        public long TotalTransferred
        {
            get { return mTotalTransferred; }
            protected set { mTotalTransferred = value; }
        }

        public string EsdJobId { get; private set; }

        public CancelMode ForegroundCancelMode
        {
            get { return mForegroundCancelMode; }
            set { mForegroundCancelMode = value; }
        }

        protected string UniqueId
        {
            get { return mUniqueId; }
        }

        public void Add(FileResource resource)
        {
            mFiles.Add(resource);
            // The list allows duplicates, so adding the same resource twice counts its size twice.
            mTotalBytes += resource.FileReference.FileSize;
        }

        public void CancelAsync()
        {
            sLog.Debug("Canceling async...");
            // Only signals the event; stopping is left to code that waits on or checks
            // mCancelDownload.
            mCancelDownload.Set();
        }


        public event EventHandler<ForegroundProgressChangedEventArgs> ForegroundProgressChanged;

        internal void OnForegroundProgressChanged()
        {
            // Example: two calls both at 500 of 1000 bytes raise one event, because the second
            // returns here; the null checks make the very first call always raise.
            if (mLastTotalTransferred != null && mLastTotalTransferred == mTotalTransferred
                && mLastTotalBytes != null && mLastTotalBytes == mTotalBytes)
            {
                return;
            }

            mLastTotalTransferred = mTotalTransferred;
            mLastTotalBytes = mTotalBytes;

            sLog.Trace(String.Format("Progress changed... bytesTransferred: '{0}', totalBytes: '{1}'", mTotalTransferred, mTotalBytes));

            // Copied to a local, so the null check and the call use the same delegate even if a
            // handler is removed in between.
            EventHandler<ForegroundProgressChangedEventArgs> evt = ForegroundProgressChanged;

            if (evt != null)
            {
                ForegroundProgressChangedEventArgs args = new ForegroundProgressChangedEventArgs(mTotalTransferred, mTotalBytes);
                evt(this, args);
            }
        }


        /// <summary>
        /// The start point is fixed at the first nonzero progress seen, and the end point moves
        /// with each later call, so the rate is the average since that start.
        /// </summary>
        private DateTime mEstimateStartingPoint_Time;
        private long? mEstimateStartingPoint_TransferredBytes = null;
        private DateTime mEstimateEndPoint_Time;
        private long? mEstimateEndPoint_TransferredBytes = null;

        protected virtual DateTime GetCurrentTime()
        {
            return DateTime.Now;
        }

        public TimeSpan? CalculateEstimatedTransferTimeRemaining(long totalTransferred, long totalBytes)
        {
            // A zero total or a finished transfer reports zero time; more bytes transferred than
            // the total gives no estimate at all.
            if (totalBytes == 0 || totalTransferred == totalBytes)
            {
                return new TimeSpan(0);
            }
            
            if (totalTransferred > totalBytes)
            {
                return null;
            }

            TimeSpan? timeSpan = null;

            // Start is null w/ active bytes --> This is the first bytes transfererd
            if (!mEstimateStartingPoint_TransferredBytes.HasValue && (totalTransferred > 0))
            {
                mEstimateStartingPoint_TransferredBytes = totalTransferred;
                mEstimateStartingPoint_Time = GetCurrentTime();
            }
            else if (totalTransferred > 0)
            {
                // Example: start at 1,000 bytes at time t, now 11,000 bytes at t+5s, total
                // 100,000, gives 2,000 bytes/s and 89,000/2,000 = 44.5, cut to 44 seconds.
                mEstimateEndPoint_Time = GetCurrentTime();
                mEstimateEndPoint_TransferredBytes = totalTransferred;

                TimeSpan estimateTransferDuration = mEstimateEndPoint_Time - mEstimateStartingPoint_Time;
                double estimateDurationInSeconds = estimateTransferDuration.TotalSeconds;
                double estimateBytes = (mEstimateEndPoint_TransferredBytes.Value - mEstimateStartingPoint_TransferredBytes.Value);

                // Zero elapsed time or no new bytes since the start point leaves timeSpan null, so
                // the stored default rate is used instead.
                if ((estimateDurationInSeconds != 0) && (estimateBytes != 0))
                {
                    double estimateRate = estimateBytes / estimateDurationInSeconds;

                    double remainingBytes = totalBytes - totalTransferred;

                    long remainingSeconds = (long)(remainingBytes / estimateRate);

                    timeSpan = TimeSpan.FromSeconds(remainingSeconds);
                }
            }

            // Also reached on the first progress call and when totalTransferred is 0, since
            // neither measures a rate.
            if (!timeSpan.HasValue)
            {
                double estimateRate = GetDefaultDownloadRate();
                double remainingBytes = totalBytes - totalTransferred;
                long remainingSeconds = (long)(remainingBytes / estimateRate);

                timeSpan = TimeSpan.FromSeconds(remainingSeconds);
            }

            return timeSpan;
        }

        public void SaveDefaultForegroundRate()
        {
            // Nothing is saved until CalculateEstimatedTransferTimeRemaining has set both points.
            if (!mEstimateStartingPoint_TransferredBytes.HasValue || !mEstimateEndPoint_TransferredBytes.HasValue)
            {
                return;
            }

            TimeSpan estimateTransferDuration = mEstimateEndPoint_Time - mEstimateStartingPoint_Time;
            double estimateDurationInSeconds = estimateTransferDuration.TotalSeconds;
            double estimateBytes = (mEstimateEndPoint_TransferredBytes.Value - mEstimateStartingPoint_TransferredBytes.Value);

            if ((estimateDurationInSeconds != 0) && (estimateBytes != 0))
            {
                // Measurements covering under 100,000 bytes are logged and dropped rather than
                // stored.
                if (estimateBytes < 100000)
                {
                    sLog.Debug("Skipping setting foreground transfer rate as bytes transferred (" + estimateBytes + ") < 100,000");
                    return;
                }

                double estimateRate = estimateBytes / estimateDurationInSeconds;

                sLog.Debug("Setting foreground transfer rate to " + estimateRate + " bytes/second");

                SettingsDataAccessor settingsDataAccessor = new SettingsDataAccessor();
                settingsDataAccessor.SetForegroundTransferRate_BytesPerSec(estimateRate);
            }
        }

        /// <summary>
        /// Reads the stored rate that SaveDefaultForegroundRate writes; the estimate uses it as the
        /// fallback divisor.
        /// </summary>
        public static double GetDefaultDownloadRate()
        {
            SettingsDataAccessor settingsDataAccessor = new SettingsDataAccessor();
            return settingsDataAccessor.GetForegroundTransferRate_BytesPerSec();
        }
    }
}
