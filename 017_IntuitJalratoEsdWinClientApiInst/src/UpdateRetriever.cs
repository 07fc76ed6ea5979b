/*
 * Defines the public surface and shared state of the update retriever: construction,
 * configuration, cancellation, busy tracking and the entry points that start the check and
 * download workers. The constructor loads message server and phase settings from the app config
 * into the static EsdConfiguration, deletes data folders older than a day and binds the event
 * callbacks. CheckForUpdatesAsync and DownloadUpdatesAsync each take a process-wide attempt id
 * under a static lock, refuse to start while IsBusy is true, reset the cancel flag, capture the
 * caller's synchronization context and run the worker on a pool thread. Callers learn results only
 * through the progress and completed events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.DeliveryInfo;
using Intuit.Jalrato.Esd.Core.Portable.FileManagement;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Portable.Xml;
using Intuit.Jalrato.Esd.Core.Specific.ContentDelivery;
using Intuit.Jalrato.Map.Core.Net;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Utilities;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    public sealed partial class UpdateRetriever : IDisposable
    {
        #region Private constants and static/readonly variables
        /// <summary>
        /// Static lock shared by all instances; it serializes the attempt counters and the busy
        /// test.
        /// </summary>
        private static readonly Object sSyncRoot = new Object();
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance( MethodBase.GetCurrentMethod().DeclaringType );

        /// <summary>
        /// These delegate types let the workers be started with BeginInvoke.
        /// </summary>
        private delegate void CheckForUpdatesWorkerEventHandler( int checkForUpdatesAttemptId, AsyncOperation asyncOperation );
        private delegate void DownloadUpdatesWorkerEventHandler( int downloadUpdatesAttemptId, ICollection<UpdatePackage> updatePackages, AsyncOperation asyncOperation );
        #endregion

        #region Private member variables
        private ApplicationDescriptor mApplicationDescriptor = null;
        private bool mDisposed = false;
        /// <summary>
        /// Static, so attempt ids are unique across all instances in the process; they name the
        /// Check and Download subfolders.
        /// </summary>
        private static int sCheckForUpdatesAttemptCount = 0;
        private static int sDownloadUpdatesAttemptCount = 0;
        /// <summary>
        /// Volatile because they are written on the caller's thread and read by worker threads and
        /// HTTP progress callbacks.
        /// </summary>
        private volatile bool mIsBusy = false;
        private volatile bool mCancelationPending = false;
        private CustomUpdatePackageApplicabilityHandler mApplicabilityHandler = null;
        private string mDownloadDirectory = null;
        /// <summary>
        /// Set by SimulateNetworkError and cleared by whichever worker consumes it first.
        /// </summary>
        private bool mSimulatedNetworkErrorRequested = false;
        private SendOrPostCallback mCheckForUpdatesProgressChangedEventRaiser = null;
        private SendOrPostCallback mCheckForUpdatesCompletedEventRaiser = null;
        private SendOrPostCallback mDownloadUpdatesProgressChangedEventRaiser = null;
        private SendOrPostCallback mDownloadUpdatesCompletedEventRaiser = null;
        #endregion

        #region Constructors/destructors

        /// <summary>
        /// Rejects a null descriptor, then applies app.config settings, removes stale data folders
        /// and binds the event raisers; any exception is logged, and the exception returned by
        /// sLogger.LogError is thrown.
        /// </summary>
        public UpdateRetriever( ApplicationDescriptor applicationDescriptor )
        {
            try
            {
                sLogger.Method( MethodBase.GetCurrentMethod(), applicationDescriptor );

                ParamValidator.CheckIsNotNull( applicationDescriptor, "applicationDescriptor" );
                this.mApplicationDescriptor = applicationDescriptor;

                sLogger.Info( "Current directory: '" + Environment.CurrentDirectory + "'" );

                LoadEsdConfigurationSettings();
                CleanUpOldDataFiles();

                InitializeCheckForUpdatesDelegates();
                InitializeDownloadUpdatesDelegates();
            }
            catch (Exception ex)
            {
                throw sLogger.LogError( ex );
            }
        }

        public void Dispose()
        {
            this.Dispose( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Nothing here needs releasing; the method only marks the instance disposed, and nothing
        /// in these members reads mDisposed.
        /// </summary>
        private void Dispose( bool disposing )
        {
            if (false == this.mDisposed)
            {
                // Clean up resources.
            }
            this.mDisposed = true;
        }

        ~UpdateRetriever()
        {
            this.Dispose( false );
        }

        #endregion

        #region Helper static methods
        /// <summary>
        /// Only non-empty settings override EsdConfiguration, which is static and so shared by
        /// every instance. The phase flags go through Boolean.Parse, which accepts only 'true' or
        /// 'false' (case and surrounding spaces ignored) and otherwise throws FormatException,
        /// failing the constructor.
        /// </summary>
        private void LoadEsdConfigurationSettings()
        {
            String messageServer = ConfigurationManager.AppSettings["Esd.MessageServer"];
            if (false == String.IsNullOrEmpty( messageServer ))
            {
                EsdConfiguration.MessageServer = messageServer;
            }

            String authorPhaseSupported = ConfigurationManager.AppSettings["Esd.AuthorPhaseSupported"];
            if (false == String.IsNullOrEmpty( authorPhaseSupported ))
            {
                EsdConfiguration.AuthorPhaseSupported = Boolean.Parse( authorPhaseSupported );
            }

            String testPhaseSupported = ConfigurationManager.AppSettings["Esd.TestPhaseSupported"];
            if (false == String.IsNullOrEmpty( testPhaseSupported ))
            {
                EsdConfiguration.TestPhaseSupported = Boolean.Parse( testPhaseSupported );
            }

            String verifiedPhaseSupported = ConfigurationManager.AppSettings["Esd.VerifiedPhaseSupported"];
            if (false == String.IsNullOrEmpty( verifiedPhaseSupported ))
            {
                EsdConfiguration.VerifiedPhaseSupported = Boolean.Parse( verifiedPhaseSupported );
            }

            String livePhaseSupported = ConfigurationManager.AppSettings["Esd.LivePhaseSupported"];
            if (false == String.IsNullOrEmpty( livePhaseSupported ))
            {
                EsdConfiguration.LivePhaseSupported = Boolean.Parse( livePhaseSupported );
            }
        }


        /// <summary>
        /// Deletes each top-level folder under the root data directory whose creation time is more
        /// than 24 hours ago; these include the per-process folders used for check and download
        /// data. The try wraps the whole loop, so the first failure stops the sweep; it is logged
        /// and not rethrown.
        /// </summary>
        private static void CleanUpOldDataFiles()
        {
            //Note: Any exceptions that occur during this should be swallowed; but they are logged.
            try
            {
                String dataDirectory = InstallDirectoryUtilities.GetRootDataDirectory();
                DirectoryInfo directoryInfo = new DirectoryInfo( dataDirectory );
                DirectoryInfo[] processDirectories = directoryInfo.GetDirectories();
                foreach (DirectoryInfo directory in processDirectories)
                {
                    TimeSpan age = DateTime.Now - directory.CreationTime;
                    if (age > new TimeSpan( 24, 0, 0 ))
                    {
                        Directory.Delete( directory.FullName, true );
                    } 
                }
            }
            catch (Exception ex)
            {
                sLogger.Error(ex);
            }
        }

        #endregion

        #region Public properties and events
        /// <summary>
        /// Retrieves a value indicating whether the update retriever is busy processing an asynchronous request.
        /// This property returns false except while checking for or downloading updates.
        /// </summary>
        public Boolean IsBusy
        {
            get { return this.mIsBusy; }
        }

        /// <summary>
        /// Cancels asynchronous operations on the <see cref="UpdateRetriever"/> object.
        /// </summary>
        public void CancelAsync()
        {
            // Only raises the flag; workers notice it at their start, in HTTP progress callbacks
            // and in their catch blocks. A cancel issued while nothing is running is cleared by
            // the next Async call.
            sLogger.Method( MethodBase.GetCurrentMethod() );
            this.mCancelationPending = true;
        }


        /// <summary>
        /// Registers a custom applicability handler.
        /// </summary>
        /// <param name="applicabilityHandler">A custom applicability handler.</param>
        public void RegisterApplicabilityHandler( CustomUpdatePackageApplicabilityHandler applicabilityHandler )
        {
            try
            {
                sLogger.Method( MethodBase.GetCurrentMethod(), applicabilityHandler );

                // Must be called before CheckForUpdatesAsync; without a handler the check
                // completes as failed.
                ParamValidator.CheckIsNotNull( applicabilityHandler, "applicabilityHandler" );
                this.mApplicabilityHandler = applicabilityHandler;
            }
            catch (Exception ex)
            {
                throw sLogger.LogError( ex );
            }
        }
        #endregion

        #region Public properties and events related to checking for updates
        /// <summary>
        /// Occurs when the progress of a check for updates operation changes.
        /// </summary>
        public event EventHandler<CheckForUpdatesProgressChangedEventArgs> CheckForUpdatesProgressChanged;

        /// <summary>
        /// Occurs when the check for updates operation either completes successfully, fails, or is canceled before 
        /// starting or during the operation.
        /// </summary>
        public event EventHandler<CheckForUpdatesCompletedEventArgs> CheckForUpdatesCompleted;
        #endregion

        #region Public methods related to checking for updates
        /// <summary>
        /// Checks for updates asynchronously. <see cref="IsBusy"/> property must be false prior to calling this method.
        /// </summary>
        public void CheckForUpdatesAsync()
        {
            try
            {
                sLogger.Method( MethodBase.GetCurrentMethod() );

                Int32 checkForUpdatesAttemptId;
                lock (sSyncRoot)
                {
                    // The counter is incremented before the busy test, so a rejected call still
                    // uses up an id.
                    checkForUpdatesAttemptId = ++sCheckForUpdatesAttemptCount;
                    if (this.mIsBusy)
                    {
                        throw new InvalidOperationException( "CheckForUpdatesAsync cannot be called when IsBusy is true." );
                    }
                }
                this.mIsBusy = true;
                // Clears any earlier cancel request so it does not cancel this new run.
                this.mCancelationPending = false;

                // Captures the current SynchronizationContext so events are raised on the calling
                // thread's context, such as a UI thread; the user state is null.
                AsyncOperation asyncOp = AsyncOperationManager.CreateOperation( null );
                CheckForUpdatesWorkerEventHandler checkForUpdatesWorker = new CheckForUpdatesWorkerEventHandler( CheckForUpdatesWorker );
                // BeginInvoke runs the worker on a thread pool thread and returns at once; no
                // EndInvoke is called, and results travel through the completed event.
                checkForUpdatesWorker.BeginInvoke( checkForUpdatesAttemptId, asyncOp, null, null );
            }
            catch (Exception ex)
            {
                throw sLogger.LogError( ex );
            }
        }
        #endregion

        #region Public properties and events related to downloading updates
        /// <summary>
        /// Gets or sets the download directory.
        /// </summary>
        public String DownloadDirectory
        {
            get { return this.mDownloadDirectory; }

            set
            {
                try
                {
                    sLogger.Method( MethodBase.GetCurrentMethod(), value );

                    // Null, empty or nonexistent paths are rejected. Once set, the value cannot be
                    // reset to null, so the temp-folder default no longer applies.
                    ParamValidator.CheckIsNotNullOrEmptyString( value, "DownloadDirectory" );

                    if (false == Directory.Exists( value ))
                    {
                        throw new DirectoryNotFoundException();
                    }
                    this.mDownloadDirectory = value;
                }
                catch (Exception ex)
                {
                    throw sLogger.LogError( ex );
                }
            }
        }

        /// <summary>
        /// Occurs when the download progress of a download operation changes.
        /// </summary>
        public event EventHandler<DownloadUpdatesProgressChangedEventArgs> DownloadUpdatesProgressChanged;

        /// <summary>
        /// Occurs when an asynchronous downloads operation is completed.
        /// </summary>
        public event EventHandler<DownloadUpdatesCompletedEventArgs> DownloadUpdatesCompleted;
        #endregion

        #region Public methods related to downloading updates
        /// <summary>
        /// Downloads the specified list of updates asynchronously. <see cref="IsBusy"/> property must be false prior to calling this method.
        /// </summary>
        public void DownloadUpdatesAsync( ICollection<UpdatePackage> updatePackages )
        {
            try
            {
                sLogger.Method( MethodBase.GetCurrentMethod(), updatePackages );

                ParamValidator.CheckIsNotNull( updatePackages, "updatePackages" );
                // An empty collection is rejected here, synchronously, rather than reported
                // through the completed event.
                if (updatePackages.Count <= 0)
                {
                    throw new ArgumentException( "'updatePackages' collection is empty." );
                }

                Int32 downloadUpdatesAttemptId;
                lock (sSyncRoot)
                {
                    downloadUpdatesAttemptId = ++sDownloadUpdatesAttemptCount;
                    if (this.mIsBusy)
                    {
                        throw new InvalidOperationException( "DownloadUpdatesAsync cannot be called when IsBusy is true." );
                    }
                    this.mIsBusy = true;
                }
                this.mCancelationPending = false;

                AsyncOperation asyncOp = AsyncOperationManager.CreateOperation( null );
                DownloadUpdatesWorkerEventHandler downloadUpdatesWorker = new DownloadUpdatesWorkerEventHandler( DownloadUpdatesWorker );
                downloadUpdatesWorker.BeginInvoke( downloadUpdatesAttemptId, updatePackages, asyncOp, null, null );
            }
            catch (Exception ex)
            {
                throw sLogger.LogError( ex );
            }
        }
        #endregion

        #region Methods to help display duration of download periods

        /// <summary>
        /// Converts a time span into a displayable string in a manner suitable for display in an UI.
        /// </summary>
        /// <param name="timeSpan">The time span to convert to a displayable string.</param>
        /// <returns>A displayable string representing the time span.</returns>
        internal static String GetDisplayableTimeSpan( TimeSpan timeSpan )
        {
            // Examples: 45 s gives '< 1 minute'; 30 min gives 'Approximately 30 minutes'; exactly
            // 60 min gives '1 hour, 0 minutes'; 90 min gives '1 hours, 30 minutes'.
            if (timeSpan.TotalMinutes <= 1.0)
            {
                return "< 1 minute";
            }
            else if (timeSpan.TotalHours < 1.0)
            {
                return String.Format( CultureInfo.InvariantCulture, "Approximately {0} minutes", timeSpan.Minutes );
            }
            else if (timeSpan.TotalHours == 1.0)
            {
                return String.Format( CultureInfo.InvariantCulture, "1 hour, {0} minutes", timeSpan.Minutes );
            }
            else
            {
                return String.Format( CultureInfo.InvariantCulture, "{0} hours, {1} minutes", timeSpan.Hours, timeSpan.Minutes );
            }
        }
        #endregion

        #region Public methods intended for use in unit testing only
        /// <summary>
        /// Simulates a network error for testing purposes.
        /// </summary>
        /// <remarks>
        /// 
        /// The error is simulation according to the occurrence of the subsequent check for updates and/or 
        /// download updates operation. It has a one-shot scope. For example, check for updates will fail and 
        /// then subsequent attempts at checking or downloading will succeed.
        /// </remarks>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public void SimulateNetworkError()
        {
            try
            {
                sLogger.Method( MethodBase.GetCurrentMethod() );

                // Consumed by the next check at its start, or by the next download in its first
                // HTTP progress callback.
                this.mSimulatedNetworkErrorRequested = true;
            }
            catch (Exception ex)
            {
                throw sLogger.LogError( ex );
            }
        }
        #endregion

        #region Helper methods that facilitate unit testing
        /// <summary>
        /// Gets or sets a mock instance of <see cref="IHttpClientFactory" />; or null. Intended only for unit testing.
        /// </summary>
        internal IHttpClientFactory HttpClientFactory { get; set; }

        /// <summary>
        /// Creates the default factory on first use when no test factory has been set; each call
        /// returns a new client carrying the updater user-agent string.
        /// </summary>
        private HttpClientBase GetHttpClient()
        {
            if (null == this.HttpClientFactory)
            {
                HttpClientFactory = new HttpClientFactory();
            }
            return this.HttpClientFactory.CreateHttpClient( GetIntuitUpdaterUserAgentText() );
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// The user agent is a fixed product token, a slash and this assembly's four-part version.
        /// </summary>
        static private String GetIntuitUpdaterUserAgentText()
        {
            Assembly estPrerequisiteInstallerAssembly = Assembly.GetExecutingAssembly();
            String versionText = estPrerequisiteInstallerAssembly.GetName().Version.ToString();
            return "Intuit-Pre-Install-Updater/" + versionText;
        }
        #endregion
    }
}
