/*
 * Runs shared-download jobs on one background thread owned by a process-wide singleton. Start or
 * ProcessJobs spawns DoWork. Under mSyncRoot, DoWork repeatedly takes the highest-ranking active
 * job from the job store, then hands it to ProcessJob outside the lock. ProcessJob copies each
 * missing file into a .tmp file, resuming from its current length, and renames it once complete;
 * the bytes come from the local GlobalFileCache or from a peer through
 * CachedFileClientServiceProxy. Two ManualResetEvents coordinate shutdown: mStop asks the loops to
 * quit, and mStopped is set by the worker as it exits. In any download mode other than Full, each
 * pass moves one file or chunk and then pauses.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using System.Reflection;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    public class CachedFileJobProcessor
    {
        #region Fields and Properties

        private static ClientLogger sLog = ClientLogger.GetInstance(MethodInfo.GetCurrentMethod().DeclaringType);

        private static CachedFileJobProcessor sSingleton = new CachedFileJobProcessor();

        /// <summary>
        /// Set by Stop; the worker loop, ProcessJob and both transfer loops poll it with a zero
        /// timeout between steps.
        /// </summary>
        private ManualResetEvent mStop = new ManualResetEvent(false);
        /// <summary>
        /// Set only by the worker thread when DoWork returns; Stop waits on it, and Running and
        /// ProcessJobs read it to tell whether a thread is still alive.
        /// </summary>
        private ManualResetEvent mStopped = new ManualResetEvent(false);

        /// <summary>
        /// Chunk size in bytes for each read from the cache or from a peer.
        /// </summary>
        private static int mTransferSize = 32768;

        private CachedFileTransferJobDataAccessor mJobAccessor = new CachedFileTransferJobDataAccessor();
		private EsdJobResourceDataAccessor mJobResourceAccessor = new EsdJobResourceDataAccessor();

        private CachedFileClientServiceProxy mClientService = new CachedFileClientServiceProxy();

        /// <summary>
        /// When true, store and job errors are rethrown out of the worker instead of being logged
        /// and swallowed.
        /// </summary>
        private bool mThrowExceptions = false;
        public bool ThrowExceptions
        {
            get { return mThrowExceptions; }
            set { mThrowExceptions = value; }
        }

        /// <summary>
        /// Set after the first thread starts and never reset, so together with mStopped it tells
        /// "never started" apart from "finished".
        /// </summary>
        private bool mStarted = false;

        /// <summary>
        /// Serializes starting, stopping, and the worker's per-iteration stop check and job
        /// selection.
        /// </summary>
        private object mSyncRoot = new object();
        
        #endregion

        #region Methods

        private CachedFileJobProcessor()
        {

        }

        public static CachedFileJobProcessor Instance
        {
            get { return sSingleton; }
        }

        /// <summary>
        /// Always spawns a new worker, even if one is already running; ProcessJobs is the variant
        /// that checks first.
        /// </summary>
        public void Start()
        {
            lock (mSyncRoot)
            {
                Start(true);
            }
        }

        public void ProcessJobs()
        {
            lock (mSyncRoot)
            {
                // Starts a thread only if none was ever started or the last one has signalled
                // mStopped; a running worker finds new jobs itself on its next iteration.
                if (!mStarted || mStopped.WaitOne(0, false))
                {
                    Start(true);
                }
                else
                {
                    sLog.Debug("Background thread already running");
                }
            }
        }

        /// <summary>
        /// Both events are reset before the thread starts, so a leftover mStop or mStopped from an
        /// earlier run does not end or misreport the new one. The persistent store is installed or
        /// upgraded on the calling thread before the worker's first query; a failure is logged and,
        /// unless ThrowExceptions is set, ignored.
        /// </summary>
        internal void Start(bool exitWhenNoWork)
        {
            sLog.Debug("Starting DoWork Worker");

            mStop.Reset();
            mStopped.Reset();

            TryInstallOrUpgradePersistentStore();

            Thread thread = new Thread(DoWork);
            thread.Name = "DoWork Worker";
            thread.Start(exitWhenNoWork);
            mStarted = true;
            sLog.Debug("Started DoWork Worker");
        }

        /// <summary>
        /// True from a start until the worker sets mStopped.
        /// </summary>
        internal bool Running
        {
            get
            {
                lock (mSyncRoot)
                {
                    return (mStarted && !mStopped.WaitOne(0, false));
                }
            }
        }

        /// <summary>
        /// mStop is set under the lock so it cannot interleave with a Start that is resetting it.
        /// The wait happens outside the lock, because the worker loop checks mStop only while
        /// holding mSyncRoot. After 10 seconds the method returns anyway, and the thread may still
        /// be running.
        /// </summary>
        public void Stop()
        {
            lock (mSyncRoot)
            {
                sLog.Info("Stopping CachedFileJobProcessor");
                mStop.Set();                
            }

            //wait up to ten seconds to stop
            if (!WaitHandle.WaitAll(new ManualResetEvent[] { mStopped }, 10000, true))
            {
                sLog.Info("Failed to stop CachedFileJobProcessor in a timely manner");
            }
            else
            {
                sLog.Info("Stopped CachedFileJobProcessor");
            }
        }

        /// <summary>
        /// Loops until told to stop or, when exitWhenNoWork is true, until no active job remains.
        /// With exitWhenNoWork false, an empty queue makes it sleep 500 ms and poll again. Every
        /// exit path sets mStopped. A job that ProcessJob leaves active, such as a paused job or
        /// one hit by a transient error, can be selected again on the next iteration.
        /// </summary>
        private void DoWork(object parameter)
        {
            bool exitWhenNoWork = (bool) parameter;

            sLog.Debug("Entered DoWork thread");
            while (true)
            {
                string esdJobId;
            
                lock (mSyncRoot)
                {
                    if (mStop.WaitOne(0, false))
                    {
                        sLog.Debug("Stopping!");
                        mStopped.Set();
                        return;
                    }
                
                    esdJobId = GetNextJobId();
                
                    // A store error in GetNextJobId also yields null, so with exitWhenNoWork it
                    // ends the worker just as an empty queue does.
                    if (esdJobId == null && exitWhenNoWork)
                    {
                        sLog.Debug("There's no more work to perform");
                        mStopped.Set();
                        return;
                    }
                
                    if (esdJobId == null)
                    {
                        Thread.Sleep(500);
                        continue;
                    }
                }

                sLog.Debug("Processing esd job " + esdJobId);
                ProcessJob(esdJobId);
            }
        }

        /// <summary>
        /// Returns null both when no job is active and, unless ThrowExceptions is set, when the
        /// query fails; a failed query triggers another install-or-upgrade attempt first.
        /// </summary>
        private string GetNextJobId()
        {
            try
            {
                return mJobAccessor.GetHighestRankingActiveEsdJobId();
            }
            catch (Exception ex)
            {
                sLog.Error("Failed to get ESD job", ex);
                TryInstallOrUpgradePersistentStore();

                if (mThrowExceptions)
                {
                    throw;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Installs or upgrades the global persistent store in the global file directory; returns
        /// false on failure, or rethrows when ThrowExceptions is set.
        /// </summary>
        private bool TryInstallOrUpgradePersistentStore()
        {
            try
            {
                var fileDirectory = ClientDirectoryUtilities.GetGlobalFileDirectory().ToString();
                GlobalPersistenceManager.Instance.InstallOrUpgradePersistentStore(fileDirectory);
                return true;
            }
            catch (Exception ex)
            {
                sLog.Error(ex);

                if (mThrowExceptions)
                {
                    throw;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Transfers every file of the job whose destination file does not exist yet, then marks
        /// the job Downloaded unless a stop was requested. A transient error faults the job only
        /// after it has gone longer than its no-progress timeout since its last recorded access.
        /// Any other exception faults it at once and records the error.
        /// </summary>
        private void ProcessJob(string esdJobId)
        {
            try
            {
                if (mJobAccessor.GetLastAccessTime(esdJobId) == null)
                {
                    //if the LastAccessTime is null, set it.
                    //this will help inactive background threads know that they should abort after a while
                    mJobAccessor.SetLastAccessTime(esdJobId, DateTime.Now);
                }
                List<long> files = mJobResourceAccessor.GetFiles(esdJobId);
                foreach (long fileResourceId in files)
                {
                    if (mStop.WaitOne(0, false))
                    {
                        //we need to stop processing jobs
                        //leave because the window may still be open
                        return;
                    }

                    FileResource resource = mJobResourceAccessor.GetFileResource(fileResourceId);

                    // Existing destination files are skipped, which lets a resumed job continue
                    // past files finished on earlier passes.
                    if (!File.Exists(resource.DestinationFilePath))
                    {
                        Transfer(esdJobId, fileResourceId);

                        // The mode is re-read after each transferred file; in any mode other than
                        // Full the job returns after a short pause with its status unchanged, so
                        // the worker can pick it up again.
                        DownloadMode downloadMode = mJobAccessor.GetDownloadMode(esdJobId);

                        if (downloadMode != DownloadMode.Full)
                        {
                            Pause(downloadMode);
                            return;
                        }
                    }
                }

                if (!mStop.WaitOne(0, false))
                {
                    //if we weren't asked to stop, then mark the job as downloaded
                    //we might want to check all of the files before marking it, but we'll skip it for now
                    mJobAccessor.UpdateTransferStatus(esdJobId, TransferStatus.Downloaded);
                }
            }
            catch (TransientException transEx)
            {
                DateTime? lastAccessTime = mJobAccessor.GetLastAccessTime(esdJobId);

                if (lastAccessTime == null)
                {
                    // With no recorded access, the elapsed time is measured from
                    // DateTime.MinValue, which exceeds any realistic timeout, so the job is
                    // faulted.
                    lastAccessTime = DateTime.MinValue;
                }

                //we are going to compare the current time with the time the last time the job was accessed.
                //if it has been too long then it could be because the client app was closed before the job was finished.
                //in this case we will not retry and mark the job as failed
                double elapsedSeconds = DateTime.Now.Subtract(lastAccessTime.Value).TotalSeconds;
                // Example: last access 90 s ago with a 60 s timeout gives 90 > 60, so the job is
                // faulted; at 30 s it is only logged and stays active for a later pass.
                int noProgressTimeoutInSeconds = mJobAccessor.GetNoProgressTimeoutInSeconds(esdJobId);

                if (elapsedSeconds > noProgressTimeoutInSeconds)
                {
                    sLog.Error("Giving up after " + elapsedSeconds + " seconds .. Transient error processing Job " + esdJobId, transEx);
                    mJobAccessor.UpdateError(esdJobId, transEx);
                    //if we've hit this point we do not want this job to hold up downloading now or in the future, so we will mark it as failed
                    mJobAccessor.UpdateTransferStatus(esdJobId, TransferStatus.Faulted);

                    if (mThrowExceptions)
                    {
                        throw;
                    }
                }
                else
                {
                    sLog.Warning("Transient error processing Job " + esdJobId, transEx);
                }
            }
            catch (Exception ex)
            {
                sLog.Error("Error Processing Job " + esdJobId, ex);
                //we aren't going to try again if there's a general error, so mark it as broke
                mJobAccessor.UpdateTransferStatus(esdJobId, TransferStatus.Faulted);
                mJobAccessor.UpdateError(esdJobId, ex);

                if (mThrowExceptions)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes into DestinationFilePath + ".tmp" and returns true only when the temp file
        /// reaches FileReference.FileSize and has been renamed to the destination. Example: a
        /// 65536-byte temp file left by an earlier pass sets start to 65536; the writer seeks
        /// there, and the next chunk is requested from index 65536.
        /// </summary>
        private bool Transfer(string esdJobId, long fileResourceId)
        {
            FileResource resource = mJobResourceAccessor.GetFileResource(fileResourceId);
            
            string tempFilePath = resource.DestinationFilePath + ".tmp";

            FileInfo file = new FileInfo(tempFilePath);

            int start = 0;

            if (file.Exists)
            {
                start = (int)file.Length;
            }
            else
            {
                // Not writing to temp file just means we haven't written anything - udpate in case we started and stopped  
                mJobResourceAccessor.UpdateTempPath(fileResourceId, tempFilePath);
            }

            // OpenOrCreate keeps existing content for resuming, and FileShare.Read lets other
            // readers open the file while it is being written.
            using (FileStream fs = new FileStream(tempFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read))
            {
                using (BinaryWriter bw = new BinaryWriter(fs))
                {
                    bw.Seek(start, SeekOrigin.Begin);

                    // The local cache is used when the service allows it. A peer is used only when
                    // client LAN communication is allowed for the job's application; otherwise
                    // JobFailedException makes ProcessJob fault the job.
                    bool canTransferLocally = mClientService.CanTransferLocally(resource);

                    if (canTransferLocally)
                    {
                        TranferLocally(esdJobId, resource, start, bw);
                    }
                    else
                    {
                        string applicationId = mJobAccessor.GetApplicationId(esdJobId);

                        if (Utilities.IsClientLanCommunicationAllowed(applicationId))
                        {
                            TransferRemotely(esdJobId, resource, start, bw);
                        }
                        else
                        {
                            throw new JobFailedException("Unable to get " + resource.FileReference.LocalPath);
                        }
                    }
                }
            }

            file.Refresh();

            // A short file, from a stop, a non-Full mode or a partial transfer, stays as .tmp and
            // is resumed on a later pass.
            if (file.Length == resource.FileReference.FileSize)
            {
                file.MoveTo(resource.DestinationFilePath);
                sLog.Debug("Transferred " + resource.DestinationFilePath);
                return true;
            }

            return false;

        }

        /// <summary>
        /// Copies chunks of up to 32768 bytes from this machine's GlobalFileCache, advancing start
        /// by the number of bytes actually returned. Example: for a 100000-byte file starting at 0,
        /// the chunks begin at 0, 32768, 65536 and 98304, and the last one yields 1696 bytes. Any
        /// mode other than Full stops after one chunk.
        /// </summary>
        private void TranferLocally(string esdJobId, FileResource resource, int start, BinaryWriter bw)
        {
            sLog.Trace("Locally transferring " + resource.FileReference.LocalPath);

            GlobalFileCache cache = new GlobalFileCache();

            while (start < resource.FileReference.FileSize)
            {
                if (mStop.WaitOne(0,false))
                {
                    return;
                }

                //read some stuff locally
                byte[] bytes = cache.GetBytes(resource.FileReference, start, mTransferSize);

                //write the bytes
                bw.Write(bytes, 0, bytes.Length);

                start += bytes.Length;

                DownloadMode downloadMode = mJobAccessor.GetDownloadMode(esdJobId);

                if (downloadMode != DownloadMode.Full)
                {
                    break;
                }
            }
        }

        //Look for other instances that are doing this downlaod for this application and retieve the bytes from them
        private void TransferRemotely(string esdJobId, FileResource resource, int start, BinaryWriter bw)
        {
            // Reads chunks through the client service and records the job's last access time at
            // most once every 5 seconds. Because lastAccessTime starts at DateTime.MinValue, the
            // first chunk always records it. These updates keep ProcessJob's no-progress timeout
            // from faulting a job that is still receiving data.
            sLog.Debug("Remotely transferring " + resource.FileReference.LocalPath);
            DateTime lastAccessTime = DateTime.MinValue;

            string applicationId = mJobAccessor.GetApplicationId(esdJobId);

            while (start < resource.FileReference.FileSize)
            {
                if (mStop.WaitOne(0, false))
                {
                    sLog.Debug("Stopping file transfer");
                    return;
                }

                //read some stuff over the wire
                byte[] bytes = mClientService.GetBytes(applicationId, resource, start, mTransferSize);

                // A null result, meaning the service was unreachable, ends the job as a general
                // failure, whereas a failed remote read arrives as TransientException and is
                // retried.
                if (bytes == null)
                {
                    sLog.Error("Error - got null bytes");
                    throw new ApplicationException("Failed to get bytes for " + applicationId + " - " + resource.DestinationFilePath);
                }

                //write the bytes
                bw.Write(bytes, 0, bytes.Length);

                start += bytes.Length;

                if (DateTime.Now.Subtract(lastAccessTime).TotalSeconds > 5)
                {
                    // Lets only do this every 5 seconds
                    lastAccessTime = DateTime.Now;
                    mJobAccessor.SetLastAccessTime(esdJobId, lastAccessTime);
                }

                DownloadMode downloadMode = mJobAccessor.GetDownloadMode(esdJobId);

                if (downloadMode != DownloadMode.Full)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Only Severe (125 ms) and Strained (250 ms) sleep; any other non-Full mode returns
        /// immediately.
        /// </summary>
        private void Pause(DownloadMode mode)
        {
            switch (mode)
            {
                case DownloadMode.Severe:
                    Thread.Sleep(125);
                    break;

                case DownloadMode.Strained:
                    Thread.Sleep(250);
                    break;
            }
        }

        #endregion
    }

}
