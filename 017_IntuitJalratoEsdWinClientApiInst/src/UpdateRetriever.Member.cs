/*
 * Runs the two background operations of the update retriever: checking for updates and downloading
 * them. Each worker runs off the caller's thread and reports back only through an AsyncOperation,
 * posting progress events and a completion (succeeded, canceled or failed) through the
 * SendOrPostCallback fields bound by the Initialize methods, so those must run before any worker
 * starts. The check path builds delivery targets from the application descriptor, downloads and
 * signature-checks delivery target and package XML from the configured MessageServer, keeps only
 * custom update packages and asks the registered applicability handler which of them apply. The
 * download path fetches each package's required files into per-package folders, verifies and
 * decompresses them, and deletes those folders again if anything throws. Both paths poll the
 * shared mCancelationPending and mSimulatedNetworkErrorRequested flags, and the completion raisers
 * clear mIsBusy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Xml;
using Intuit.Jalrato.Esd.Core.Portable.DeliveryInfo;
using Intuit.Jalrato.Esd.Core.Portable.FileManagement;
using Intuit.Jalrato.Esd.Core.Specific.FileManagement;
using Intuit.Jalrato.Esd.Core.Portable.Xml;
using Intuit.Jalrato.Map.Core.Net;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Specific.ContentDelivery;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Utilities;
    using Intuit.Jalrato.Esd.Core.Portable.Logging;

    public sealed partial class UpdateRetriever : IDisposable
    {
        #region Check for updates related methods
        /// <summary>
        /// Binds the two check-for-updates callbacks once; AsyncOperation.Post and
        /// PostOperationCompleted later invoke them on the context captured when the operation was
        /// created, so they must be set before CheckForUpdatesWorker runs.
        /// </summary>
        private void InitializeCheckForUpdatesDelegates()
        {
            //Initialize the delegate that will raise CheckForUpdatesProgressChanged event.
            this.mCheckForUpdatesProgressChangedEventRaiser = new SendOrPostCallback( RaiseCheckForUpdatesProgressChanged );

            //Initialize the delegate that will raise CheckForUpdatesCompleted event.
            this.mCheckForUpdatesCompletedEventRaiser = new SendOrPostCallback( RaiseCheckForUpdatesCompleted );
        }

        #region RaiseCheckForUpdatesProgressChanged and CheckForUpdatesProgressChanged
        /// <summary>
        /// Runs on the captured synchronization context (the UI thread in a Windows Forms app); the
        /// 'as' cast yields null if the posted state is of another type, and that null is passed on
        /// to handlers.
        /// </summary>
        private void RaiseCheckForUpdatesProgressChanged( Object operationState )
        {
            CheckForUpdatesProgressChangedEventArgs args = operationState as CheckForUpdatesProgressChangedEventArgs;
            OnCheckForUpdatesProgressChangedEvent( args );
        }

        private void OnCheckForUpdatesProgressChangedEvent( Object args )
        {
            // Copies the event delegate into a local so that a handler removed on another thread
            // between the null test and the call cannot cause a NullReferenceException.
            EventHandler<CheckForUpdatesProgressChangedEventArgs> temp = this.CheckForUpdatesProgressChanged;
            if (null != temp)
            {
                temp( this, (CheckForUpdatesProgressChangedEventArgs)args );
            }
        }
        #endregion

        #region PostCheckForUpdatesProgressChanged

        /// <summary>
        /// Wraps the percentage with the operation's user state and posts it asynchronously; Post
        /// returns at once, so the worker does not wait for handlers. The check path posts 2, then
        /// 25 and per-package steps up to at most 95, and finally 100.
        /// </summary>
        private void PostCheckForUpdatesProgressChanged( Int32 progressPercentage, AsyncOperation asyncOperation )
        {
            CheckForUpdatesProgressChangedEventArgs progress =
                    new CheckForUpdatesProgressChangedEventArgs( progressPercentage, asyncOperation.UserSuppliedState );

            asyncOperation.Post( this.mCheckForUpdatesProgressChangedEventRaiser, progress );
        }
        #endregion

        #region RaiseCheckForUpdatesCompleted and CheckForUpdatesCompleted

        private void RaiseCheckForUpdatesCompleted( Object operationState )
        {
            CheckForUpdatesCompletedEventArgs completedArgs = operationState as CheckForUpdatesCompletedEventArgs;
            OnCheckForUpdatesCompletedEvent( completedArgs );
        }

        private void OnCheckForUpdatesCompletedEvent( Object args )
        {
            // Clears the busy flag before handlers run, so a CheckForUpdatesCompleted handler can
            // start a new CheckForUpdatesAsync or DownloadUpdatesAsync without hitting the IsBusy
            // InvalidOperationException.
            this.mIsBusy = false;
            EventHandler<CheckForUpdatesCompletedEventArgs> temp = this.CheckForUpdatesCompleted;
            if (null != temp)
            {
                temp( this, (CheckForUpdatesCompletedEventArgs)args );
            }
        }
        #endregion

        #region PostCheckForUpdatesSucceeded
        /// <summary>
        /// Reports a successful check that found no applicable updates. PostOperationCompleted ends
        /// the AsyncOperation, and no further posts may be made on it afterwards.
        /// </summary>
        private void PostCheckForUpdatesSucceeded( AsyncOperation asyncOperation )
        {
            CheckForUpdatesCompletedEventArgs completedArgs =
                    new CheckForUpdatesCompletedEventArgs( asyncOperation.UserSuppliedState );

            // The asynchronous operation is completed.
            asyncOperation.PostOperationCompleted( this.mCheckForUpdatesCompletedEventRaiser, completedArgs );
        }

        /// <summary>
        /// Reports success with the applicable packages, their summed download size and the
        /// estimated duration computed by CheckForUpdatesWorker.
        /// </summary>
        private void PostCheckForUpdatesSucceeded( ReadOnlyCollection<UpdatePackage> updatePackages, Int64 updatePackageCollectionSizeInBytes, TimeSpan expectedDownloadDuration, AsyncOperation asyncOperation )
        {
            CheckForUpdatesCompletedEventArgs completedArgs =
                    new CheckForUpdatesCompletedEventArgs( updatePackages, updatePackageCollectionSizeInBytes, expectedDownloadDuration, asyncOperation.UserSuppliedState );

            // The asynchronous operation is completed.
            asyncOperation.PostOperationCompleted( this.mCheckForUpdatesCompletedEventRaiser, completedArgs );
        }
        #endregion

        #region PostCheckForUpdatesCanceled
        private void PostCheckForUpdatesCanceled( AsyncOperation asyncOperation )
        {
            // A worker thread may get cancellation request while it is already too late and the operation has already completed.

            CheckForUpdatesCompletedEventArgs completedArgs =
                    new CheckForUpdatesCompletedEventArgs( asyncOperation.UserSuppliedState );

            // The asynchronous operation is completed.
            asyncOperation.PostOperationCompleted( this.mCheckForUpdatesCompletedEventRaiser, completedArgs );
        }
        #endregion

        #region PostCheckForUpdatesFailed
        /// <summary>
        /// Carries the exception to the completion handler instead of letting it escape the worker
        /// thread.
        /// </summary>
        private void PostCheckForUpdatesFailed( Exception ex, AsyncOperation asyncOperation )
        {
            CheckForUpdatesCompletedEventArgs completedArgs =
                    new CheckForUpdatesCompletedEventArgs( ex, asyncOperation.UserSuppliedState );

            // The asynchronous operation is completed.
            asyncOperation.PostOperationCompleted( this.mCheckForUpdatesCompletedEventRaiser, completedArgs );
        }
        #endregion

        #region CheckForUpdatesWorker
        /// <summary>
        /// Body of a check run on a pool thread started by CheckForUpdatesAsync. It tests the
        /// preconditions, gathers delivery targets, downloads package XML (progress 2 to 95),
        /// converts it to custom update packages, filters them through the applicability handler
        /// and posts 100 plus a completion. Every exception, including those from the handler, is
        /// caught at the bottom and turned into a canceled or failed completion, so nothing
        /// propagates off the thread.
        /// </summary>
        private void CheckForUpdatesWorker( Int32 checkForUpdatesAttemptId, AsyncOperation asyncOperation )
        {
            try
            {
                if (this.mCancelationPending)
                {
                    // A cancel request is made quite probably by the user while this worker method that implements 
                    // async operation was scheduled to start but hadn't yet begun.
                    PostCheckForUpdatesCanceled( asyncOperation );
                    return;
                }

                // A missing handler surfaces as a failed completion, not as an exception to the
                // caller, because the outer catch converts it.
                if (null == this.mApplicabilityHandler)
                {
                    throw new GeneralException( "No applicability handler registered. Use RegisterApplicabilityHandler." );
                }

                // One-shot test hook: the flag is reset before throwing, so only the next check or
                // download fails.
                if (this.mSimulatedNetworkErrorRequested)
                {
                    this.mSimulatedNetworkErrorRequested = false;
                    throw new NetworkCommunicationException( "Simulated network error." );
                }


                List<DeliveryTargetData> deliveryTargets = this.GetDeliveryTargets();
                PostCheckForUpdatesProgressChanged( 2, asyncOperation );

                // checkForUpdatesAttemptId is used only to name the folder where each downloaded
                // package XML is saved.
                List<DeliveryPackageDataReference> deliveryPackageDataReferences = this.DownloadDeliveryPackageDataReferences( deliveryTargets, checkForUpdatesAttemptId, asyncOperation );
                List<CustomUpdatePackage> customUpdatesList = ConvertToCustomUpdatePackages( deliveryPackageDataReferences );


                //If we get here, the CustomUpdatePackage instances are well-formed.
                Collection<CustomUpdatePackage> customUpdatePackageCollection = new Collection<CustomUpdatePackage>();
                try
                {
                    sLogger.Info( "Preparing to call custom applicability handler.." );
                    // The handler receives a read-only view over the converted list; whatever
                    // collection it returns becomes the result, and any exception it throws is
                    // logged here and rethrown to the outer catch.
                    customUpdatePackageCollection = this.mApplicabilityHandler.DetermineApplicableUpdates( new ReadOnlyCollection<CustomUpdatePackage>( customUpdatesList ) );
                }
                catch (Exception ex)
                {
                    sLogger.Error( "Custom applicability handler threw exception.", ex );
                    throw;
                }


                // A null or empty handler result counts as success with no updates, not as an
                // error.
                if (null == customUpdatePackageCollection || customUpdatePackageCollection.Count <= 0)
                {
                    sLogger.Info( "Applicability handler returned 0 applicable custom updates." );
                    PostCheckForUpdatesProgressChanged( 100, asyncOperation );
                    PostCheckForUpdatesSucceeded( asyncOperation );
                    return;
                }


                // Copies into a plain UpdatePackage list because the completion args take
                // ReadOnlyCollection<UpdatePackage>, and generic classes are not covariant with
                // Collection<CustomUpdatePackage>.
                List<UpdatePackage> updatePackageList = new List<UpdatePackage>();
                foreach (CustomUpdatePackage customUpdatePackage in customUpdatePackageCollection)
                {
                    sLogger.Info( "Applicable update: '" + customUpdatePackage.UniqueId + "'" );
                    updatePackageList.Add( customUpdatePackage );
                }

                var updatePackages = new ReadOnlyCollection<UpdatePackage>( updatePackageList );

                PostCheckForUpdatesProgressChanged( 100, asyncOperation );


                // The expected download duration is a fixed 2 minutes 30 seconds, not derived from
                // the size or the link speed.
                TimeSpan estimatedDuration = new TimeSpan( 0, 2, 30 );
                // Example: packages declaring 4000 and 6000 downloadable bytes give 10000.
                Int64 downloadSize = GetUpdateCollectionDownloadSizeInBytes( updatePackages );
                PostCheckForUpdatesSucceeded( updatePackages, downloadSize, estimatedDuration, asyncOperation );


            } catch (Exception ex) {
                sLogger.Error(ex);
                // If cancellation was requested, the exception is still logged but reported as a
                // cancellation rather than a failure.
                if( this.mCancelationPending ) {
                    this.PostCheckForUpdatesCanceled( asyncOperation );
                    return;
                }
                this.PostCheckForUpdatesFailed( ex, asyncOperation );
            }
        }

        /// <summary>
        /// Sums DownloadableSizeInBytes as Int64; an empty collection yields 0. The download worker
        /// also uses this total as the denominator for its byte-based progress.
        /// </summary>
        private Int64 GetUpdateCollectionDownloadSizeInBytes( IEnumerable<UpdatePackage> updatePackages )
        {
            Int64 downloadSize = 0;
            foreach (var updatePackage in updatePackages)
            {
                downloadSize += updatePackage.DownloadableSizeInBytes;
            }
            return downloadSize;
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Constructs a list of delivery targets for the current process.
        /// </summary>
        /// <returns>A list of delivery targets for the current process.</returns>
        private List<DeliveryTargetData> GetDeliveryTargets()
        {
            List<DeliveryTargetData> deliveryTargets = new List<DeliveryTargetData>();

            // The application itself is always the first target; components follow in descriptor
            // order and also carry ParentName, which the top-level target leaves unset.
            DeliveryTargetData topLevelDeliveryTarget = new DeliveryTargetData();
            topLevelDeliveryTarget.Domain = this.mApplicationDescriptor.Domain;
            topLevelDeliveryTarget.Name = this.mApplicationDescriptor.Name;
            topLevelDeliveryTarget.Version = this.mApplicationDescriptor.Version;
            topLevelDeliveryTarget.Platform = this.mApplicationDescriptor.Platform;
            deliveryTargets.Add( topLevelDeliveryTarget );

            foreach (ComponentDescriptor cd in this.mApplicationDescriptor.ComponentDescriptors)
            {
                DeliveryTargetData dt = new DeliveryTargetData();
                dt.Domain = cd.Domain;
                dt.ParentName = cd.ParentName;
                dt.Name = cd.Name;
                dt.Version = cd.Version;
                dt.Platform = cd.Platform;
                deliveryTargets.Add( dt );
            }

            return deliveryTargets;
        }

        /// <summary>
        /// Attached to every HTTP client created for XML downloads; on each progress report it asks
        /// the client to abort once CancelAsync has set the pending flag.
        /// </summary>
        private void CancelableDownloadProgressChanged( Object sender, CancelableDownloadProgressChangedEventArgs e )
        {
            if (this.mCancelationPending)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Each call gets a fresh client from GetHttpClient with the cancel hook attached; the
        /// request-canceled output is discarded and the downloaded text is returned as is.
        /// </summary>
        private String DownloadXmlFile( String url )
        {
            HttpClientBase httpClient = null;

            httpClient = this.GetHttpClient();
            httpClient.CancelableDownloadProgressChanged += CancelableDownloadProgressChanged;

            bool requestCanceled;
            return httpClient.DownloadXml( new Uri( url ), out requestCanceled, out _ );
        }


        /// <summary>
        /// Validates the static EsdConfiguration.MessageServer: it must be non-empty and a
        /// well-formed absolute URI, otherwise InvalidConfigurationException is thrown, which the
        /// check worker reports as a failed completion.
        /// </summary>
        private static void CheckConfiguration()
        {
            if (String.IsNullOrEmpty( EsdConfiguration.MessageServer ))
            {
                throw new InvalidConfigurationException( "Missing required configuration setting. 'MessageServer' URL not supplied." );
            }

            if (false == Uri.IsWellFormedUriString( EsdConfiguration.MessageServer, UriKind.Absolute ))
            {
                throw new InvalidConfigurationException( "Invalid configuration. 'MessageServer' URL is not well-formed: '" +
                                                         EsdConfiguration.MessageServer + "'."
                    );
            }

            sLogger.Info( "MessageServer URL: '" + EsdConfiguration.MessageServer + "'" );
        }

        /// <summary>
        /// Works in two phases. First, for each delivery target and each publishing phase enabled
        /// in EsdConfiguration, it downloads and verifies the delivery target XML and collects the
        /// package XML URLs it lists. Second, it downloads, verifies, saves and version-checks each
        /// package XML while progress moves from 25 to at most 95. A signature or version failure
        /// in either phase throws and aborts the whole check.
        /// </summary>
        private List<DeliveryPackageDataReference> DownloadDeliveryPackageDataReferences( IEnumerable<DeliveryTargetData> deliveryTargets, Int32 checkForUpdatesAttemptId, AsyncOperation asyncOperation )
        {
            List<Uri> deliveryPackageXmlUriList = new List<Uri>();

            foreach (DeliveryTargetData deliveryTarget in deliveryTargets)
            {
                // Runs before each target so the MessageServer URL is validated before it is used
                // to build CDN URLs; the first call throws if it is missing or malformed.
                CheckConfiguration();

                DeliveryTargetToCdnUrlConverter converter = new DeliveryTargetToCdnUrlConverter( EsdConfiguration.MessageServer, deliveryTarget );

                foreach (PublishingPhase publishingPhase in EsdConfiguration.GetSupportedPublishingPhases())
                {
                    sLogger.Info( "Checking for '" + Enum.GetName(publishingPhase.GetType(), publishingPhase) + "' phase packages." );

                    String deliveryTargetXmlUrl = converter.GetDeliveryTargetXmlUrl( publishingPhase );
                    sLogger.Info( "Preparing to download Delivery Target XML from: '" + deliveryTargetXmlUrl + "'" );

                    String deliveryTargetXml;
                    try
                    {
                        deliveryTargetXml = this.DownloadXmlFile( deliveryTargetXmlUrl );
                    }
                    catch (HttpException hex)
                    {
                        // A 404 becomes DeliveryTargetNotPublishedException and other HTTP errors
                        // become NetworkCommunicationException; either ends the check as a
                        // failure.
                        throw this.LogError( hex );
                    }

                    // The XML is verified before deserialization, so content whose signature does
                    // not match is never parsed.
                    Boolean signatureMatched = XmlSignatureVerifier.Verify( deliveryTargetXml );
                    if (false == signatureMatched)
                    {
                        throw new GeneralException( "Signature check failed." );
                    }

                    var deliveryTargetInfo = (CoreDeliveryTargetInfo)XmlSerializer.FromXml( new CoreDeliveryTargetInfo(), deliveryTargetXml );
                    // Targets in the COMPLETE or LEGACY state contribute no packages; for any
                    // other state each listed package's XML URL is built from its base URI,
                    // internal name and major and minor version.
                    if ((DeliveryTargetState.COMPLETE !=  deliveryTargetInfo.State) && (DeliveryTargetState.LEGACY != deliveryTargetInfo.State))
                    {
                        foreach (CoreDeliveryPackageInfo deliveryPackageInfo in deliveryTargetInfo.DeliveryPackages)
                        {
                            String deliveryPackageXmlUrl = converter.GetDeliveryPackageXmlUrl(deliveryPackageInfo.BaseUri, deliveryPackageInfo.InternalName, deliveryPackageInfo.MajorVersion, deliveryPackageInfo.MinorVersion);
                            deliveryPackageXmlUriList.Add(new Uri(deliveryPackageXmlUrl));
                        }
                    }
                }
            }

            List<DeliveryPackageDataReference> deliveryPackageDataReferences = new List<DeliveryPackageDataReference>();

            // With no packages, progress jumps straight to 95 and an empty list is returned; the
            // worker still calls the applicability handler with an empty list.
            if (0 == deliveryPackageXmlUriList.Count)
            {
                PostCheckForUpdatesProgressChanged( 95, asyncOperation );
                return deliveryPackageDataReferences;
            }

            int currentPercentage = 25;
            PostCheckForUpdatesProgressChanged( currentPercentage, asyncOperation );

            // Integer division splits 70 percentage points among the packages; with 3 packages
            // each step is 23, so progress goes 25, 48, 71, 94 and the remainder is never
            // reported.
            int packagePercentage = ( 70 / deliveryPackageXmlUriList.Count );
            foreach (Uri uri in deliveryPackageXmlUriList)
            {
                String deliveryPackageXml = this.DownloadXmlFile( uri.ToString() );
                Boolean signatureMatched = XmlSignatureVerifier.Verify( deliveryPackageXml );
                if (false == signatureMatched)
                {
                    throw new GeneralException( "Delivery Package signature check failed." );
                }

                DeliveryPackageData deliveryPackageData = (DeliveryPackageData)XmlSerializer.FromXml( new DeliveryPackageData(), deliveryPackageXml );

                var deliveryPackageDataReference = new DeliveryPackageDataReference();
                deliveryPackageDataReference.DeliveryPackageXml = deliveryPackageXml;
                deliveryPackageDataReference.DeliveryPackageData = deliveryPackageData;

                // Each package XML is written to the root data directory under the process folder,
                // Check and the attempt id, named by its unique id, before the version check, so a
                // package that then fails that check still leaves its file behind.
                String downloadDirectory = GetDeliveryPackageXmlDownloadDirectory( checkForUpdatesAttemptId );
                File.WriteAllText( Path.Combine(downloadDirectory, deliveryPackageData.GetUniqueId() + ".xml"), deliveryPackageXml );

                // Throws when this client assembly is older than the package requires, which
                // aborts the whole check.
                CheckVersionSupported( deliveryPackageData );

                deliveryPackageDataReferences.Add( deliveryPackageDataReference );

                // The compound assignment advances the running percentage before it is posted.
                PostCheckForUpdatesProgressChanged( currentPercentage += packagePercentage, asyncOperation );
            }

            return deliveryPackageDataReferences;
        }

        /// <summary>
        /// Returns rather than throws, and the caller throws the result. It logs the original
        /// exception and maps only HTTP 404 to DeliveryTargetNotPublishedException; any other
        /// status, or no status at all, becomes NetworkCommunicationException wrapping the
        /// original.
        /// </summary>
        public Exception LogError( HttpException httpEx )
        {
            sLogger.Error( httpEx );

            if (httpEx.HttpStatusCode != null)
            {
                var status = (HttpStatusCode)httpEx.HttpStatusCode;
                if (status == HttpStatusCode.NotFound)
                {
                    return new DeliveryTargetNotPublishedException( httpEx );
                }
            }

            return new NetworkCommunicationException( httpEx.Message, httpEx );
        }

        /// <summary>
        /// Keeps only packages whose DeliveryPackageType equals 'CustomUpdatePackage' ignoring
        /// case; any other type is logged as a warning and skipped, so an unknown type never fails
        /// the check. Input order is preserved.
        /// </summary>
        private List<CustomUpdatePackage> ConvertToCustomUpdatePackages( IEnumerable<DeliveryPackageDataReference> deliveryPackageDataReferences )
        {
            List<CustomUpdatePackage> customUpdatesList = new List<CustomUpdatePackage>();

            foreach (DeliveryPackageDataReference dpdr in deliveryPackageDataReferences)
            {
                String deliveryPackageType = dpdr.DeliveryPackageData.DeliveryPackageType;
                if (String.Compare( deliveryPackageType, "CustomUpdatePackage", StringComparison.OrdinalIgnoreCase ) != 0)
                {
                    sLogger.Warning( "Unsupported package type: '" + deliveryPackageType + "' Internal Name: '" + dpdr.DeliveryPackageData.InternalName + "'" );
                    continue;
                }

                CustomUpdatePackage customUpdatePackage = new CustomUpdatePackage( dpdr );
                customUpdatesList.Add( customUpdatePackage );
            }

            return customUpdatesList;
        }

        private static void CheckVersionSupported( DeliveryPackageData deliveryPackageData )
        {
            Version minimumSupportedClientVersion = new Version( deliveryPackageData.MinimumSupportedClientVersion );
            Version actualClientVersion = Assembly.GetExecutingAssembly().GetName().Version;

            if (actualClientVersion < minimumSupportedClientVersion)
            {
                throw new GeneralException( "Delivery package version not supported. Package indicates that the 'MinimumSupportedClientVersion' is: '" + minimumSupportedClientVersion + "', but the ESD client version is: '" + actualClientVersion + "'." );
            }
        }
        #endregion
        #endregion

        #region Download updates related methods

        /// <summary>
        /// Same role as InitializeCheckForUpdatesDelegates, for the download operation's two
        /// events.
        /// </summary>
        private void InitializeDownloadUpdatesDelegates()
        {
            //Initialize the delegate that will raise DownloadUpdatesProgressChanged event.
            this.mDownloadUpdatesProgressChangedEventRaiser = new SendOrPostCallback( RaiseDownloadUpdatesProgressChanged );

            //Initialize the delegate that will raise DownloadUpdatesCompleted event.
            this.mDownloadUpdatesCompletedEventRaiser = new SendOrPostCallback( RaiseDownloadUpdatesCompleted );
        }

        #region RaiseDownloadUpdatesProgressChanged and DownloadUpdatesProgressChanged

        private void RaiseDownloadUpdatesProgressChanged( Object operationState )
        {
            DownloadUpdatesProgressChangedEventArgs args = operationState as DownloadUpdatesProgressChangedEventArgs;
            OnDownloadUpdatesProgressChangedEvent( args );
        }

        private void OnDownloadUpdatesProgressChangedEvent( Object args )
        {
            EventHandler<DownloadUpdatesProgressChangedEventArgs> temp = this.DownloadUpdatesProgressChanged;
            if (null != temp)
            {
                temp( this, (DownloadUpdatesProgressChangedEventArgs)args );
            }
        }
        #endregion

        #region PostDownloadUpdatesProgressChanged
        /// <summary>
        /// Carries the percentage and an optional remaining time; null means no download rate was
        /// available when progress was reported.
        /// </summary>
        private void PostDownloadUpdatesProgressChanged( Int32 progressPercentage, TimeSpan? estimatedTimeRemaining, AsyncOperation asyncOperation )
        {
            DownloadUpdatesProgressChangedEventArgs progress =
                    new DownloadUpdatesProgressChangedEventArgs( progressPercentage, estimatedTimeRemaining, asyncOperation.UserSuppliedState );

            asyncOperation.Post( this.mDownloadUpdatesProgressChangedEventRaiser, progress );
        }
        #endregion

        #region RaiseDownloadUpdatesCompleted and PostDownloadUpdatesCompleted

        private void RaiseDownloadUpdatesCompleted( Object operationState )
        {
            DownloadUpdatesCompletedEventArgs completedArgs = operationState as DownloadUpdatesCompletedEventArgs;
            OnDownloadUpdatesCompletedEvent( completedArgs );
        }

        private void OnDownloadUpdatesCompletedEvent( Object args )
        {
            // As with check completion, IsBusy is already false when handlers run, so they may
            // start another operation.
            this.mIsBusy = false;
            EventHandler<DownloadUpdatesCompletedEventArgs> temp = this.DownloadUpdatesCompleted;
            if (null != temp)
            {
                temp( this, (DownloadUpdatesCompletedEventArgs)args );
            }
        }
        #endregion

        #region PostDownloadUpdatesSucceeded

        /// <summary>
        /// downloadDirectory is the top-level folder; each package's own subfolder has already been
        /// stored in its DownloadDirectory property.
        /// </summary>
        private void PostDownloadUpdatesSucceeded( ReadOnlyCollection<UpdatePackage> updatePackages, String downloadDirectory, AsyncOperation asyncOperation )
        {
            DownloadUpdatesCompletedEventArgs completedArgs =
                    new DownloadUpdatesCompletedEventArgs( updatePackages, downloadDirectory, asyncOperation.UserSuppliedState );

            // The asynchronous operation is completed.
            asyncOperation.PostOperationCompleted( this.mDownloadUpdatesCompletedEventRaiser, completedArgs );
        }
        #endregion

        #region PostDownloadUpdatesCanceled

        private void PostDownloadUpdatesCanceled( AsyncOperation asyncOperation )
        {
            DownloadUpdatesCompletedEventArgs completedArgs =
                    new DownloadUpdatesCompletedEventArgs( asyncOperation.UserSuppliedState );

            // The asynchronous operation is completed.
            asyncOperation.PostOperationCompleted( this.mDownloadUpdatesCompletedEventRaiser, completedArgs );
        }
        #endregion

        #region PostDownloadUpdatesFailed
        private void PostDownloadUpdatesFailed( Exception ex, AsyncOperation asyncOperation )
        {
            DownloadUpdatesCompletedEventArgs completedArgs =
                    new DownloadUpdatesCompletedEventArgs( ex, asyncOperation.UserSuppliedState );

            // The asynchronous operation is completed.
            asyncOperation.PostOperationCompleted( this.mDownloadUpdatesCompletedEventRaiser, completedArgs );
        }
        #endregion


        #region DownloadUpdatesWorker
        /// <summary>
        /// Body of a download run on a pool thread started by DownloadUpdatesAsync. For each
        /// package it creates a random subfolder under the top-level directory, downloads every
        /// file marked RequiredForDownload, verifies its signature and decompresses gzip files,
        /// then records the subfolder on the package. Progress is byte-based across all packages.
        /// On success it writes a .url shortcut to the top-level folder and posts 100 and the
        /// completion; any exception goes to CleanUpDownloadedFiles, which deletes the subfolders
        /// created so far.
        /// </summary>
        private void DownloadUpdatesWorker( Int32 downloadUpdatesAttemptId, ICollection<UpdatePackage> updatePackages, AsyncOperation asyncOperation )
        {
            String topLevelDownloadDirectory = null;
            List<String> packageDownloadDirectoryList = new List<String>();
            try
            {
                if (this.mCancelationPending) {
                    this.PostDownloadUpdatesCanceled(asyncOperation);  // Request is made quite probably by the user.
                    return;
                }


                // The total of declared DownloadableSizeInBytes is the progress denominator, so
                // progress is only as accurate as those declared sizes.
                Int64 totalBytesToDownload = GetUpdateCollectionDownloadSizeInBytes(updatePackages);
                Int64 totalBytesDownloaded = 0;


                //Set up top level download directory:
                if (string.IsNullOrEmpty(this.DownloadDirectory))
                {
                    // Without a caller-chosen directory, files go to a temp folder named after the
                    // current process; a leftover folder with that name is deleted first,
                    // discarding whatever an earlier download in this process put there.
                    topLevelDownloadDirectory = Path.Combine(Path.GetTempPath(), GetCurrentProcessUniqueId());
                    if (Directory.Exists(topLevelDownloadDirectory))
                    {
                        Directory.Delete(topLevelDownloadDirectory, true);
                    }
                }
                else
                {
                    // A caller-set directory is used as is and never deleted; only the per-package
                    // subfolders inside it may be removed after a failure.
                    topLevelDownloadDirectory = this.DownloadDirectory;
                }



                foreach (UpdatePackage updatePackage in updatePackages)
                {
                    // GetRandomFileName returns a name like 'abcdefgh.ijk'; dropping the dot gives
                    // an 11-character folder name, one per package.
                    String packageDownloadDirectory = Path.Combine(topLevelDownloadDirectory, Path.GetRandomFileName().Replace(".",""));
                    if (Directory.Exists(packageDownloadDirectory))
                    {
                        Directory.Delete(packageDownloadDirectory, true);
                    }

                    // Recorded before any file is written, so cleanup after an exception also
                    // covers a partly filled folder.
                    packageDownloadDirectoryList.Add(packageDownloadDirectory);

                    foreach (DeliveryPackageFileInfo dpfInfo in updatePackage.DeliveryPackageFileInfos)
                    {
                        if (dpfInfo.RequiredForDownload)
                        {
                            // Reset for each file because the client reports bytes downloaded for
                            // the current file; only the increase since its last report is added
                            // to the shared total.
                            long previousBytesDownloaded = 0;

                            HttpClientBase httpClient = this.GetHttpClient();
                            // Progress callback for this file's client; it captures the worker's
                            // running totals, and it also carries cancellation and the simulated
                            // error into the download.
                            httpClient.CancelableDownloadProgressChanged += ((object sender, CancelableDownloadProgressChangedEventArgs e) =>
                            {
                                // On cancellation it aborts the request and posts the canceled
                                // completion from inside the callback; the worker then returns
                                // when DownloadFile reports the request canceled.
                                if (mCancelationPending)
                                {
                                    e.Cancel = true;

                                    // A worker thread may get cancellation request while it is already too late and the operation has already completed.
                                    PostDownloadUpdatesCanceled(asyncOperation);
                                    return;
                                }

                                if (mSimulatedNetworkErrorRequested)
                                {
                                    this.mSimulatedNetworkErrorRequested = false;
                                    throw new NetworkCommunicationException("Simulated network error requested.");
                                }

                                // Example: with 1000 bytes in total, reports of 200 and then 500
                                // for one file add 200 and then 300, giving 20% and then 50%.
                                totalBytesDownloaded += (e.BytesDownloaded - previousBytesDownloaded);
                                previousBytesDownloaded = e.BytesDownloaded;

                                // Float division, then truncation to int: 999 of 1000 bytes gives
                                // 99.
                                int updateProgress = (int)(((float)totalBytesDownloaded / (float)totalBytesToDownload) * 100);

                                TimeSpan? estimatedTimeRemaining = null;
                                long bytesRemaning = totalBytesToDownload - totalBytesDownloaded;
                                float? downloadRate = HttpClient.DownloadRateInBytesPerSecond;
                                if (downloadRate != null)
                                {
                                    // Remaining seconds are bytes left divided by the rate,
                                    // truncated: 500 bytes left at 100 bytes per second gives 5
                                    // seconds. The rate comes from the static
                                    // HttpClient.DownloadRateInBytesPerSecond and may be null.
                                    long secondsToDownloadRemaining = (long)(bytesRemaning / downloadRate);
                                    estimatedTimeRemaining = new TimeSpan(0, 0, (int)secondsToDownloadRemaining);
                                }

                                PostDownloadUpdatesProgressChanged(updateProgress, estimatedTimeRemaining, asyncOperation);
                            });

                            String fullFileName = Path.Combine(packageDownloadDirectory, dpfInfo.FileName);
                            // Compressed files are saved with an added .gz so that the
                            // decompressed file can take the plain name in the same folder.
                            if (dpfInfo.IsCompressed)
                            {
                                fullFileName = fullFileName + ".gz";
                            }

                            bool requestCanceled;
                            httpClient.DownloadFile(dpfInfo.Url, fullFileName, out requestCanceled);
                            // A canceled request returns without posting anything here, because
                            // the progress callback has already posted the canceled completion.
                            if (requestCanceled)
                            {
                                return;     // A cancel request may be made quite probably by the user.
                            }

                            // The signature is checked on the file exactly as downloaded, which
                            // for compressed files is the .gz form, before any decompression.
                            var signatureVerified = this.VerifyFileSignature(fullFileName, dpfInfo.Signature);
                            if (!signatureVerified)
                            {
                                throw new GeneralException("Signature check failed.");
                            }

                            if (dpfInfo.IsCompressed)
                            {
                                String decompressedFullFileName = Path.Combine(packageDownloadDirectory, dpfInfo.FileName);
                                // The .gz file is left in place beside its decompressed copy.
                                CompressionUtilities.DecompressGZipFile(fullFileName, decompressedFullFileName);
                            }
                        }
                    }




                    // Tells the caller where this package's files are; it is set only after all of
                    // this package's required files have been downloaded and verified.
                    updatePackage.DownloadDirectory = packageDownloadDirectory;
                }

                // Writes an Internet Shortcut file under the Download folder for this process and
                // attempt, pointing at the top-level folder as a file URI.
                SaveDeliveryPackageContentDirectoryShortcut( GetDeliveryPackageContentLinkFileName( downloadUpdatesAttemptId ), new Uri(topLevelDownloadDirectory).ToString() );
                PostDownloadUpdatesProgressChanged( 100, TimeSpan.Zero, asyncOperation );

                //This line will post the event back to the main thread if this is a Windows Forms application; so UI updates can be made safely.
                var readOnlyUpdatePackages = new ReadOnlyCollection<UpdatePackage>( new List<UpdatePackage>( updatePackages ) );
                // The read-only list passed here is a new copy of updatePackages, so the
                // completion args do not change if the caller later changes its collection.
                this.PostDownloadUpdatesSucceeded( readOnlyUpdatePackages, topLevelDownloadDirectory, asyncOperation );

            } catch (Exception ex) {
                // Cleanup also decides whether the run ends as canceled or as failed.
                this.CleanUpDownloadedFiles( ex, packageDownloadDirectoryList, asyncOperation );
            }
        }


        /// <summary>
        /// Logs the exception when there is one, deletes each listed package folder that still
        /// exists, then posts a canceled completion if CancelAsync was called and otherwise a
        /// failed completion carrying ex. The top-level download directory itself is not removed.
        /// </summary>
        private void CleanUpDownloadedFiles( Exception ex, List<String> packageDownloadDirectoryList, AsyncOperation asyncOperation )
        {
            if (ex != null)
                sLogger.Error(ex);

            foreach (var packageDownloadDirectory in packageDownloadDirectoryList)
            {
                if (Directory.Exists(packageDownloadDirectory))
                {
                    Directory.Delete(packageDownloadDirectory, true);
                }
            }


            if (this.mCancelationPending)
            {
                this.PostDownloadUpdatesCanceled(asyncOperation);
                return;
            }

            this.PostDownloadUpdatesFailed(ex, asyncOperation);
        }

        /// <summary>
        /// Cleans up downloaded files when the downloader operation was not complete due to an exception.
        /// </summary>
        /// <param name="ex">The exception if any.</param>
        /// <param name="packageDownloadDirectoryList">List of package download directories.</param>
        /// <param name="asyncOperation">The async operation that raised the events.</param>
        /// <remarks>
        ///
        /// Public mainly for unit testing purposes.
        /// </remarks>
        public void CleanDownloadedFiles( Exception ex, List<String> packageDownloadDirectoryList, AsyncOperation asyncOperation )
        {
            this.CleanUpDownloadedFiles(ex, packageDownloadDirectoryList, asyncOperation);
        }


        /// <summary>
        /// Combines process name, id and start time, formatted with the invariant culture, into a
        /// folder name; the time pattern uses only digits and hyphens, and the start time keeps the
        /// name distinct when a process id is reused.
        /// </summary>
        private static String GetCurrentProcessUniqueId()
        {
            Process process = Process.GetCurrentProcess();
            return (process.ProcessName + "-" + process.Id + "-" + process.StartTime.ToString( "yyyy-MM-dd HH-mm-ss-fff", DateTimeFormatInfo.InvariantInfo ));
        }

        /// <summary>
        /// Builds the folder holding one check's package XML files (root data directory, process
        /// folder, Check, attempt id) and creates it if it is missing.
        /// </summary>
        private static String GetDeliveryPackageXmlDownloadDirectory( Int32 checkForUpdatesAttemptId )
        {
            String topLevelDownloadDirectory = Path.Combine( InstallDirectoryUtilities.GetRootDataDirectory(), GetCurrentProcessUniqueId() + @"\Check\" + checkForUpdatesAttemptId );
            InstallDirectoryUtilities.CreateDirectoryIfMissing( topLevelDownloadDirectory );
            return topLevelDownloadDirectory;
        }

        /// <summary>
        /// Path of the shortcut for one download attempt; for example, attempt 3 gives
        /// Download\3.url under the process folder. Its directory is created by
        /// SaveDeliveryPackageContentDirectoryShortcut, not here.
        /// </summary>
        private static String GetDeliveryPackageContentLinkFileName( Int32 downloadUpdatesAttemptId )
        {
            return Path.Combine( InstallDirectoryUtilities.GetRootDataDirectory(), GetCurrentProcessUniqueId() + @"\Download\" + downloadUpdatesAttemptId + ".url" );
        }

        /// <summary>
        /// Writes the two-line Internet Shortcut format, overwriting any existing file because
        /// append is false.
        /// </summary>
        private static void SaveDeliveryPackageContentDirectoryShortcut( String fileName, String embeddedUrl )
        {
            String directoryName = new FileInfo( fileName ).DirectoryName;

            InstallDirectoryUtilities.CreateDirectoryIfMissing( directoryName );

            using (StreamWriter writer = new StreamWriter( fileName, false ))
            {
                writer.WriteLine( "[InternetShortcut]" );
                writer.WriteLine( "URL=" + embeddedUrl );
            }
        }

        /// <summary>
        /// Throws through ParamValidator when a file has no signature data; otherwise it picks a
        /// verifier by the signature's algorithm name and key id and checks the file against the
        /// signature value.
        /// </summary>
        private Boolean VerifyFileSignature( String fullFileName, SignatureData signature )
        {
            ParamValidator.CheckIsNotNull( signature, "signature" );

            IAsymmetricSignatureVerifier asymmetricSignatureVerifier = AsymmetricSignatureVerifierFactory.CreateAsymmetricSignatureVerifier( SignatureAlgorithmEnum.Parse( signature.Algorithm, true ), signature.KeyId );
            return asymmetricSignatureVerifier.VerifyFileSignature( fullFileName, signature.Value );
        }
        #endregion
        #endregion
    }
}
