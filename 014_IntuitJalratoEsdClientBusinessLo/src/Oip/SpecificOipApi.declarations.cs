/*
 * Wraps an OIP broker so that only one holder at a time uses it, guarded by a named mutex whose
 * name comes from the persistence path unless one is supplied. The constructor acquires the mutex,
 * then creates and initializes the broker, and keeps the mutex until disposal. If initialization
 * throws InvalidParameterException, it deletes the files under the persistence path while holding
 * a second mutex of the same name, then retries. Dispose de-initializes the broker and releases
 * the mutex, and the OipBroker property refuses access afterwards.
 */
using System.IO;
using System;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.Common.Specific.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Foundations.Primary.Config;
using Intuit.Jalrato.Oip.Messaging.Client.Externalapi.Factory;
using Intuit.Jalrato.Oip.Messaging.Client.Externalapi;
using Intuit.Jalrato.Oip.Messaging.Client.Externalapi.Exception;
using System.Runtime.Remoting.Messaging;
using Intuit.Jalrato.Foundations.Portability;
using System.Reflection;
using System.Threading;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Oip
{
    internal class SharedOipBroker : IDisposable
    {
        /// <summary>
        /// Default mutex wait of 15000 ms, which is 15 seconds, used by the one-argument
        /// constructor.
        /// </summary>
        private const int DEFAULT_TIMEOUT_MILLIS = 15000;
        private static readonly ClientLogger sLogger = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private bool mAcquiredMutex;
        private NamedSystemMutex mMutex;
        private IOipBroker mOipBroker;

        private bool mDisposed;

        internal SharedOipBroker(OipConfiguration config)
            : this(config, DEFAULT_TIMEOUT_MILLIS, null)
        {
            
        }

        internal SharedOipBroker(OipConfiguration config, int timeoutMillis)
            : this(config, timeoutMillis, null)
        {
        }

        internal SharedOipBroker(OipConfiguration config, int timeoutMillis, string mutexName)
        {
            if (mutexName == null)
            {
                // Backslashes become forward slashes, so a path such as C:\data\oip yields the
                // mutex name C:/data/oip.
                mutexName = config.PersistencePath.Replace('\\', '/');
            }
            // retryCount runs from 0 to 4 on retries, so Initialize is attempted at most six times
            // before the exception is rethrown.
            int retryCount = 0;
            while (true)
            {
                try
                {
                    Initialize(config, timeoutMillis, mutexName);
                }
                catch (InvalidParameterException e)
                {
                    if (retryCount < 5)
                    {
                        sLogger.Warning("Deleting " + config.PersistencePath + " and then Retrying OIP broker operation.", e);
                        Thread.Sleep(3000);
                        // Initialize has already released and dropped its own mutex on failure, so
                        // this separate instance of the same name can be acquired for the
                        // deletion.
                        NamedSystemMutex deleteMutex = new NamedSystemMutex(mutexName);
                        try
                        {
                            deleteMutex.WaitOnMutex(timeoutMillis);
                            try
                            {
                                // Only files are removed; the directory tree itself stays, so the
                                // broker can reuse the path on the next attempt.
                                TryDelete(new DirectoryInfo(config.PersistencePath));
                            }
                            finally
                            {
                                deleteMutex.ReleaseMutex();
                            }
                        }
                        finally
                        {
                            deleteMutex.Dispose();
                        }
                        retryCount++;
                        continue;
                    }
                    else
                    {
                        sLogger.Error("Failed to initialize the broker.", e);
                        throw;
                    }
                }

                // Reached only when Initialize returned without throwing.
                break;
            }
        }

        private void Initialize(OipConfiguration config, int timeoutMillis, string mutexName)
        {
            try
            {
                mMutex = new NamedSystemMutex(mutexName);
                // This is done to make sure only one assembly is calling into the Oip Broker at any point in time.
                mMutex.WaitOnMutex(timeoutMillis);
                // Set only after the wait returns, so ReleaseMutex never releases a mutex that was
                // not acquired.
                mAcquiredMutex = true;

                // If creation or initialization throws here, the catch below releases the mutex
                // already held.
                mOipBroker = OipFactory.CreateOipBroker();
                mOipBroker.Initialize(config);
            }
            catch (Exception e)
            {
                sLogger.Error("Failed to initialize the broker.", e);
                // Release the mutex if Initialize fails so that Dispose(bool) doesn't have to deal with cleanup operations.
                ReleaseMutex();
                throw;
            }
        }

        /// <summary>
        /// Walks the tree recursively, deleting every file it can; a file that fails to delete is
        /// logged and skipped instead of stopping the walk.
        /// </summary>
        private static void TryDelete(System.IO.DirectoryInfo dInfo)
        {
            foreach (var fInfo in dInfo.GetFiles())
            {
                try
                {
                    fInfo.Delete();
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("Error deleting " + fInfo.FullName);
                    sLogger.Error("Error deleting " + fInfo.FullName, e);
                }
            }

            foreach (var diInfo in dInfo.GetDirectories())
            {
                TryDelete(diInfo);
            }
        }

        internal IOipBroker OipBroker
        {
            get
            {
                // Once disposed, the broker has been de-initialized, so callers get
                // ObjectDisposedException instead of a stale instance.
                if (mDisposed)
                {
                    throw new ObjectDisposedException(null);
                }
                return mOipBroker;
            }
        }

       
        /// <summary>
        /// Safe to call more than once: the null check makes later calls do nothing, and the flag
        /// prevents a release without a prior acquire.
        /// </summary>
        private void ReleaseMutex()
        {
            if (mMutex != null)
            {
                if (mAcquiredMutex)
                {
                    mMutex.ReleaseMutex();
                    mAcquiredMutex = false;
                }
                mMutex.Dispose();
                mMutex = null;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The mDisposed flag makes repeated calls harmless; the finalizer path passes false and
        /// touches neither the broker nor the mutex.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!mDisposed)
            {
                if (disposing)
                {
                    try
                    {
                        // Failures are logged and swallowed so that the mutex below is still
                        // released.
                        mOipBroker.DeInitialize(50);
                    }
                    catch (Exception e)
                    {
                        sLogger.Error("Failed to de-initialize the broker.", e);
                    }

                    ReleaseMutex();
                }

                // Note disposing has been done.
                mDisposed = true;
            }
        }

        // Use C# destructor syntax for finalization code.
        ~SharedOipBroker()
        {
            Dispose(false);
        }
    }
}
