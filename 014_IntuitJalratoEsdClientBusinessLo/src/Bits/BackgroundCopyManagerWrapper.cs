/*
 * Opens the BITS manager just long enough to create a download job or reopen one by id, then
 * returns a BackgroundCopyJobWrapper for it. Each static call builds its own manager COM object,
 * runs one operation and releases the manager through using. The returned job wrapper holds its
 * own COM reference and outlives the manager, so the caller owns it and must dispose it.
 */
namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Bits
{
    using System;
    using System.Runtime.InteropServices;

    using Intuit.Jalrato.Esd.Client.Common.Logging;

    using Microsoft.ApplicationBlocks.Updater.Downloaders;

    /// <summary>
    /// Class that acts as a proxy between the ESD business layer and the BITS background manager.
    /// </summary>
    internal class BackgroundCopyManagerWrapper : IDisposable
    {
        private IBackgroundCopyManager mBackgroundCopyManager;

        /// <summary>
        /// Private, so instances exist only inside the static methods below, each of which
        /// instantiates the BITS manager coclass afresh.
        /// </summary>
        private BackgroundCopyManagerWrapper()
        {
            mBackgroundCopyManager = (IBackgroundCopyManager)new BackgroundCopyManager();
        }

        private BackgroundCopyJobWrapper InternalCreateJob(string displayName)
        {
            Guid val;
            IBackgroundCopyJob ppJob;
            // The out GUID is not used here; the wrapper reads the id back from the job through
            // its Id property.
            mBackgroundCopyManager.CreateJob(displayName, BG_JOB_TYPE.BG_JOB_TYPE_DOWNLOAD, out val, out ppJob);

            return new BackgroundCopyJobWrapper(ppJob);
        }

        public static BackgroundCopyJobWrapper CreateJob(string displayName)
        {
            var backgroundManagerWrapper = new BackgroundCopyManagerWrapper();

            using (backgroundManagerWrapper)
            {
                return backgroundManagerWrapper.InternalCreateJob(displayName);
            }
        }

        private BackgroundCopyJobWrapper InternalGetExistingJob(string jobId)
        {
            // Parsing happens outside the try, so a malformed id throws to the caller instead of
            // producing null.
            Guid guid = Guid.Parse(jobId);
            try
            {
                IBackgroundCopyJob ppJob;
                mBackgroundCopyManager.GetJob(ref guid, out ppJob);
                return new BackgroundCopyJobWrapper(ppJob);
            }
            catch (UnauthorizedAccessException)
            {
                // A job owned by another user cannot be opened here. Null makes callers in
                // BitsFileTransferor fall back to the elevated proxy.
                sLog.Info("Unable to retrieve BITS job created in different user context.");
                return null;
            }
            catch (COMException e)
            {
                // Any other COM failure is logged as a warning and also reported as null.
                sLog.Warning(e);
                sLog.Info("Unable to retrieve BITS job.");
                return null;
            }
        }

        public static BackgroundCopyJobWrapper GetExistingJob(string jobId)
        {
            var backgroundManagerWrapper = new BackgroundCopyManagerWrapper();

            using (backgroundManagerWrapper)
            {
                return backgroundManagerWrapper.InternalGetExistingJob(jobId);
            }
        }

        #region IDispose Members

        /// <summary>
        /// Prevents a second release of the manager COM object.
        /// </summary>
        private bool mDisposed;

        protected virtual void Dispose(bool disposing)
        {
            if (!mDisposed)
            {
                if (disposing)
                {
                    if (mBackgroundCopyManager != null)
                    {
                        Marshal.ReleaseComObject(mBackgroundCopyManager);
                    }
                }

                mDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        private static readonly ClientLogger sLog = ClientLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
