using System;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Portable;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Map.Core.Net;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;
using Intuit.Jalrato.Oip.Messaging.Client.Externalapi.Factory;
using Intuit.Jalrato.Oip.Messaging.Client.Externalapi.Transfer;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads;
using System.Reflection;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Oip
{
    /// An OIP flavor of a file transferor.
    /// At its core, this class implements the OIP semantics for a file transfer job.
    internal class OipFileTransferor : FileTransferor
    {
        /// Creates an OipFileTransferor for a new job.
        /// 
        /// An OipFileTransferor, which has yet to run and has no knowledge of a job ID.
        public static OipFileTransferor CreateForNewJob(OipConfiguration config)
        {
            return new OipFileTransferor(config);
        }

        public static OipFileTransferor CreateForExistingJob(OipConfiguration config, string esdJobId)
        {
            return new OipFileTransferor(config, esdJobId);
        }

        internal bool mSimulateNewSharedOipBroker = false;
        internal bool mMockMissingJob = false;

        /// Transfers files synchronously, in the foreground, and blocks until completed or canceled.
        /// Files are to be downloaded to InstallerData. This will create an EsdJob.
        /// Flag to indicate if user canceled the transfer
        protected override void TransferNewJobInForeground(out bool userCanceled)
        {
            // On Vista or later with UAC on and an admin user, the elevated update service is
            // tried first. If that attempt returns false, the job falls back to a local BITS job.
            if (Environment.OSVersion.Version.Major >= 6 // Vista+
                && WindowsUtilities.IsUacEnabled
                && WindowsUtilities.IsCurrentUserRunningAsAnAdmin()
                && TransferNewJobInForegroundUsingIntuitUpdateService(out userCanceled))
            {
                return;
            }
            var newDownloadJob = OipFactory.CreateDownloadJob();

            foreach (var fileResource in mFiles)
            {
                newDownloadJob.AddFile(fileResource.DestinationFilePath, fileResource.RemoteFilePath);
            }

            newDownloadJob.DisplayName = "ESD Foreground Job:" + UniqueId;
            newDownloadJob.Priority = DownloadPriorityEnum.Foreground;
            newDownloadJob.NoProgressTimeout = ForegroundTimeoutInSeconds;

            using (var broker = GetSharedOipBroker())
            {
                IQueuedDownloadJob queuedJob = broker.OipBroker.TransferBroker.AddJob(newDownloadJob);

                var dataAccessor = new OipJobDataAccessor();

                // The OIP id is stored against the ESD id before the job is resumed, so later
                // lookups by ESD id can find it.
                mOipJobId = queuedJob.ID;

                dataAccessor.AddOipJob(EsdJobId, mOipJobId);

                sLog.Debug("Starting foreground job " + mOipJobId + "...");

                broker.OipBroker.TransferBroker.ResumeJob(mOipJobId);

                // Blocks until the job completes, fails or is canceled by the user.
                Wait(broker, out userCanceled);
            }
        }

        private bool TransferNewJobInForegroundUsingIntuitUpdateService(out bool userCanceled)
        {
            userCanceled = false;

            try
            {
                var proxy = new ElevatedOipFileTransferorProxy();
                // The proxy creates the job under another account. Afterwards only the stored
                // ESD-to-OIP mapping tells this process which job it is.
                if (!proxy.StartForegroundJobInBackground(mConfig.PersistencePath, EsdJobId, mFiles))
                {
                    return false;
                }
                var dataAccessor = new OipJobDataAccessor();

                mOipJobId = dataAccessor.GetOipJobId(EsdJobId);

                if (mOipJobId == null)
                {
                    throw new UnknownJobException(EsdJobId);
                }

                using (var broker = GetSharedOipBroker())
                {
                    RefreshJobProgress(broker);
                }
            }
            catch (Exception ex)
            {
                // Any failure here is logged and turns into false, so the caller falls back to a
                // local job.
                sLog.Error("Failed to start the download job using the Intuit Update Service.", ex);

                return false;
            }

            // Runs outside the try block, so errors raised while waiting on the job reach the
            // caller instead of triggering the fallback.
            TransferExistingJobInForeground(out userCanceled);

            return true;
        }

        public override void TransferExistingJobInForeground(out bool userCanceled)
        {
            userCanceled = false;

            sLog.Debug("Promoting job " + mOipJobId + " to foreground...");

            using (var broker = GetSharedOipBroker())
            {
                // The job may already be finalized by a background pass, so failing to promote it
                // ends the call quietly with userCanceled still false.
                if (!PromoteJob(broker))
                {
                    sLog.Warning("Failed to promote job.. it's remotely likely that it just finished up and the background finalizer got to it first.");
                    return;
                }

                mJobAccessor.UpdateTransferStatus(EsdJobId, TransferStatus.InProgress);
                Wait(broker, out userCanceled);
            }
        }

        public bool PromoteJob()
        {
            using (var broker = GetSharedOipBroker())
            {
                return PromoteJob(broker);
            }
        }

        private bool PromoteJob(SharedOipBroker broker)
        {
            // A null result means the job belongs to another user's broker, so the change has to
            // go through the elevated proxy.
            IQueuedDownloadJob queuedJob = GetExistingJob(broker);

            if (queuedJob != null)
            {
                sLog.Debug("Promoting existing job");

                broker.OipBroker.TransferBroker.AdjustJobPriority(mOipJobId, DownloadPriorityEnum.Foreground);
                broker.OipBroker.TransferBroker.AdjustJobNoProgressTimeout(mOipJobId, ForegroundTimeoutInSeconds);
                return true;
            } // else, the job is not running under this user. so promote through the proxy.

            sLog.Debug("Failed to find job. Promoting through proxy.");

            var proxy = new ElevatedOipFileTransferorProxy();
            return proxy.PromoteJob(mConfig.PersistencePath, EsdJobId);
        }

        public bool DemoteJob()
        {
            using (var broker = GetSharedOipBroker())
            {
                return DemoteJob(broker);
            }
        }

        private bool DemoteJob(SharedOipBroker broker)
        {
            IQueuedDownloadJob queuedJob = GetExistingJob(broker);

            if (queuedJob != null)
            {
                // With BITS available, the job drops to low priority and is suspended only when
                // the cancel mode asks for it.
                if (broker.OipBroker.TransferBroker.UsingDownloadService())
                {
                    sLog.Debug("Demoting job " + mOipJobId + " back to low...");

                    broker.OipBroker.TransferBroker.AdjustJobPriority(mOipJobId, DownloadPriorityEnum.Low);

                    if (ForegroundCancelMode == CancelMode.Suspend)
                    {
                        sLog.Debug("Suspending job " + mOipJobId);
                        broker.OipBroker.TransferBroker.SuspendJob(mOipJobId);
                        mJobAccessor.UpdateTransferStatus(EsdJobId, TransferStatus.Suspended);
                    }
                }
                else
                {
                    // BITS isn't running, so just suspend regardless of ForegroundCancelMode
                    // Otherwise the job will be processed over HTTP (with no persistence) and cause undue frustration
                    sLog.Debug("BITS is disabled; suspending job " + mOipJobId);
                    broker.OipBroker.TransferBroker.SuspendJob(mOipJobId);
                    mJobAccessor.UpdateTransferStatus(EsdJobId, TransferStatus.Suspended);
                }

                sLog.Debug("Adjusting timeout of " + mOipJobId);
                // The timeout goes back to the background value on both paths.
                broker.OipBroker.TransferBroker.AdjustJobNoProgressTimeout(mOipJobId, BackgroundTimeoutInSeconds);

                return true;
            } // else, the job is not running under this user. so demote through the proxy

            var proxy = new ElevatedOipFileTransferorProxy();
            return proxy.DemoteJob(mConfig.PersistencePath, EsdJobId, ForegroundCancelMode);
        }

        /// Waits for the OIP to complete the download.
        /// this just monitors the status marked by OIP. ultimately it's up to OIP... on whether it determins the job
        /// as completed. thus, it's possible the job still isn't downloaded unless this returns true.
        /// Shared OIP broker
        /// Flag to indicate if user canceled the transfer
        private void Wait(SharedOipBroker broker, out bool userCanceled)
        {
            sLog.Trace("Waiting on job " + mOipJobId + "...");

            const int msPollInterval = 2000;

            userCanceled = false;

            while (true)
            {
                // The wait doubles as the 2 s poll interval, and a cancel signal is noticed within
                // one interval. DemoteJob opens its own broker rather than reusing the one passed
                // in.
                if (mCancelDownload.WaitOne(msPollInterval, true))
                {
                    // user canceled..

                    userCanceled = true;

                    sLog.Debug("User canceled");

                    if (!DemoteJob())
                    {
                        sLog.Error("Failed to correctly demote or suspend job");
                    }
                    return;
                }

                // FinalizeJob changes stored status and may finalize or cancel the OIP job, so
                // every poll has side effects.
                TransferStatus transferStatus = FinalizeJob(broker);

                // An unknown status is treated as finished, and progress is still reported as
                // 100%.
                if (transferStatus == TransferStatus.Unknown)
                {
                    sLog.Warning("ESD job " + EsdJobId + "(" + mOipJobId + ") has vanished");

                    SendCompletedProgressEvent();
                    return;
                }

                if (transferStatus == TransferStatus.Completed)
                {
                    sLog.Debug(EsdJobId + " is finished");

                    SendCompletedProgressEvent();
                    return;
                }

                if (transferStatus == TransferStatus.Error)
                {
                    sLog.Debug(EsdJobId + " is in error");

                    var jobException = GetJobError(EsdJobId);

                    throw jobException;
                }

                // A suspended job would never make progress, so the foreground wait fails instead
                // of looping forever.
                if (transferStatus == TransferStatus.Suspended)
                {
                    sLog.Error(EsdJobId + " is suspended.");

                    throw new JobFailedException("Failed to process download");
                }

                RefreshJobProgress(broker);
                OnForegroundProgressChanged();
            }
        }

        /// Sends an event indicating progress 100% has been reached.
        private void SendCompletedProgressEvent()
        {
            TotalTransferred = TotalBytes;
            OnForegroundProgressChanged();
        }

        protected override void TransferNewJobInBackground(DownloadMode mode)
        {
            var newDownloadJob = OipFactory.CreateDownloadJob();

            foreach (var fileResource in mFiles)
            {
                newDownloadJob.AddFile(fileResource.DestinationFilePath, fileResource.RemoteFilePath);
            }

            // Background jobs are named after the ESD id, while foreground jobs use UniqueId.
            newDownloadJob.DisplayName = "ESD Background Job:" + EsdJobId;

            // Every mode other than High, Medium and Low maps to Low.
            newDownloadJob.Priority = GetOipDownloadPriority(mode);

            newDownloadJob.NoProgressTimeout = BackgroundTimeoutInSeconds;

            using (var broker = GetSharedOipBroker())
            {
                var queuedJob = broker.OipBroker.TransferBroker.AddJob(newDownloadJob);

                mOipJobId = queuedJob.ID;

                var dataAccessor = new OipJobDataAccessor();
                dataAccessor.AddOipJob(EsdJobId, mOipJobId);

                sLog.Debug("Starting background job " + mOipJobId + "...");

                broker.OipBroker.TransferBroker.ResumeJob(mOipJobId);
            }
        }

        public override void CancelBackgroundTransfer()
        {
            using (var broker = GetSharedOipBroker())
            {
                var queuedJob = GetExistingJob(broker);

                // The job is not visible to this user, so cancellation is handed to the elevated
                // proxy.
                if (queuedJob == null)
                {
                    var proxy = new ElevatedOipFileTransferorProxy();

                    if (!proxy.CancelBackgroundTransfer(mConfig.PersistencePath, EsdJobId))
                    {
                        sLog.Error("Failed to cancel background transfer");
                    }

                    return;
                }

                sLog.Debug("Canceling job " + mOipJobId);

                broker.OipBroker.TransferBroker.CancelJob(mOipJobId);

                var dataAccessor = new OipJobDataAccessor();
                // The ESD-to-OIP mapping is removed only after the local cancel.
                dataAccessor.RemoveOipJob(EsdJobId);
            }
        }

        /// Determines if a job has been completed and prepares it for local execution.
        /// For OIP, this halts the download. If it's not halted... the OIP jobs can go on indefinitely and leave crud around.
        /// The download status.
        public override TransferStatus FinalizeBackgroundTransfer()
        {
            using (var broker = GetSharedOipBroker())
            {
                return FinalizeJob(broker);
            }
        }

        /// Gets an OIP broker.
        /// an OIP broker instance initialized with ESD's associated properties
        private SharedOipBroker GetSharedOipBroker()
        {
            if (mSimulateNewSharedOipBroker)
            {
                // The test flag builds a broker with a fresh random GUID, so it does not share
                // state with the normal broker.
                return new SharedOipBroker(mConfig, 1000, Guid.NewGuid().ToString());
            }
            else
            {
                return new SharedOipBroker(mConfig);
            }
        }

        /// Converts an ESD DownloadMode to an OIP DownloadPriorityEnum.
        /// The ESD mode.
        /// The OIP download priority.
        private DownloadPriorityEnum GetOipDownloadPriority(DownloadMode mode)
        {
            if (mode.Equals(DownloadMode.High))
            {
                return DownloadPriorityEnum.Foreground;
            }
            else if (mode.Equals(DownloadMode.Medium))
            {
                return DownloadPriorityEnum.High;
            }
            else if (mode.Equals(DownloadMode.Low))
            {
                return DownloadPriorityEnum.Normal;
            }
            else
            {
                return DownloadPriorityEnum.Low;
            }
        }

        /// Determines if an OIP job has completed.
        /// Errors will result in an attempt to clean up the job. 
        /// This means OIP determines if the job has complete somhow (maybe it just waits for the given progress delta timeout value? its unsure)
        /// The shared oip broker.
        /// The transfer status.
        private TransferStatus FinalizeJob(SharedOipBroker broker)
        {
            var queuedJob = GetExistingJob(broker);

            if (queuedJob == null)
            {
                sLog.Debug("Local TransferBroker doesn't know about " + mOipJobId);
                var proxy = new ElevatedOipFileTransferorProxy();
                return proxy.FinalizeBackgroundTransfer(mConfig.PersistencePath, EsdJobId);
            }
            else  if (queuedJob.IsCompleted())
            {
                sLog.Debug("Job " + mOipJobId + " has completed");

                if (queuedJob.HasErrors())
                {
                    var jobException = GetJobError(queuedJob);

                    sLog.Debug("Job " + mOipJobId + " has errors.", jobException);

                    // The error is stored before the job is canceled, so a later
                    // GetJobError(esdJobId) can still return it.
                    mJobAccessor.UpdateError(EsdJobId, jobException);
                    mJobAccessor.UpdateTransferStatus(EsdJobId, TransferStatus.Error);
                    broker.OipBroker.TransferBroker.CancelJob(mOipJobId);

                    return TransferStatus.Error;
                }
                else
                {
                    sLog.Debug("Job " + mOipJobId + " had no errors.");

                    mJobAccessor.UpdateTransferStatus(EsdJobId, TransferStatus.Completed);

                    sLog.Debug("Finalizing job " + mOipJobId);

                    // Completed jobs must be finalized, otherwise the broker keeps them running
                    // indefinitely.
                    broker.OipBroker.TransferBroker.FinalizeJob(mOipJobId);

                    return TransferStatus.Completed;
                }
            }

            sLog.Debug("Job " + mOipJobId + " is still going");

            // Restart the OIP queued download if paused
            if (queuedJob.Status == DownloadJobStateEnum.Paused)
            {
                sLog.Debug("Resuming job " + mOipJobId);
                broker.OipBroker.TransferBroker.ResumeJob(mOipJobId);
            }

            return TransferStatus.InProgress;
        }

        /// Gets the OIP job from the TransferBroker.
        /// The shared OIP broker.
        /// The OIP job.
        private IQueuedDownloadJob GetExistingJob(SharedOipBroker broker)
        {
            // Test hook that forces every operation down the proxy path.
            if (mMockMissingJob)
            {
                return null;
            }
            return broker.OipBroker.TransferBroker.GetJobByID(mOipJobId);
        }

        /// Gets the download status of a given ESD job.
        /// The ESD job ID.
        /// The download status of the job.
        public static TransferStatus GetJobStatus(string esdJobId)
        {
            var dataAccessor = new OipJobDataAccessor();
            return dataAccessor.GetTransferStatus(esdJobId);
        }

        /// Gets the error of a given ESD job, if it has failed and has data concerning why it failed.
        /// The ESD job ID.
        /// The download exception.
        public static Exception GetJobError(string esdJobId)
        {
            var dataAccessor = new OipJobDataAccessor();
            return dataAccessor.GetJobError(esdJobId);
        }

        public static void RemoveJob(string esdJobId)
        {
            var dataAccessor = new OipJobDataAccessor();
            dataAccessor.RemoveOipJob(esdJobId);
        }

        private static Exception GetJobError(IQueuedDownloadJob job)
        {
            Exception error = null;

            // HttpResponseErrorException                        # HTTP error code from the server
            // NativeHttpStackOpenRequestUnhandledException      # Typically a network error
            // WebTransferningHandledUnknownException            # Unknown transport exceptions
            // OIPException                                      # General internal OIP error
            // NativeHttpStackUnknownErrorException              # (undocumented) something with http.sys
            // NativeHttpStackProotocolErrorException            # (undocumented) something with http.sys
            // NativeHttpStack5xxInternalServerErrorException    # (undocumented) something else with http.sys
            // NativeHttpStackResourceNotFoundException          # (undocumented) specific file not found on server (404)

            // iterate through and bubble down to the first file indicating itself as an error. if one is found
            // set the result and break.
            foreach (IDownloadFile file in job.Files)
            {
                if (file.Status == DownloadFileStateEnum.Failed)
                {
                    var message = string.Format("Failed to download {0} - Error {1}. Further details: {2}",
                        file.RemoteName, file.ErrorCode, file.ErrorDescription);

                    error = new DownloadException(message, file.ErrorCode, file.LocalName, file.RemoteName, file.BytesTransferred);

                    sLog.Debug(message);

                    break;
                }
            }

            // This isn't supposed to ever happen. Up front the OIP team said they don't throw an exception unless its an error...
            if (error == null)
            {
                sLog.Error("Weird... we have errors but non of the jobs indicate so. OIP Folks say this isn't supposed to ever happen.");

                error = new UnknownDownloadException("Failed to download files for " + job.ID);
            }

            return error;
        }

        /// Updates the file download progress of the job in question.
        /// Updates the mTotalBytes and mTotalBytesTransferred properties of FileTransferor
        /// The shared oip broker.
        private void RefreshJobProgress(SharedOipBroker broker)
        {
            // The totals are reset first so a missing job or a failed proxy call doesn't leave
            // stale numbers behind.
            mTotalBytes = 0L;
            mTotalTransferred = 0L;

            sLog.Trace("Getting job " + mOipJobId + "...");

            // Need to get all files (totals) from the [queued?] job. Even if completed... attempt to get totals for those downloaded.
            var job = GetExistingJob(broker);

            if (job != null)
            {
                var files = job.Files;

                foreach (IDownloadFile file in files)
                {
                    if (file == null)
                    {
                        continue;
                    }

                    var fileBytesTotal = file.BytesTotal;
                    var fileBytesTransferred = file.BytesTransferred;
                    // Files with a negative size or count, which mean unknown, are left out of
                    // both totals so the ratio stays consistent.
                    if (fileBytesTotal >= 0 && fileBytesTransferred >= 0)
                    {
                        mTotalTransferred += fileBytesTransferred;
                        mTotalBytes += fileBytesTotal;
                    }
                }
            }
            else
            {
                var proxy = new ElevatedOipFileTransferorProxy();

                if (!proxy.GetJobProgress(mConfig.PersistencePath, EsdJobId, out mTotalTransferred, out mTotalBytes))
                {
                    sLog.Warning("Failed to get job progress");
                }
            }
        }

        // private vars

        OipConfiguration mConfig;
        string mOipJobId;
        private OipJobDataAccessor mJobAccessor = new OipJobDataAccessor();

        private static ClientLogger sLog = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The new-job constructor does no lookup; mOipJobId stays null until a job is added.
        /// </summary>
        private OipFileTransferor(OipConfiguration config)
        {
            mConfig = config;
        }

        private OipFileTransferor(OipConfiguration config, string esdJobId)
            : base(esdJobId)
        {
            var dataAccessor = new OipJobDataAccessor();

            // Throws UnknownJobException when no OIP job is recorded for this ESD id.
            mOipJobId = dataAccessor.GetOipJobId(EsdJobId);

            if (mOipJobId == null)
            {
                throw new UnknownJobException(esdJobId);
            }

            mConfig = config;

            // Loads the current totals so progress is available right after construction.
            using (var broker = GetSharedOipBroker())
            {
                RefreshJobProgress(broker);
            }
        }

        public static bool AssociatedJobExists(string esdJobId)
        {
            var dataAccessor = new OipJobDataAccessor();
            return dataAccessor.AssociatedJobExists(esdJobId);
        }

        public override bool CanTransfer(FileResource resource)
        {
            // This transferor accepts every resource.
            return true;
        }
    }
}
