using System;
using System.Globalization;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using Intuit.Jalrato.Map.Features.Metrix.Tracing;

namespace Intuit.Jalrato.Map.Features.Metrix.Persistence
{
    /// <summary>
    /// Represents a globally unique identifier for a system signalling construct for interprocess synchronization.
    /// </summary>
    public class NamedSystemMutex : IDisposable
    {
        private string mName;
        private Mutex mMutex;
        private bool mDisposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedSystemMutex"/> class.
        /// </summary>
        /// <param name="name">The name of the mutex</param>
        internal NamedSystemMutex(string name)
        {
            try
            {
                mName = name;

                // Granting Everyone Modify and Synchronize lets processes running under other
                // accounts open, wait on and release the same named mutex.
                var rule =
                    new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                                        MutexRights.Modify | MutexRights.Synchronize, AccessControlType.Allow);

                var sec = new MutexSecurity();
                sec.AddAccessRule(rule);

                // This mutex is used between native processes so the name should not include a machine name prefix
                bool wasCreated;
                // initiallyOwned is false, so constructing does not acquire the mutex; a caller
                // must go through WaitOnMutex before relying on ownership.
                mMutex = new Mutex(false, Name, out wasCreated, sec);
            }
            catch (Exception ex)
            {
                MetrixTraceSource.Instance.Error(ex);

                throw;
            }
        }

        internal string Name
        {
            get { return mName; }
        }

        internal void ReleaseMutex()
        {
            try
            {
                // Any exception is ignored here, including the one raised when the calling thread
                // does not own the mutex.
                mMutex.ReleaseMutex();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// If a previous holder exited without releasing, the wait still grants ownership and
        /// raises AbandonedMutexException; it is only logged, so the caller holds the mutex and
        /// must release it as usual.
        /// </summary>
        internal void WaitOnMutex(int millisecondsTimeout)
        {
            try
            {
                // A false return means the timeout elapsed without ownership; Timeout.Infinite
                // (-1) waits with no limit.
                if (!mMutex.WaitOne(millisecondsTimeout, true))
                {
                    throw new TimeoutException(String.Format(CultureInfo.InvariantCulture,
                                                             "Timed out waiting on mutex '{0}'.", Name));
                }
            }
            catch (AbandonedMutexException ex)
            {
                // this exception is used as an information since there is no way to sync message reading across process
                // upload events will fail with this error if a new file write was initiated before finishing the upload.
                MetrixTraceSource.Instance.Error(ex);
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!mDisposed)
            {
                // On the finalizer path the Mutex is left to its own finalization, since it may
                // already have been reclaimed.
                if (disposing)
                {
                    // close the mutex
                    try
                    {
                        mMutex.Close();
                    }
                    catch (Exception ex)
                    {
                        MetrixTraceSource.Instance.Error(ex);
                    }
                }
            }

            mDisposed = true;
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="NamedSystemMutex"/> is reclaimed by garbage collection.
        /// </summary>
        ~NamedSystemMutex()
        {
            Dispose(false);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }
    }
}
