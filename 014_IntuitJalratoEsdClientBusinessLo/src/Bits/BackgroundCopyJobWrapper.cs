/*
 * Adapts one BITS download job, held as a COM interface, to the ESD job abstraction by forwarding
 * each property and method to the job and translating its out-parameters and enums into ESD types.
 * The constructor registers the wrapper as the job's callback for transferred and error
 * notifications. BITS delivers these through JobTransferred and JobError, which raise the
 * base-class events with a fresh wrapper and, for errors, a DownloadException built by
 * ExtractError. The wrapper owns one COM reference to the job and releases it on Dispose. The
 * error and file objects it fetches while building an exception are released as soon as they have
 * been read.
 */
namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Bits
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;

    using Intuit.Jalrato.Esd.Client.Common;
    using Intuit.Jalrato.Esd.Client.Common.Logging;
    using Intuit.Jalrato.Esd.Client.DataAccess.Portable;

    using Microsoft.ApplicationBlocks.Updater.Downloaders;

    /// <summary>
    /// Class that acts as an adapter between the COM Type interface and the ESD business entities.
    /// </summary>
    internal class BackgroundCopyJobWrapper : BackgroundCopyJobWrapperBase, IBackgroundCopyCallback, IDisposable
    {
        /// <summary>
        /// BITS notification bit masks, combined in the constructor as 0x0001 | 0x0002 = 0x0003 so
        /// that only completion and failure callbacks are requested.
        /// </summary>
        private const uint BG_NOTIFY_JOB_TRANSFERRED = 0x0001;
        private const uint BG_NOTIFY_JOB_ERROR = 0x0002;

        /// <summary>
        /// COM interface of the wrapped job; every member reads or changes the job through it, and
        /// Dispose releases it.
        /// </summary>
        private IBackgroundCopyJob mBackgroundCopyJob;

        public BackgroundCopyJobWrapper(IBackgroundCopyJob backgroundCopyJob)
        {
            mBackgroundCopyJob = backgroundCopyJob;

            // The flags tell BITS which callbacks to make, and registering this object as the
            // notify interface routes them to JobTransferred and JobError below.
            mBackgroundCopyJob.SetNotifyFlags(BG_NOTIFY_JOB_TRANSFERRED | BG_NOTIFY_JOB_ERROR);
            mBackgroundCopyJob.SetNotifyInterface(this);
        }

        public override string Id
        {
            get
            {
                Guid val;
                mBackgroundCopyJob.GetId(out val);

                // Default Guid formatting gives 32 hex digits with hyphens, which Guid.Parse in
                // BackgroundCopyManagerWrapper.GetExistingJob accepts when a stored id is
                // reopened.
                return val.ToString();
            }
        }

        public override void AddFile(string remoteUrl, string localFilePath)
        {
            // The destination folder is created before the file is added to the job, and
            // Directory.CreateDirectory builds every missing level of the path.
            CreateParentDestinationDirectoryIfNeeded(localFilePath);
            mBackgroundCopyJob.AddFile(remoteUrl, localFilePath);
        }

        private void CreateParentDestinationDirectoryIfNeeded(string localFilePath)
        {
            FileInfo destinationFileInfo = new FileInfo(localFilePath);
            string destinationDirectory = destinationFileInfo.DirectoryName;
            if (!Directory.Exists(destinationDirectory))
            {
                Directory.CreateDirectory(destinationDirectory);
            }
        }

        public override string DisplayName
        {
            get
            {
                string val;
                mBackgroundCopyJob.GetDisplayName(out val);
                return val;
            }
        }

        public override int NoProgressTimeoutInSeconds
        {
            get
            {
                uint val;
                mBackgroundCopyJob.GetNoProgressTimeout(out val);
                return (int)val;
            }
            set
            {
                mBackgroundCopyJob.SetNoProgressTimeout((uint)value);
            }
        }

        public override DownloadMode Priority
        {
            get
            {
                BG_JOB_PRIORITY val;
                mBackgroundCopyJob.GetPriority(out val);

                // The conversion goes by underlying number, not by name, so DownloadMode and
                // BG_JOB_PRIORITY have to agree number for number in both directions.
                return (DownloadMode) Enum.ToObject(typeof (DownloadMode), val);
            }
            set
            {
                var backgroundCopyJobPriority = (BG_JOB_PRIORITY)Enum.ToObject(typeof(BG_JOB_PRIORITY), value);
                mBackgroundCopyJob.SetPriority(backgroundCopyJobPriority);
            }
        }

        public override void Resume()
        {
            mBackgroundCopyJob.Resume();
        }

        public override void Suspend()
        {
            mBackgroundCopyJob.Suspend();
        }

        public override void Cancel()
        {
            mBackgroundCopyJob.Cancel();
        }

        public override void Complete()
        {
            mBackgroundCopyJob.Complete();
        }

        internal override BG_JOB_STATE State
        {
            get
            {
                BG_JOB_STATE retVal;
                mBackgroundCopyJob.GetState(out retVal);

                return retVal;
            }
        }

        public override void GetProgress(out long bytesTransferred, out long bytesTotal)
        {
            bytesTransferred = 0;
            bytesTotal = 0;
            _BG_JOB_PROGRESS progress;
            // These are job-wide totals across all added files; the unsigned counts are cast to
            // long.
            mBackgroundCopyJob.GetProgress(out progress);
            bytesTotal = (long)progress.BytesTotal;
            bytesTransferred = (long)progress.BytesTransferred;
        }

        public override bool IsCompleted()
        {
            BG_JOB_STATE state;
            mBackgroundCopyJob.GetState(out state);
            // Both terminal outcomes count as completed, so callers such as FinalizeJob call
            // HasError next to tell failure from success.
            return (state == BG_JOB_STATE.BG_JOB_STATE_ERROR || state == BG_JOB_STATE.BG_JOB_STATE_TRANSFERRED);
        }

        public override bool HasError()
        {
            BG_JOB_STATE state;
            mBackgroundCopyJob.GetState(out state);
            return (state == BG_JOB_STATE.BG_JOB_STATE_ERROR);
        }

        public override DownloadException Error
        {
            get
            {
                // Starts as null so the finally block can tell whether GetError produced an object
                // that needs releasing.
                IBackgroundCopyError backgroundCopyError = null;
                try
                {
                    mBackgroundCopyJob.GetError(out backgroundCopyError);
                    return ExtractError(backgroundCopyError);
                }
                finally
                {
                    if (backgroundCopyError != null)
                    {
                        // Runs even if ExtractError throws, so the COM error object is released on
                        // every path.
                        Marshal.ReleaseComObject(backgroundCopyError);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a DownloadException from a BITS error. Each description lookup falls back to its
        /// preset text on failure. Any other failure while reading the code or the file is logged
        /// and yields a DownloadException carrying only a generic message.
        /// </summary>
        private static DownloadException ExtractError(IBackgroundCopyError backgroundCopyError)
        {
            IBackgroundCopyFile backgroundCopyFile = null;
            try
            {
                BG_ERROR_CONTEXT ctx;
                int error;
                backgroundCopyError.GetError(out ctx, out error);

                // Fallback text that is kept if the localized description cannot be fetched.
                string descriptionMessage = "Failed to download file";
                try
                {
                    backgroundCopyError.GetErrorDescription(GetCurrentLanguageId(), out descriptionMessage);
                }
                catch (Exception e)
                {
                    sLog.Error(e);
                }

                string localFile;
                string remoteFile;
                _BG_FILE_PROGRESS fileProgress;

                // The file object is released in the outer finally whether or not the reads after
                // it succeed.
                backgroundCopyError.GetFile(out backgroundCopyFile);
                backgroundCopyFile.GetLocalName(out localFile);
                backgroundCopyFile.GetRemoteName(out remoteFile);
                backgroundCopyFile.GetProgress(out fileProgress);
                
                string contextDescription = "";

                
                try
                {
                    backgroundCopyError.GetErrorContextDescription(GetCurrentLanguageId(), out contextDescription);
                }
                catch (Exception e)
                {
                    sLog.Error(e);
                }

                sLog.Error(
                    $"BITS download error '{error}'. "
                    + $"Description: '{descriptionMessage}'. "
                    + $"Remote file: '{remoteFile}'. "
                    + $"Progress: '{fileProgress.BytesTransferred}/{fileProgress.BytesTotal}' bytes. "
                    + $"Context: '{contextDescription}'");

                // The message carries the remote name, error code and description, and the
                // exception also records the local path and that file's bytes transferred so far.
                var errorMessage = $"Failed to download {remoteFile} - Error {error}. Details: {descriptionMessage}";
                return new DownloadException(errorMessage, error, localFile, remoteFile, (long)fileProgress.BytesTransferred);
            }
            catch (Exception e)
            {
                sLog.Error(e);
                return new DownloadException("Failed to download file");
            }
            finally
            {
                if (backgroundCopyFile != null)
                {
                    Marshal.ReleaseComObject(backgroundCopyFile);
                }
            }
        }

        private static uint GetCurrentLanguageId()
        {
            // Rebuilds a language id from the current culture's LCID by splitting it and joining
            // it again. For en-US, LCID 0x0409 gives primary 0x09 and sub 0x01, and MAKELANGID
            // returns (0x01 << 10) | 0x09 = 0x0409.
            int primaryLang = PRIMARYLANGID(CultureInfo.CurrentCulture.LCID);
            int subLang = SUBLANGID(CultureInfo.CurrentCulture.LCID);
            return (uint)MAKELANGID(primaryLang, subLang);
        }

        public static int MAKELANGID(int primary, int sub)
        {
            // Places the sub-language in bits 10-15 and the primary language in bits 0-9, after
            // first truncating each argument to 16 bits.
            return (((ushort)(sub)) << 10) | ((ushort)(primary));
        }

        public static int PRIMARYLANGID(int lcid)
        {
            // Takes the low 10 bits of the LCID's low word; the cast to ushort drops the sort id
            // and any higher bits.
            return ((ushort)(lcid)) & 0x3ff;
        }

        public static int SUBLANGID(int lcid)
        {
            // Takes bits 10-15 of the LCID's low word.
            return ((ushort)(lcid)) >> 10;
        }

        #region Event handling

        /// <summary>
        /// The event carries a new wrapper around the job passed in, and constructing that wrapper
        /// also re-registers the notify flags on the job, with the new wrapper as callback.
        /// </summary>
        public void JobTransferred(IBackgroundCopyJob pJob)
        {
            RaiseJobTransferredEvent(new BackgroundCopyJobWrapper(pJob));
        }

        public void JobError(IBackgroundCopyJob pJob, IBackgroundCopyError pError)
        {
            // The error is converted at once, so handlers receive a DownloadException rather than
            // the COM error object.
            RaiseJobErrorEvent(new BackgroundCopyJobWrapper(pJob), ExtractError(pError));
        }

        /// <summary>
        /// Left empty because the flags set in the constructor do not request modification
        /// callbacks.
        /// </summary>
        public void JobModification(IBackgroundCopyJob pJob, uint dwReserved)
        {
        }

        #endregion

        #region IDispose Members

        /// <summary>
        /// Guards against releasing the COM reference twice when Dispose is called again.
        /// </summary>
        private bool mDisposed;

        protected virtual void Dispose(bool disposing)
        {
            if (!mDisposed)
            {
                if (disposing)
                {
                    if (mBackgroundCopyJob != null)
                    {
                        // Drops only this wrapper's reference; the BITS job stays queued and can
                        // be reopened by its id.
                        Marshal.ReleaseComObject(mBackgroundCopyJob);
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

        /// <summary>
        /// One logger per class, keyed by the declaring type found through reflection during static
        /// initialization.
        /// </summary>
        private static readonly ClientLogger sLog = ClientLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
