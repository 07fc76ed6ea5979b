/*
 * Lets callers run BITS download jobs inside the update service, which publishes a
 * MarshalByRefObject for IPC remoting, with a client-side proxy. The server class keeps no state
 * between calls. Each operation builds a BitsFileTransferor: a new one to start a job, otherwise
 * one looked up by ESD job id. The proxy connects again on every call and checks Available. When
 * the service can't be reached, it returns false or TransferStatus.Unknown instead of throwing.
 */
namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Bits
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.Remoting;
    using Intuit.Jalrato.Esd.Client.Common.Logging;
    using Intuit.Jalrato.Esd.Client.Common.Utilities;
    using Intuit.Jalrato.Esd.Client.DataAccess.Portable;

    /// <summary>
    /// BITS transfers run by the update service for callers that cannot run them themselves (elevated, under UAC);
    /// the service publishes it for IPC remoting.
    /// </summary>
    public class ElevatedBitsFileTransferor : MarshalByRefObject
    {
        /// <summary>
        /// Always true locally; over remoting the call itself fails when no service listens, and
        /// GetRemoteObject relies on that.
        /// </summary>
        public bool Available
        {
            get { return true; }
        }

        /// <summary>
        /// Creates a new job, adds every file, then starts it under esdJobId; the other methods
        /// here find the job again by that id.
        /// </summary>
        public void StartForegroundJobInBackground(string esdJobId, List<FileResource> files)
        {
            var transferor = BitsFileTransferor.CreateForNewJob();
            foreach (var file in files)
            {
                transferor.Add(file);
            }

            transferor.StartForegroundJobInBackground(esdJobId);
        }

        public void GetJobProgress(string esdJobId, out long totalBytesTransferred, out long totalBytes)
        {
            var transferor = BitsFileTransferor.CreateForExistingJob(esdJobId);
            totalBytesTransferred = transferor.TotalTransferred;
            totalBytes = transferor.TotalBytes;
        }

        public TransferStatus FinalizeBackgroundTransfer(string esdJobId)
        {
            return BitsFileTransferor.CreateForExistingJob(esdJobId).FinalizeBackgroundTransfer();
        }

        public bool PromoteJob(string esdJobId)
        {
            return BitsFileTransferor.CreateForExistingJob(esdJobId).PromoteJob();
        }

        public bool DemoteJob(string esdJobId, CancelMode foregroundCancelMode)
        {
            var transferor = BitsFileTransferor.CreateForExistingJob(esdJobId);
            // Set before DemoteJob so that call sees the caller's cancel mode.
            transferor.ForegroundCancelMode = foregroundCancelMode;
            return transferor.DemoteJob();
        }

        public void CancelBackgroundTransfer(string esdJobId)
        {
            BitsFileTransferor.CreateForExistingJob(esdJobId).CancelBackgroundTransfer();
        }
    }

    /// <summary>
    /// Reaches the update service's ElevatedBitsFileTransferor over IPC; each call answers false (or NoTransfer) when
    /// the service is not there.
    /// </summary>
    public class ElevatedBitsFileTransferorProxy
    {
        private static readonly ClientLogger sLog = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private static string Url
        {
            get { return "ipc://" + NetworkUtilities.IpcPipeName + "/" + typeof(ElevatedBitsFileTransferor).Name; }
        }

        private static ElevatedBitsFileTransferor GetRemoteObject()
        {
            try
            {
                // Connect only builds a proxy; reading Available is the first real round trip, and
                // it throws into the catch when the service is absent.
                var remoteObject = (ElevatedBitsFileTransferor)RemotingServices.Connect(typeof(ElevatedBitsFileTransferor), Url);
                return remoteObject.Available ? remoteObject : null;
            }
            catch (Exception e)
            {
                sLog.Error("ElevatedBitsFileTransferor is not available", e);
                return null;
            }
        }

        public bool StartForegroundJobInBackground(string esdJobId, List<FileResource> files)
        {
            // False means only that the service couldn't be reached; an exception from the remote
            // call itself still reaches the caller.
            var remoteObject = GetRemoteObject();
            if (remoteObject == null)
            {
                return false;
            }

            remoteObject.StartForegroundJobInBackground(esdJobId, files);
            return true;
        }

        public bool GetJobProgress(string esdJobId, out long totalBytesTransferred, out long totalBytes)
        {
            // The out values are zeroed first, since they must be assigned before the early
            // return.
            totalBytesTransferred = 0;
            totalBytes = 0;
            var remoteObject = GetRemoteObject();
            if (remoteObject == null)
            {
                return false;
            }

            remoteObject.GetJobProgress(esdJobId, out totalBytesTransferred, out totalBytes);
            return true;
        }

        public TransferStatus FinalizeBackgroundTransfer(string esdJobId)
        {
            var remoteObject = GetRemoteObject();
            // Without a service the result is Unknown, not an exception.
            return remoteObject == null ? TransferStatus.Unknown : remoteObject.FinalizeBackgroundTransfer(esdJobId);
        }

        public bool PromoteJob(string esdJobId)
        {
            var remoteObject = GetRemoteObject();
            // The remote call runs only when connected, so false comes either from a missing
            // service or from the remote answer, and callers can't tell which.
            return remoteObject != null && remoteObject.PromoteJob(esdJobId);
        }

        public bool DemoteJob(string esdJobId, CancelMode foregroundCancelMode)
        {
            var remoteObject = GetRemoteObject();
            // Same pattern as PromoteJob: false covers both a missing service and a refused
            // demotion.
            return remoteObject != null && remoteObject.DemoteJob(esdJobId, foregroundCancelMode);
        }

        public bool CancelBackgroundTransfer(string esdJobId)
        {
            var remoteObject = GetRemoteObject();
            if (remoteObject == null)
            {
                return false;
            }

            remoteObject.CancelBackgroundTransfer(esdJobId);
            return true;
        }
    }
}
