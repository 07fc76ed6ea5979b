using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Logging;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using System.Reflection;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Oip
{
    /// <summary>
    /// OIP-specific data access for the client.  Talks to OIP to provide with job information and initiate transfers.
    /// </summary>
    public class ElevatedOipFileTransferorProxy
    {
        static readonly ClientLogger sLog = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Static, so BypassRemoting affects every proxy instance. While non-null, GetRemoteObject
        /// returns it and skips both the service check and remoting.
        /// </summary>
        static ElevatedOipFileTransferor mMock = null;

        public ElevatedOipFileTransferorProxy()
        {
            // It is up to the client to determine if this is really ok...
        }

        public static string Uri
        {
            get
            {
                return (typeof(ElevatedOipFileTransferor)).Name;
            }
        }

        static string Url
        {
            get
            {
                return "ipc://" + NetworkUtilities.IpcPipeName + "/" + Uri;
            }
        }

        public bool Available
        {
            get
            {
                // Connects again on every read, and is true only if the remote object answered.
                return (GetRemoteObject() != null);
            }
        }

        /// <summary>
        /// Never throws. Returns null when running in a service or when connecting or the first
        /// call fails; every caller treats null as unavailable.
        /// </summary>
        static ElevatedOipFileTransferor GetRemoteObject()
        {
            if (mMock != null)
            {
                return mMock;
            }

            // this doesn't work from a service
            if (OsUtilities.IsInWindowsService)
            {
                // Because this is only used to restart a job, this behavior is better than just using the wrong data.
                // Realistically, we just don't expect this to be called in a service today.
                sLog.Debug("We're already in this service!");

                return null;
            }

            try
            {
                // RemotingServices.Connect builds a proxy without contacting the server. The
                // Available read below is the first real call, so an unreachable server fails
                // inside this try and yields null instead of failing later.
                Type classToRemote = typeof(ElevatedOipFileTransferor);

                // get proxy to remote object and its methods
                ElevatedOipFileTransferor remoteObject =
                    (ElevatedOipFileTransferor)RemotingServices.Connect(classToRemote, Url);
                // quickly verify remote object
                bool success = remoteObject.Available;
                sLog.Debug("ElevatedOipFileTransferor is " + success);
                return remoteObject;
            }
            catch (Exception e)
            {
                // This is not really an error. Just indicates that it the remote object is not (yet?) ready to use.
                sLog.Error("ElevatedOipFileTransferor is not available", e);
                return null;
            }
        }

        /// <summary>
        /// Returns false only when the remote object is unavailable. Failures in the remote call
        /// are logged and rethrown, so callers must handle both outcomes.
        /// </summary>
        public bool StartForegroundJobInBackground(string persistentStoreDirectory, string esdJobId, List<FileResource> files)
        {
            ElevatedOipFileTransferor remoteObject = GetRemoteObject();

            if (null == remoteObject)
            {
                return false;
            }

            try
            {
                remoteObject.StartForegroundJobInBackground(persistentStoreDirectory, esdJobId, files);

                return true;
            }
            catch (Exception ex)
            {
                sLog.Error("ElevatedOipFileTransferorProxy failed to call StartForegroundJobInBackground.", ex);

                throw;
            }
        }

        /// <summary>
        /// Reports NoTransfer when unavailable, but rethrows errors from the remote call.
        /// </summary>
        public TransferStatus FinalizeBackgroundTransfer(string persistenceStore, string esdJobId)
        {
            ElevatedOipFileTransferor remoteObject = GetRemoteObject();

            if (null == remoteObject)
            {
                // this shouldn't happen, but try to return a failure over an error
                return TransferStatus.NoTransfer;
            }

            try
            {
                return remoteObject.FinalizeBackgroundTransfer(persistenceStore, esdJobId);
            }
            catch (Exception ex)
            {
                sLog.Error("ElevatedOipFileTransferorProxy failed to call FinalizeBackgroundTransfer", ex);
                throw;
            }
        }

        internal bool PromoteJob(string persistenceStore, string esdJobId)
        {
            ElevatedOipFileTransferor remoteObject = GetRemoteObject();

            if (null == remoteObject)
            {
                return false;
            }

            try
            {
                return remoteObject.PromoteJob(persistenceStore, esdJobId);
            }
            catch (Exception ex)
            {
                sLog.Error("ElevatedOipFileTransferorProxy failed to call PromoteJob", ex);
                throw;
            }
        }

        internal bool GetJobProgress(string persistenceStore, string esdJobId, out long totalBytesTransferred, out long totalBytes)
        { 
            ElevatedOipFileTransferor remoteObject = GetRemoteObject();

            if (null == remoteObject)
            {
                // Out parameters must be assigned on every path. Zeros together with false mean no
                // progress data.
                totalBytes = 0;
                totalBytesTransferred = 0;

                return false;
            }

            try
            {
                remoteObject.GetJobProgress(persistenceStore, esdJobId, out totalBytesTransferred, out totalBytes);
                return true;
            }
            catch (TimeoutException timeout)
            {
                // ignore it - hopefully the mutex will be gone on the next poll
                // NOTE: This can only occur when the new shared oip code is turned on.  (i.e. not in the esd.exe code path)
                sLog.Error("Ignoring likely mutex timeout exception", timeout);
                // Same zeros and false as the unavailable case, so a polling caller just tries
                // again.
                totalBytes = 0;
                totalBytesTransferred = 0;
                return false;                
            }
            catch (Exception ex)
            {
                sLog.Error("ElevatedOipFileTransferorProxy failed to call GetJobProgress", ex);
                throw;
            }
        }

        /// <summary>
        /// True only means the remote call returned; it says nothing about what was cancelled.
        /// </summary>
        internal bool CancelBackgroundTransfer(string persistenceStore, string esdJobId)
        {
            ElevatedOipFileTransferor remoteObject = GetRemoteObject();

            if (null == remoteObject)
            {
                return false;
            }

            try
            {
                remoteObject.CancelBackgroundTransfer(persistenceStore, esdJobId);
                return true;
            }
            catch (Exception ex)
            {
                sLog.Error("ElevatedOipFileTransferorProxy failed to call CancelBackgroundTransfer", ex);
                throw;
            }
        }

        internal bool DemoteJob(string persistenceStore, string esdJobId, CancelMode foregroundCancelMode)
        {            
            ElevatedOipFileTransferor remoteObject = GetRemoteObject();

            if (null == remoteObject)
            {
                return false;
            }

            try
            {
                return remoteObject.DemoteJob(persistenceStore, esdJobId, foregroundCancelMode);
            }
            catch (Exception ex)
            {
                sLog.Error("ElevatedOipFileTransferorProxy failed to call DemoteJob", ex);
                throw;
            }
        }

        /// <summary>
        /// Passing null restores the remoting path for all proxies.
        /// </summary>
        internal static void BypassRemoting(ElevatedOipFileTransferor mock)
        {
            mMock = mock;
        }
    }
}
