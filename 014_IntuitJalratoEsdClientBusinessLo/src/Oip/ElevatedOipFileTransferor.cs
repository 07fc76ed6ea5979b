/*
 * Exposes background transfer jobs to another process through remoting, as a MarshalByRefObject.
 * Each public call looks up an OipFileTransferor through GetFileTransferor, forwards the request
 * to it and logs the outcome. StartForegroundJobInBackground passes a null job id, so it gets a
 * transferor for a new job. Every other call passes a job id and gets the transferor for a job the
 * download server helper already holds.
 */
using System.Reflection;
using Intuit.Jalrato.Esd.Core.Specific.Logging;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using System.Collections.Generic;
using System;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Oip
{
    /// <summary>
    /// Performs the files transfer via the new ES Data transfer service
    /// </summary>
    public class ElevatedOipFileTransferor : MarshalByRefObject
    {
        /// <summary>
        /// Copied onto every transferor that GetFileTransferor returns, so a change takes effect on
        /// the next call.
        /// </summary>
        internal bool mSimulateNewSharedOipBroker;        
        static readonly ClientLogger sLog = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);
        static string OIP_PLACEHOLDER_SERVER = "http://oip-placeholder.example";

        public bool Available
        {
            get
            {
                // The proxy reads this right after connecting to check the remote object answers,
                // so it only needs to return without throwing.
                return true;
            }
        }

        public void StartForegroundJobInBackground(string persistentStoreDirectory, string esdJobId, List<FileResource> files)
        {
            sLog.Method(MethodBase.GetCurrentMethod(), persistentStoreDirectory, esdJobId, files);
            // The null job id selects a new-job transferor, and every file is added to it before
            // the job starts.
            OipFileTransferor transferor = GetFileTransferor(persistentStoreDirectory, null);

            foreach (FileResource file in files)
            {
                transferor.Add(file);
            }

            transferor.StartForegroundJobInBackground(esdJobId);
        }

        /// <summary>
        /// Both totals are read from the transferor's counters as they stand now, for example 500
        /// of 2000 bytes.
        /// </summary>
        public void GetJobProgress(string persistenceStore, string esdJobId, out long totalBytesTransferred, out long totalBytes)
        {
            sLog.Method(MethodBase.GetCurrentMethod(), persistenceStore, esdJobId);
            OipFileTransferor transferor = GetFileTransferor(persistenceStore, esdJobId);

            totalBytesTransferred = transferor.TotalTransferred;
            totalBytes = transferor.TotalBytes;

            sLog.Debug("GetJobProgress returned " + totalBytesTransferred + " / " + totalBytes);
        }

        public TransferStatus FinalizeBackgroundTransfer(string persistenceStore, string esdJobId)
        {
            sLog.Method(MethodBase.GetCurrentMethod(), persistenceStore, esdJobId);
            OipFileTransferor transferor = GetFileTransferor(persistenceStore, esdJobId);

            TransferStatus status = transferor.FinalizeBackgroundTransfer();

            sLog.Debug("internetFileTransferor returned status of " + status);

            return status;
        }

        public bool PromoteJob(string persistenceStore, string esdJobId)
        {
            sLog.Method(MethodBase.GetCurrentMethod(), persistenceStore, esdJobId);
            OipFileTransferor transferor = GetFileTransferor(persistenceStore, esdJobId);

            bool success = transferor.PromoteJob();

            sLog.Debug("PromoteJob returned " + success);
            
            return success;
        }

        public bool DemoteJob(string persistenceStore, string esdJobId, CancelMode foregroundCancelMode)
        {
            sLog.Method(MethodBase.GetCurrentMethod(), persistenceStore, esdJobId, foregroundCancelMode);
            OipFileTransferor transferor = GetFileTransferor(persistenceStore, esdJobId);
            // The cancel mode is set before DemoteJob, so the demotion runs with the caller's mode
            // and not a value left over from an earlier call.
            transferor.ForegroundCancelMode = foregroundCancelMode;

            bool success = transferor.DemoteJob();

            sLog.Debug("DemoteJob returned " + success);

            return success;
        }

        public void CancelBackgroundTransfer(string persistenceStore, string esdJobId)
        {
            sLog.Method(MethodBase.GetCurrentMethod(), persistenceStore, esdJobId);
            OipFileTransferor transferor = GetFileTransferor(persistenceStore, esdJobId);

            transferor.CancelBackgroundTransfer();
        }

        OipFileTransferor GetFileTransferor(string persistenceStore, string esdJobId)
        {
            // notes:
            // - the server param is not used, so passes in some non-empty value that's not already used at the time of code (feb 2012)
            // - the new one uses an in memory lookup (to persist across calls) based on host and directory - FYI
            // - for new SharedOip, the host and directories need not change for many calls, so need to distinguish calls by type, esdJobId, or whatnot

            var downloadServerHelper = ServerHelperManager.Instance.GetDownloadServerHelper(OIP_PLACEHOLDER_SERVER, persistenceStore);

            OipFileTransferor transferor;

            if (esdJobId != null) // used for events AND background transfer
            {
                // The helper's result is cast, so a transferor of any other type throws
                // InvalidCastException here.
                transferor = (OipFileTransferor)downloadServerHelper.GetFileTransferorForExistingJob(esdJobId);
            }
            else
            {
                transferor = (OipFileTransferor)downloadServerHelper.GetFileTransferorForNewJob();
            }

            // The flag is set again on each lookup because a transferor for an existing job may
            // already have been handed out with an earlier value.
            transferor.mSimulateNewSharedOipBroker = mSimulateNewSharedOipBroker;                
            
            return transferor;
        }
    }
}
