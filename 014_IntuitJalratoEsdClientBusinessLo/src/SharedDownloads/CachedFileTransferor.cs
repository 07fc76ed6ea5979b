using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    /// <summary>
    /// Hands a job's files to the local cached-file service through a proxy and tracks progress by
    /// summing the sizes of destination and temp files on disk.
    /// </summary>
    public class CachedFileTransferor : FileTransferor
    {
        private static ClientLogger sLog = Common.Logging.ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private string mApplicationId;
        private string mApplicationPersistenceDirectory;
        private CachedFileClientServiceProxy mCachedFileClientServiceProxy = new CachedFileClientServiceProxy();

        public CachedFileTransferor(string applicationId, string applicationPersistenceDirectory)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
            ParamValidator.CheckIsNotNullOrEmptyString(applicationPersistenceDirectory, "applicationPersistenceDirectory");

            this.mApplicationId = applicationId;
            this.mApplicationPersistenceDirectory = applicationPersistenceDirectory;
        }

        /// <summary>
        /// Use this overload to attach to an existing job; it reads progress at once so TotalBytes
        /// and TotalTransferred are set before any progress event.
        /// </summary>
        public CachedFileTransferor(string applicationId, string applicationPersistenceDirectory, string esdJobId)
            : base(esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
            ParamValidator.CheckIsNotNullOrEmptyString(applicationPersistenceDirectory, "applicationPersistenceDirectory");
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "jobId");

            this.mApplicationId = applicationId;
            this.mApplicationPersistenceDirectory = applicationPersistenceDirectory;

            this.RefreshJobProgress();
        }

        #region Transfer API

        /// <summary>
        /// Any failure from the proxy is logged and reported as false, so callers treat an
        /// unreachable service the same as "cannot transfer".
        /// </summary>
        public override bool CanTransfer(FileResource resource)
        {
            ParamValidator.CheckIsNotNull(resource, "resource");

            try
            {
                return mCachedFileClientServiceProxy.CanTransfer(mApplicationId, mApplicationPersistenceDirectory, resource);
            }
            catch (Exception x)
            {
                sLog.Error("Failed to check if we can transfer", x);
                return false;
            }
        }

        public static bool AssociatedJobExists(string esdJobId)
        {
            CachedFileTransferJobDataAccessor jobDAO = new CachedFileTransferJobDataAccessor();
            return jobDAO.AssociatedJobExists(esdJobId);
        }

        #endregion Transfer API

        #region Internal API

        /// <summary>
        /// Progress is refreshed and announced before the job is added, so the dialog shows the
        /// total size even while the service has not started.
        /// </summary>
        protected override void TransferNewJobInForeground(out bool userCanceled)
        {
            // this will recompute the total download size
            this.RefreshJobProgress();

            // send out a progress event so that the download dialog shows initial progress
            this.OnForegroundProgressChanged();

            // Ask the server to add the job
            this.mCachedFileClientServiceProxy.AddJob(EsdJobId, this.mApplicationId, this.mApplicationPersistenceDirectory, FileTransferor.ForegroundTimeoutInSeconds, DownloadMode.Foreground);

            // Blocks until the job completes, fails, is suspended or the user cancels.
            this.Wait(out userCanceled);
        }

        /// <summary>
        /// The job is promoted to foreground before progress is read, so the first event reflects
        /// the promoted job.
        /// </summary>
        public override void TransferExistingJobInForeground(out bool userCanceled)
        {
            userCanceled = false;
            this.mCachedFileClientServiceProxy.PromoteExistingJob(EsdJobId, FileTransferor.ForegroundTimeoutInSeconds);
            this.RefreshJobProgress();
            // send out a progress event so that the download dialog shows initial progress
            this.OnForegroundProgressChanged();

            this.Wait(out userCanceled);
        }

        // this method waits until the job completes or the user cancels.
        private void Wait(out bool userCanceled)
        {
            // Status is polled every 2 seconds; the wait on the cancel handle doubles as the
            // sleep, so a cancel is seen within that interval.
            int sleepSeconds = 2;
            int sleepMilliseconds = sleepSeconds * 1000;
            userCanceled = false;

            while (true)
            {
                // On cancel the job is set back to Poll mode rather than removed; the service
                // keeps the records.
                if (this.mCancelDownload.WaitOne(sleepMilliseconds, true))
                {
                    // The user canceled, there is nothing to wait for.
                    HandleUserCancel(DownloadMode.Poll);
                    userCanceled = true;
                    return;
                }

                TransferStatus status = GetJobStatus(EsdJobId);

                if (status == TransferStatus.Completed)
                {
                    sLog.Debug(EsdJobId + " is finished");
                    SendCompletedProgressEvent();
                    return;
                }

                if (status == TransferStatus.Error)
                {
                    // on the client, we just log the error and bail out. the server worries about clean up.
                    sLog.Debug(EsdJobId + " is in error");

                    // The stored job error is rethrown as is; if it is null, throw raises a
                    // NullReferenceException instead.
                    Exception ex = GetJobError(EsdJobId);

                    throw ex;
                }

                // A suspended job is reported as a failure to the foreground caller; it is not
                // resumed here.
                if (TransferStatus.Suspended == status)
                {
                    sLog.Error(EsdJobId + " is suspended.");
                    throw new JobFailedException("Failed to process download");
                }

                // try again in a bit
                this.RefreshJobProgress();

                // send out a progress event so that the download dialog shows progress
                this.OnForegroundProgressChanged();
            }
        }

        /// <summary>
        /// Forces transferred to equal total before the last event, so the final event always reads
        /// 100%.
        /// </summary>
        private void SendCompletedProgressEvent()
        {
            // need to make sure we send 100% completion event here. For some reason (probably rounding error)
            // we never actually reach 100% on the client.  We could fix that, but this is the most expedient way here
            this.TotalTransferred = this.TotalBytes;
            this.OnForegroundProgressChanged();
        }

        /// <summary>
        /// Status is set to Suspended only in Suspend mode; the download mode is updated in both
        /// cases.
        /// </summary>
        private void HandleUserCancel(DownloadMode mode)
        {
            CachedFileTransferJobDataAccessor jobAccessor = new CachedFileTransferJobDataAccessor();
            // Under some circumstances (like the portal closing) we want to suspend and not cancel the download.
            if (this.ForegroundCancelMode == CancelMode.Suspend)
            {
                sLog.Debug("Suspending job");
                jobAccessor.UpdateTransferStatus(EsdJobId, TransferStatus.Suspended);
            }

            sLog.Debug("Demoting job status");
            jobAccessor.UpdateDownloadMode(EsdJobId, mode);
        }

        protected override void TransferNewJobInBackground(DownloadMode mode)
        {
            this.mCachedFileClientServiceProxy.AddJob(EsdJobId, this.mApplicationId, this.mApplicationPersistenceDirectory, FileTransferor.BackgroundTimeoutInSeconds, mode);
        }

        /// <summary>
        /// Returns at once when no job record exists, so a second call does nothing. The job record
        /// is removed before the files, and the resource records last.
        /// </summary>
        public override void CancelBackgroundTransfer()
        {
            // remove all the records for this job
            CachedFileTransferJobDataAccessor jobDAO = new CachedFileTransferJobDataAccessor();
            if (!jobDAO.AssociatedJobExists(this.EsdJobId))
            {
                return;
            }
            jobDAO.RemoveJob(this.EsdJobId);

            // get all the resources associated with the job
            EsdJobResourceDataAccessor resourceAccessor = new EsdJobResourceDataAccessor();
            List<long> fileResourceIds = resourceAccessor.GetFiles(this.EsdJobId);

            // go to local store and physically remove all the ones that exist
            foreach (long fileResourceId in fileResourceIds)
            {
                // Starts empty so the log line has a value even when GetTempPath throws.
                string path = "";
                try
                {
                    path = resourceAccessor.GetTempPath(fileResourceId);
                    if (path != null && File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                catch (Exception x)
                {
                    // A failed delete does not stop the loop; the remaining files are still
                    // removed and the records cleared.
                    sLog.Error("Error deleting " + path, x);
                    // but keep going
                }
            }

            // remove the records from the DB
            resourceAccessor.RemoveAllResourcesForJob(this.EsdJobId);
        }

        public override TransferStatus FinalizeBackgroundTransfer()
        {
            return GetJobStatus(EsdJobId);
        }

        public static void RemoveJob(string esdJobId)
        {
            CachedFileTransferJobDataAccessor jobDAO = new CachedFileTransferJobDataAccessor();
            jobDAO.RemoveJob(esdJobId);
        }

        public static TransferStatus GetJobStatus(string esdJobId)
        {
            CachedFileTransferJobDataAccessor jobDAO = new CachedFileTransferJobDataAccessor();
            return jobDAO.GetTransferStatus(esdJobId);
        }

        public static Exception GetJobError(string esdJobId)
        {
            CachedFileTransferJobDataAccessor jobDAO = new CachedFileTransferJobDataAccessor();
            return jobDAO.GetJobError(esdJobId);
        }

        /// <summary>
        /// Recomputed from scratch each time: a finished destination file counts in full, otherwise
        /// the temp file's current length. Example: two 100-byte files, one done and one with a
        /// 40-byte temp file, give 200 total and 140 transferred.
        /// </summary>
        private void RefreshJobProgress()
        {
            this.TotalBytes = 0;
            this.TotalTransferred = 0;
            EsdJobResourceDataAccessor resourceAccessor = new EsdJobResourceDataAccessor();
            List<long> fileResourceIds = resourceAccessor.GetFiles(this.EsdJobId);
            foreach (long fileResourceId in fileResourceIds)
            {
                FileResource fileResource = resourceAccessor.GetFileResource(fileResourceId);
                // update the total bytes
                this.TotalBytes += fileResource.FileReference.FileSize;

                // Does the destination file exist?
                FileInfo destinationFileInfo = new FileInfo(fileResource.DestinationFilePath);
                if (destinationFileInfo.Exists)
                {
                    this.TotalTransferred += destinationFileInfo.Length;
                }
                else // does the temp file exist?
                {
                    string tempPath = resourceAccessor.GetTempPath(fileResourceId);
                    if (tempPath != null)
                    {
                        FileInfo tempFileInfo = new FileInfo(tempPath);
                        if (tempFileInfo.Exists)
                        {
                            this.TotalTransferred += tempFileInfo.Length;
                        }
                    }
                }
            }
        }
        #endregion Internal API

    }
}
