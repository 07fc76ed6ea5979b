/*
 * Wraps a named operating-system mutex so that separate processes can serialize work under a
 * shared name. The constructor opens or creates the mutex without taking ownership. Callers then
 * call WaitOnMutex, then ReleaseMutex from the same thread, and finally Dispose to close the
 * handle. Errors while opening are logged and rethrown, while errors while releasing or closing
 * are only logged.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using Intuit.Jalrato.Esd.Client.Common.Logging;

#endregion

namespace Intuit.Jalrato.Esd.Client.Common.Specific.Utilities
{
    /// <summary>
    /// Provides a system-wide mutex where the name is specified at construction.
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    public class NamedSystemMutex : IDisposable
    {
        #region Fields

        private static readonly ClientLogger sLogger = ClientLogger.GetInstance( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );

        /// <summary>
        /// The name of the mutex.
        /// </summary>
        private string mName;

        /// <summary>
        /// The mutex object.
        /// </summary>
        private Mutex mMutex;

        /// <summary>
        /// Set when disposed.
        /// </summary>
        private bool mDisposed;

        #endregion // Fields

        #region Constructors

        public NamedSystemMutex( string name )
        {
            if ( sLogger.IsTraceEnabled )
            {
                sLogger.Trace( string.Format( CultureInfo.InvariantCulture, "Opening mutex '{0}'.", name ) );
            }

            MutexAccessRule        rule;
            MutexSecurity          security;
            System.Boolean         createdMutex;

            try
            {
                mName  = name;
                // Granting the world SID modify and synchronize rights lets processes running
                // under other accounts open, wait on and release the same mutex.
                rule   = new MutexAccessRule( new SecurityIdentifier( WellKnownSidType.WorldSid, null ), MutexRights.Modify | MutexRights.Synchronize, AccessControlType.Allow );
                security = new MutexSecurity();
                security.AddAccessRule( rule );
                // Passing false means no thread owns the mutex after construction, and if a mutex
                // with this name already exists, that existing one is opened instead of a new one
                // being created.
                mMutex = new Mutex( false, Name, out createdMutex, security );
            }
            catch ( Exception e )
            {
                sLogger.Error( string.Format( CultureInfo.InvariantCulture, "Failed to open mutex '{0}'.", Name ), e );
                // Rethrowing means a failed open never yields a usable instance, so callers need
                // no separate check that mMutex is set.
                throw;
            }
        }
        #endregion // Constructors

        #region Properties
        public string Name
        {
            get { return mName; }
        }
        #endregion // Properties

        public void ReleaseMutex()
        {
            if ( sLogger.IsTraceEnabled )
            {
                sLogger.Trace( string.Format( CultureInfo.InvariantCulture, "Releasing mutex '{0}'.", Name ) );
            }

            try
            {
                // Mutex ownership belongs to a thread, so this succeeds only on the thread that
                // acquired it in WaitOnMutex. Otherwise the framework's exception is logged here
                // and not passed on to the caller.
                mMutex.ReleaseMutex();
            }
            catch ( Exception e )
            {
                sLogger.Error( string.Format( CultureInfo.InvariantCulture, "Failed to release mutex '{0}'.", Name ), e );
            }
        }
        public void WaitOnMutex( Int32 millisecondsTimeout )
        {
            if ( sLogger.IsTraceEnabled )
            {
                sLogger.Trace( string.Format( CultureInfo.InvariantCulture, "Waiting on mutex '{0}'.", Name ) );
            }

            try
            {
                // WaitOne returns false only when the timeout elapses. For example, 5000 waits up
                // to five seconds and then raises TimeoutException, which this method does not
                // catch.
                if ( !mMutex.WaitOne( millisecondsTimeout, true ) )
                {
                    throw new TimeoutException( string.Format( CultureInfo.InvariantCulture, "Timed out waiting on mutex '{0}'.", Name ) );
                }
            }
            catch ( AbandonedMutexException e )
            {
                // When this exception is raised, the waiting thread has still acquired the mutex,
                // so the method returns normally and the caller must still call ReleaseMutex.
                sLogger.Warning( string.Format( CultureInfo.InvariantCulture, "Another thread exited before releasing mutex '{0}'.", Name ), e );
            }
        }
        #region IDisposable Members

        /// <summary>
        /// Performs cleanup associated with this object's resources.
        /// </summary>
        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }
        /// <summary>
        /// Close the mutex.
        /// </summary>
        /// <param name="disposing">Flag indicating whether being disposed.</param>
        protected virtual void Dispose( Boolean disposing )
        {
            if ( !mDisposed )
            {
                // On the finalizer path (disposing false), mMutex is not touched because it may
                // already have been finalized itself.
                if ( disposing )
                {
                    if ( sLogger.IsTraceEnabled )
                    {
                        sLogger.Trace( string.Format( CultureInfo.InvariantCulture, "Closing mutex '{0}'.", Name ) );
                    }

                    try
                    {
                        mMutex.Close();
                    }
                    catch ( Exception e )
                    {
                        sLogger.Error( string.Format( CultureInfo.InvariantCulture, "Failed to close mutex '{0}'.", Name ), e );
                    }
                }
            }

            // The flag is set outside the check, so a second Dispose call does nothing.
            mDisposed = true;
        }
        ~NamedSystemMutex()
        {
            Dispose( false );
        }
        #endregion // IDisposable Members

    }
}
