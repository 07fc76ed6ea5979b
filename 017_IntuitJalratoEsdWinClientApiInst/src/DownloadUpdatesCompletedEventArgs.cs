/*
 * Carries the outcome of an asynchronous download to its completion handler: the downloaded
 * packages and their directory, an error, or a cancellation. The result getters call
 * RaiseExceptionIfNecessary first, so after an error or cancellation they throw instead of
 * returning nulls.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    public class DownloadUpdatesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance( MethodBase.GetCurrentMethod().DeclaringType );

        #region Constructors

        internal DownloadUpdatesCompletedEventArgs( ReadOnlyCollection< UpdatePackage > updatePackages, string downloadDirectory, object userState )
            : base( null, false, userState )
        {
            mUpdatePackages = updatePackages;
            // Both values are stored as given, without checks.
            mDownloadDirectory = downloadDirectory;
        }

        /// <summary>
        /// Error result. Both result getters then throw a TargetInvocationException that wraps this
        /// error.
        /// </summary>
        internal DownloadUpdatesCompletedEventArgs( Exception error, object userState )
            : base( error, false, userState )
        {
        }

        /// <summary>
        /// Cancellation result. This is the only constructor that sets Cancelled, and after it both
        /// result getters throw InvalidOperationException.
        /// </summary>
        internal DownloadUpdatesCompletedEventArgs( object userState )
            : base( null, true, userState )
        {
        }

        #endregion

        #region Public Properties

        public ReadOnlyCollection< UpdatePackage > UpdatePackages
        {
            get
            {
                try
                {
                    RaiseExceptionIfNecessary();

                    return mUpdatePackages;
                }
                catch( Exception ex )
                {
                    throw sLogger.LogError( ex );
                }
            }
        }

        public string DownloadDirectory
        {
            get
            {
                try
                {
                    RaiseExceptionIfNecessary();
                    return mDownloadDirectory;
                }
                catch( Exception ex )
                {
                    throw sLogger.LogError( ex );
                }
            }
        }

        /// <summary>
        /// Returns null through this type, while the base UserState still holds the constructor's
        /// state.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public new object UserState
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region Member Variables

        private ReadOnlyCollection< UpdatePackage > mUpdatePackages;
        private string mDownloadDirectory;

        #endregion
    }
}
