/*
 * Carries the outcome of an asynchronous update check to the completion handler: no updates, a
 * list of update packages with total size and expected download time, or an error. Each result
 * getter first calls RaiseExceptionIfNecessary, so reading results after a failed check throws
 * instead of returning empty data. Every failure is passed through the logger before it is
 * rethrown.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    public class CheckForUpdatesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance( MethodBase.GetCurrentMethod().DeclaringType );

        #region Constructors

        /// <summary>
        /// No-updates result. UpdatesAvailable is false and the size and duration stay null, so
        /// reading their getters throws InvalidOperationException from Nullable.Value.
        /// </summary>
        internal CheckForUpdatesCompletedEventArgs( object userState )
            : base( null, false, userState )
        {
        }

        /// <summary>
        /// Only this constructor sets UpdatesAvailable to true. The size and duration are nullable
        /// here, but their getters call Value, so passing null makes them throw when read.
        /// </summary>
        internal CheckForUpdatesCompletedEventArgs( ReadOnlyCollection< UpdatePackage > updatePackages, long? updatePackageCollectionSizeInBytes, TimeSpan? expectedDownloadDuration, object userState )
            : base( null, false, userState )
        {
            mUpdatesAvailable = true;
            mUpdatePackages = updatePackages;
            mUpdatePackageCollectionSizeInBytes = updatePackageCollectionSizeInBytes;
            mExpectedDownloadDuration = expectedDownloadDuration;
        }

        /// <summary>
        /// None of the three constructors marks the check as cancelled. An error passed here makes
        /// each result getter throw, because RaiseExceptionIfNecessary wraps it in a
        /// TargetInvocationException.
        /// </summary>
        internal CheckForUpdatesCompletedEventArgs( Exception error, object userState )
            : base( error, false, userState )
        {
        }

        #endregion

        #region Public Properties

        public bool UpdatesAvailable
        {
            get
            {
                try
                {
                    sLogger.Method( MethodBase.GetCurrentMethod() );

                    RaiseExceptionIfNecessary();

                    return mUpdatesAvailable;
                }
                catch( Exception ex )
                {
                    throw sLogger.LogError( ex );
                }
            }
        }

        public ReadOnlyCollection< UpdatePackage > UpdatePackages
        {
            get
            {
                try
                {
                    sLogger.Method( MethodBase.GetCurrentMethod() );

                    RaiseExceptionIfNecessary();

                    return mUpdatePackages;
                }
                catch( Exception ex )
                {
                    throw sLogger.LogError( ex );
                }
            }
        }

        public long UpdatePackageCollectionSizeInBytes
        {
            get
            {
                try
                {
                    sLogger.Method( MethodBase.GetCurrentMethod() );

                    RaiseExceptionIfNecessary();

                    return mUpdatePackageCollectionSizeInBytes.Value;
                }
                catch( Exception ex )
                {
                    throw sLogger.LogError( ex );
                }
            }
        }

        public string UpdatePackageCollectionDisplayableSize
        {
            get
            {
                try
                {
                    sLogger.Method( MethodBase.GetCurrentMethod() );

                    RaiseExceptionIfNecessary();

                    // Formats the same byte count that UpdatePackageCollectionSizeInBytes returns;
                    // WindowsUtilities does the display formatting.
                    return WindowsUtilities.GetDisplayableSize( mUpdatePackageCollectionSizeInBytes.Value );
                }
                catch( Exception ex )
                {
                    throw sLogger.LogError( ex );
                }
            }
        }

        public TimeSpan ExpectedDownloadDuration
        {
            get
            {
                try
                {
                    sLogger.Method( MethodBase.GetCurrentMethod() );

                    RaiseExceptionIfNecessary();

                    return mExpectedDownloadDuration.Value;
                }
                catch( Exception ex )
                {
                    throw sLogger.LogError( ex );
                }
            }
        }

        public string DisplayableExpectedDownloadDuration
        {
            get
            {
                try
                {
                    sLogger.Method( MethodBase.GetCurrentMethod() );

                    RaiseExceptionIfNecessary();

                    // Uses the same duration that ExpectedDownloadDuration returns, turned into
                    // display text by UpdateRetriever.
                    return UpdateRetriever.GetDisplayableTimeSpan( mExpectedDownloadDuration.Value );
                }
                catch( Exception ex )
                {
                    throw sLogger.LogError( ex );
                }
            }
        }

        /// <summary>
        /// Hides the base UserState so it reads as null through this type. Code holding the object
        /// as AsyncCompletedEventArgs still sees the state passed to the constructor. Unlike the
        /// other getters, this one does not check Error.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public new object UserState
        {
            get
            {
                try
                {
                    sLogger.Method( MethodBase.GetCurrentMethod() );

                    return null;
                }
                catch( Exception ex )
                {
                    throw sLogger.LogError( ex );
                }
            }
        }

        #endregion

        #region Member Variables

        private ReadOnlyCollection< UpdatePackage > mUpdatePackages;
        private long? mUpdatePackageCollectionSizeInBytes;
        private TimeSpan? mExpectedDownloadDuration;
        /// <summary>
        /// Stays false unless the updates constructor ran.
        /// </summary>
        private bool mUpdatesAvailable;

        #endregion
    }
}
