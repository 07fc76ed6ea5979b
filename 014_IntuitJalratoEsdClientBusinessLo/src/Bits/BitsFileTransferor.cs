namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Bits
{
    using System;

    using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads;
    using Intuit.Jalrato.Esd.Client.Common.Logging;
    using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
    using Intuit.Jalrato.Esd.Core.Portable.Logging;
    using Intuit.Jalrato.Esd.Core.Specific.Utilities;
    using Microsoft.ApplicationBlocks.Updater.Downloaders;

    internal class BitsFileTransferor : FileTransferor
    {
        /// <summary>
        /// Represents the id of the BITS job that carries this ESD job.
        /// </summary>
        private string mBitsJobId;

        /// <summary>
        /// When set, every job lookup reports the job as missing, which forces the elevated-service
        /// paths.
        /// </summary>
        internal bool mMockMissingJob;

        #region Constructors

        public static BitsFileTransferor CreateForNewJob()
        {
            return new BitsFileTransferor();
        }

        public static BitsFileTransferor CreateForExistingJob(string esdJobId)
        {
            return new BitsFileTransferor(esdJobId);
        }

        private readonly BitsJobDataAccessor mBitsJobDataAccessor = new BitsJobDataAccessor();

        private BitsFileTransferor()
        {}

        /// <summary>
        /// Constructor that wraps an existing BITS job.
        /// </summary>
        /// <param name="esdJobId">The id of the job created in the service task.</param>
        private BitsFileTransferor(string esdJobId) : base(esdJobId)
        {
            // The mapping from ESD job to BITS job is read from the stored records; if none is
            // recorded, the job is treated as unknown.
            mBitsJobId = mBitsJobDataAccessor.GetBitsJobId(esdJobId);
            
            if (mBitsJobId == null) throw new UnknownJobException(esdJobId);

            RefreshJobProgress();
        }

        #endregion

        /// <summary>
        /// Determine whether a BITS job is associated with the given job.
        /// </summary>
        /// <param name="esdJobId">The Esd job id.</param>
        /// <returns>True if a BITS job is recorded for the given esdJobId. False otherwise.</returns>
        public static bool AssociatedJobExists(string esdJobId)
        {
            var dataAccessor = new BitsJobDataAccessor();
            return dataAccessor.AssociatedJobExists(esdJobId);
        }

        public override bool CanTransfer(FileResource resource)
        {
            return true;
        }

        #region Foreground 
        protected override void TransferNewJobInForeground(out bool userCanceled)
        {
            // The elevated-service path is tried only on Vista or later, with UAC on, for an admin
            // user; on failure it falls through to a direct job.
            if (Environment.OSVersion.Version.Major >= 6 && WindowsUtilities.IsUacEnabled && WindowsUtilities.IsCurrentUserRunningAsAnAdmin())
            {
                // This will attempt to start a download job in the Intuit update service. We're better off doing this in the elevated process because if the user were to cancel
                // the job we might have a rogue bits job owned by the user running the service that is going to continue to hog the bits limit for the machine.
                if (TransferNewJobInForegroundUsingIntuitUpdateService(out userCanceled))
                {
                    return;
                }
            }

            // Start the transfer directly.
            var backgroundCopyJob = BackgroundCopyManagerWrapper.CreateJob("ESD Foreground Job: " + UniqueId);
            foreach (var file in mFiles)
            {
                backgroundCopyJob.AddFile(file.RemoteFilePath, file.DestinationFilePath);
            }

            // Priority and timeout are set before Resume so the job never runs with default
            // settings.
            backgroundCopyJob.Priority = DownloadMode.Foreground;
            backgroundCopyJob.NoProgressTimeoutInSeconds = ForegroundTimeoutInSeconds;

            mBitsJobId = backgroundCopyJob.Id;
            // The mapping is stored before Resume so that other processes and later finalization
            // can find the job.
            mBitsJobDataAccessor.AddBitsJob(EsdJobId, mBitsJobId);

            sLog.Debug($"Starting foreground job {mBitsJobId}...");
            backgroundCopyJob.Resume();

            Wait(out userCanceled);
        }

        private bool TransferNewJobInForegroundUsingIntuitUpdateService(out bool userCanceled)
        {
            userCanceled = false;
            try
            {
                var proxy = new ElevatedBitsFileTransferorProxy();
                if (!proxy.StartForegroundJobInBackground(EsdJobId, mFiles))
                {
                    return false;
                }

                // The service records the BITS job id, so it is read back here instead of being
                // returned by the proxy call.
                mBitsJobId = mBitsJobDataAccessor.GetBitsJobId(EsdJobId);
                if (mBitsJobId == null)
                {
                    throw new UnknownJobException(EsdJobId);
                }

                RefreshJobProgress();
            }
            catch (Exception e)
            {
                sLog.Error("Failed to start the download job using the Intuit Update Service.", e);
                return false;
            }

            // Use normal paths for waiting.
            TransferExistingJobInForeground(out userCanceled);

            return true;
        }

        public override void TransferExistingJobInForeground(out bool userCanceled)
        {
            userCanceled = false; // Start out not knowing if the user is canceled. Unless we get told otherwise.
            // Find job and make it foreground hog
            sLog.Debug("Promoting job " + mBitsJobId + " to foreground...");
            if (!PromoteJob())
            {
                // Possibly the job cleared out before we could retrieve it.? Let's not throw an exception because we
                // don't really want to cause a failure in that case. We want it to follow thru the path of having
                // finished successfully. It should be "cleaned" eventually.
                sLog.Warning("Failed to promote job.. it's remotely likely that it just finished up and the background finalizer got to it first.");
                return;
            }

            mBitsJobDataAccessor.UpdateTransferStatus(EsdJobId, TransferStatus.InProgress);

            Wait(out userCanceled);
        }

        public bool PromoteJob()
        {
            var foundBitsJob = GetExistingJob();
            if (foundBitsJob != null)
            {
                sLog.Debug("Promoting existing job");
                foundBitsJob.Priority = DownloadMode.Foreground;
                foundBitsJob.NoProgressTimeoutInSeconds = ForegroundTimeoutInSeconds;
                return true;
            }

            sLog.Debug("Failed to find job. Promoting through proxy.");
            // Null from the lookup usually means another user owns the job, so the elevated
            // service changes it instead.
            return new ElevatedBitsFileTransferorProxy().PromoteJob(EsdJobId);
        }

        #region Background
        public bool DemoteJob()
        {
            var bitsJob = GetExistingJob();
            if (bitsJob != null)
            {
                sLog.Debug("Demoting job " + mBitsJobId + " back to low priority...");
                bitsJob.Priority = DownloadMode.Background;
                // The job is suspended only in Suspend cancel mode; otherwise it keeps downloading
                // at low priority.
                if (ForegroundCancelMode == CancelMode.Suspend)
                {
                    sLog.Debug("Suspending job " + mBitsJobId);
                    bitsJob.Suspend();
                    mBitsJobDataAccessor.UpdateTransferStatus(EsdJobId, TransferStatus.Suspended);
                }

                sLog.Debug("Adjusting timeout of " + mBitsJobId);
                bitsJob.NoProgressTimeoutInSeconds = BackgroundTimeoutInSeconds;

                return true;
            }

            return new ElevatedBitsFileTransferorProxy().DemoteJob(EsdJobId, ForegroundCancelMode);
        }
        #endregion

        #endregion

        /// <summary>
        /// Waits for a job to complete, polling its status.
        /// </summary>
        private void Wait(out bool userCanceled)
        {
            sLog.Trace("Waiting on job " + mBitsJobId + "...");
            int pollTime = 2000;
            userCanceled = false;
            do
            {
                // Waits up to 2 seconds per round; a cancel signal ends the wait early. The true
                // argument leaves the synchronization domain before waiting.
                if (mCancelDownload.WaitOne(pollTime, true))
                {
                    //Demote if we have to make sure we can reclaim the job later without enough waittime
                    userCanceled = true;
            
                    sLog.Debug("User canceled");

                    // The job is demoted instead of canceled, so the download can be reclaimed
                    // later.
                    if (!DemoteJob())
                    {
                        sLog.Error("Failed to correctly demote or suspend job");
                    }

                    return;
                }

                TransferStatus status;

                status = FinalizeJob();

                switch (status)
                {
                    // Unknown means neither this process nor the service found the job, and it is
                    // reported as complete.
                    case TransferStatus.Unknown: 
                        sLog.Warning("ESD job " + EsdJobId + "(" + mBitsJobId + ") has vanished.");
                        // Reports full progress so foreground listeners see 100% before returning.
                        SendCompletedProgressEvent();
                        return;
                    case TransferStatus.Complete:
                        sLog.Debug(EsdJobId + " is finished");
                        SendCompletedProgressEvent();
                        return;
                    case TransferStatus.Error:
                        sLog.Debug(EsdJobId + " is in error");
                        // This job had some error trying to complete the job.. time to clear it up and bail.
                        Exception e = GetJobError(EsdJobId);
                        throw e;
                    // FinalizeJob resumes suspended jobs it can reach, so Suspended here comes
                    // from the elevated-service path.
                    case TransferStatus.Suspended: // We can't make much headway while it's suspended.. better try again.. this exception may cause issues in retrying, though.
                        sLog.Error(EsdJobId + " is suspended.");
                        throw new JobFailedException("Failed to process download");
                }
            
                // Not completed with a status, so just update the progress and go to sleep for a bit.
                RefreshJobProgress();
                OnForegroundProgressChanged();

            } while (true);
        }

        private void SendCompletedProgressEvent()
        {
            // Forces transferred to equal total, since the job may already be gone and give no
            // final numbers.
            TotalTransferred = TotalBytes;
            OnForegroundProgressChanged();
        }

        #region Background
        protected override void TransferNewJobInBackground(DownloadMode mode)
        {
            var backgroundCopyJob = BackgroundCopyManagerWrapper.CreateJob("ESD Background Job: " + EsdJobId);
            foreach (var file in mFiles)
            {
                backgroundCopyJob.AddFile(file.RemoteFilePath, file.DestinationFilePath);
            }
            
            backgroundCopyJob.Priority = mode;
            backgroundCopyJob.NoProgressTimeoutInSeconds = BackgroundTimeoutInSeconds;

            mBitsJobId = backgroundCopyJob.Id;
            // The ESD-to-BITS mapping is stored before Resume so this job can be found again
            // later.
            mBitsJobDataAccessor.AddBitsJob(EsdJobId, mBitsJobId);

            sLog.Debug("Starting background job " + mBitsJobId + "...");
            backgroundCopyJob.Resume();
        }
        #endregion

        public override void CancelBackgroundTransfer()
        {
            var backgroundCopyJob = GetExistingJob();
            if (backgroundCopyJob == null)
            {
                //The original job didnt belong to us so we have to delegate this to the service
                if (!new ElevatedBitsFileTransferorProxy().CancelBackgroundTransfer(EsdJobId))
                {
                    sLog.Error("Failed to cancel background transfer.");
                }

                return;
            }

            sLog.Debug("Canceling job " + mBitsJobId);
            backgroundCopyJob.Cancel();
            
            // The stored mapping is removed only when this process canceled the job itself.
            mBitsJobDataAccessor.RemoveBitsJob(EsdJobId);
        }

        public override TransferStatus FinalizeBackgroundTransfer()
        {
            return FinalizeJob();
        }

        /// <summary>
        /// Checks to see if the job is finished.. cleaning it up if it is.
        /// </summary>
        private TransferStatus FinalizeJob()
        {
            var backgroundCopyJob = GetExistingJob();
            if (backgroundCopyJob == null)
            {
                // Something unwanted happened to the bits job since we've last checked.
                sLog.Debug("Unknown BITS job " + mBitsJobId);
                // When the job cannot be reached here, the elevated service finalizes it and its
                // status is returned.
                return new ElevatedBitsFileTransferorProxy().FinalizeBackgroundTransfer(EsdJobId);
            }

            if (backgroundCopyJob.IsCompleted())
            {
                sLog.Debug("Job " + mBitsJobId + " has completed");

                if (backgroundCopyJob.HasError())
                {
                    var backgroundCopyError = backgroundCopyJob.Error;
                    sLog.Debug("Job " + mBitsJobId + " has error.", backgroundCopyError);

                    // The error is stored before the job is canceled, because canceling discards
                    // the BITS error details.
                    mBitsJobDataAccessor.UpdateError(EsdJobId, backgroundCopyError);
                    mBitsJobDataAccessor.UpdateTransferStatus(EsdJobId, TransferStatus.Error);
                    // Cancel removes the failed job from the BITS queue; the downloaded data is
                    // not kept.
                    backgroundCopyJob.Cancel();

                    return TransferStatus.Error;
                }
                sLog.Debug("Job " + mBitsJobId + " had no error.");

                // Status is stored as Complete before Complete(), which commits the files and ends
                // the job in BITS.
                mBitsJobDataAccessor.UpdateTransferStatus(EsdJobId, TransferStatus.Complete);
                
                sLog.Debug("Completing job " + mBitsJobId);
                backgroundCopyJob.Complete();
                return TransferStatus.Complete;
            }

            sLog.Debug("Job " + mBitsJobId + " is still in progress");

            // A suspended job is resumed here so that polling eventually finishes it rather than
            // stalling.
            if (backgroundCopyJob.State == BG_JOB_STATE.BG_JOB_STATE_SUSPENDED)
            {
                sLog.Debug("Resuming job " + mBitsJobId);
                backgroundCopyJob.Resume();
            }

            return TransferStatus.InProgress;
        }

        private BackgroundCopyJobWrapper GetExistingJob()
        {
            if (mMockMissingJob)
            {
                return null;
            }

            return BackgroundCopyManagerWrapper.GetExistingJob(mBitsJobId);
        }

        public static TransferStatus GetJobStatus(string esdJobId)
        {
            var dataAccessor = new BitsJobDataAccessor();
            return dataAccessor.GetTransferStatus(esdJobId);
        }

        public static Exception GetJobError(string esdJobId)
        {
            var dataAccessor = new BitsJobDataAccessor();
            return dataAccessor.GetJobError(esdJobId);
        }

        public static void RemoveJob(string esdJobId)
        {
            var dataAccessor = new BitsJobDataAccessor();
            dataAccessor.RemoveBitsJob(esdJobId);
        }

        /// <summary>
        /// Totals are reset first, so they stay 0 if neither this process nor the elevated service
        /// can report progress.
        /// </summary>
        private void RefreshJobProgress()
        {
            sLog.Trace("Getting job " + mBitsJobId + " progress");
            mTotalTransferred = 0;
            mTotalBytes = 0;

            var retrievedBitsJob = GetExistingJob();
            if (retrievedBitsJob != null)
            {
                retrievedBitsJob.GetProgress(out mTotalTransferred, out mTotalBytes);
                return;
            }

            // Jobs owned by another user are queried through the elevated service; its values are
            // written straight into the totals.
            if (!new ElevatedBitsFileTransferorProxy().GetJobProgress(EsdJobId, out mTotalTransferred, out mTotalBytes))
            {
                sLog.Warning("Failed to get job progress.");
            }
        }

        private static readonly ClientLogger sLog = ClientLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
