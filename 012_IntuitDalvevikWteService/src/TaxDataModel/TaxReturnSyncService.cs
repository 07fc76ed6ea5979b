/*
 * Coordinates listing, downloading, opening, saving, deleting and version-checking tax returns
 * against a cloud data store, and keeps a local-to-cloud link for each return. Services are
 * resolved through Factory.Ioc, and the host application is driven through ServiceMediator
 * commands (open, save, close, alert) and events (progress, save completed). A typical cloud call
 * authenticates first, shows progress, calls ITaxReturnDataStore, turns failures into a log entry
 * plus an alert, and closes progress; failures come back as null or false instead of exceptions,
 * apart from argument checks. The TaxReturnSyncMappingProvider is the shared state: it ties a
 * local return's ID and file path to a cloud key and version, and it is read and updated by open,
 * save, delete, sync and the save-completed handler. Opening a return needs a set order: close the
 * active return, download, open natively, then save locally so the mapping can capture the new ID
 * and path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.CloudStore;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Service for full TaxReturnSync experience. This interface is the one-stop shop for Listing, Opening, Saving and Deleting tax returns in the cloud.
    /// </summary>
    public class TaxReturnSyncService : ITaxReturnSync
    {
        #region constants

        /// <summary>
        /// Shown and logged when the data store returns a non-success result for listing,
        /// downloading or deleting; the download path appends the return key to the logged copy
        /// only.
        /// </summary>
        private const string NetworkErrorMessage = "Unable to access the Cloud.\nPlease check your network connection and try again.";

        /// <summary>
        /// Used when an upload returns neither SUCCESS nor VERSIONCONFLICT, or when an exception
        /// other than the entitlement and data-store types is caught, in both the normal and the
        /// overwrite upload paths.
        /// </summary>
        private const string SaveErrorMessage = "Save to Cloud didn't work.\nIt's probably a temporary connection issue. Please try again later.";

        #endregion

        #region public properties

        /// <summary>
        /// Serialization of TaxReturnSyncMapping object to and fro a json file
        /// </summary>
        public TaxReturnSyncMappingProvider MappingProvider { get; set; }

        #endregion

        #region .ctor

        /// <summary>
        /// Creates the mapping provider and subscribes OnTaxReturnSaved, so that native saves that
        /// finish later can fill in local file paths on existing mappings.
        /// </summary>
        public TaxReturnSyncService()
        {
            // All mapping lookups and updates in this class go through this property, so a
            // replacement set through the public setter changes where every link is read from and
            // written to.
            MappingProvider = new TaxReturnSyncMappingProvider();
            ServiceMediator.EventMediator.Subscribe(ServiceEvents.TaxReturnSaved, OnTaxReturnSaved);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns true at once when the user is already signed in for the scope; otherwise shows
        /// the sign-in dialog and returns its result. If no authentication service is available, it
        /// returns false without prompting, so the calling operation aborts. List, download and
        /// delete use REGISTER_INFORMATION; uploads use SAVE_TO_CLOUD.
        /// </summary>
        private bool Authenticate(ScopeType scopeType)
        {
            bool authenticated = false;
            LogInfo("TaxReturnSyncService::Authenticate() == > Authenticating user..");
            IAuthentication authService = Factory.Ioc.Resolve<IAuthentication>();
            if (authService != null)
            {
                if (!authService.IsUserSignedIn(scopeType))
                {
                    authenticated = authService.ShowSignInDialog(scopeType, "");
                }
                else
                {
                    authenticated = true;
                }
            }

            LogInfo(string.Format("TaxReturnSyncService::Authenticate() ==> Authentication success? {0}", authenticated));
            return authenticated;
        }

        /// <summary>
        /// Get a list of all tax returns
        /// </summary>
        /// <returns></returns>
        /// <seealso cref="T:Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxReturnInfo" />
        public async Task<IList<TaxReturnInfo>> ListTaxReturnsAsync()
        {
            // ShowProgress closes any progress already showing before publishing, so the later
            // "Getting..." message replaces this one instead of stacking on it.
            ShowProgress("Connecting you to the TurboTax Cloud...");
            // When sign-in fails the progress shown above is closed and null is returned;
            // callers treat null as "not listed".
            if (!Authenticate(ScopeType.REGISTER_INFORMATION))
            {
                CloseProgress();
                return null;
            }

            // Begins as an empty list. The success branch swaps in the store's list, and the
            // non-success and entitlement branches set it to null, which SyncWithCloudCopyAsync
            // treats as a failed listing.
            IList<TaxReturnInfo> taxReturns = new List<TaxReturnInfo>();

            ShowProgress("Getting your tax returns...");
            LogInfo("TaxReturnSyncService::ListTaxReturnsAsync() ==> Retrieving the list of tax returns from cloud");

            try
            {
                // ConfigureAwait(false) lets the rest of the method, including alerts and
                // CloseProgress, continue without returning to the caller's synchronization
                // context.
                ListTaxReturnsResponse response = await Factory.Ioc.Resolve<ITaxReturnDataStore>().ListTaxReturnsAsync().ConfigureAwait(false);
                if (response.Result == ListTaxReturnsResult.SUCCESS)
                {
                    taxReturns = response.ReturnList;
                    LogInfo(string.Format("TaxReturnSyncService::ListTaxReturnsAsync() => Number of tax returns in the cloud: {0}", taxReturns.Count));
                }
                else
                {
                    LogError(NetworkErrorMessage);
                    ShowErrorMessage(NetworkErrorMessage);
                    taxReturns = null;
                }
            }
            catch (EntitlementRuleException openException)
            {
                LogError("User is not entiteled to perform this operation with TurboTax Cloud", openException);
                ShowErrorMessage(openException.Message);
                taxReturns = null;
            }
            catch (DataStoreException dataStoreException)
            {
                LogError("An error occurred while retrieving the list of tax returns from TurboTax Cloud.", dataStoreException);
                ShowErrorMessage(dataStoreException.Message);
            }
            catch (Exception ex)
            {
                LogError("An error occurred while retrieving the list of tax returns from TurboTax Cloud.", ex);
                ShowErrorMessage(DataStoreConstants.GenericNetworkErrorMessage);
            }

            // Each catch block handles its exception and falls through, so this close runs on the
            // success path and on every caught failure.
            CloseProgress();
            return taxReturns;
        }

        /// <summary>
        ///  Get a specific tax return 
        /// </summary>
        /// <param name="taxReturnKey"></param>
        /// <returns></returns>
        /// <seealso cref="T:Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxReturnDocument" />
        public async Task<TaxReturnDocument> GetTaxReturnAsync(string taxReturnKey)
        {
            // A missing key throws before any sign-in or progress UI. This differs from the other
            // failures here, which return null.
            if (string.IsNullOrEmpty(taxReturnKey))
            {
                throw new ArgumentNullException("taxReturnKey", "taxReturnKey param is empty/null");
            }

            // Sign-in is checked before the download; if it is declined, the connecting progress
            // is closed and null is returned with no alert.
            ShowProgress("Connecting you to the TurboTax Cloud..");
            if (!Authenticate(ScopeType.REGISTER_INFORMATION))
            {
                CloseProgress();
                return null;
            }

            // Stays null on every failure branch, so a null return means the user has already seen
            // an alert or declined sign-in.
            TaxReturnDocument taxDoc = null;
            LogInfo(string.Format("TaxReturnSyncService::GetTaxReturnAsync() ==> Downloading the tax return with key '{0}' from cloud", taxReturnKey));

            try
            {
                ShowProgress("Downloading the tax return...");
                GetTaxReturnResponse response = await Factory.Ioc.Resolve<ITaxReturnDataStore>().GetTaxReturnAsync(taxReturnKey).ConfigureAwait(false);
                if (response.Result == ListTaxReturnsResult.SUCCESS)
                {
                    taxDoc = response.TaxReturnDocument;
                }
                else
                {
                    // The key is added only to the log; the user sees the generic network message.
                    LogError(string.Format(NetworkErrorMessage + " TaxReturnKey: {0}", taxReturnKey));
                    ShowErrorMessage(NetworkErrorMessage);
                }
            }
            catch (EntitlementRuleException openException)
            {
                LogError("User is not entiteled to perform this operation with TurboTax Cloud", openException);
                ShowErrorMessage(openException.Message);
            }
            catch (DataStoreException dataStoreException)
            {
                LogError(string.Format("An error occurred while downloading the tax return from TurboTax Cloud. TaxReturnKey: {0}", taxReturnKey), dataStoreException);
                ShowErrorMessage(dataStoreException.Message);
            }
            catch (Exception ex)
            {
                LogError(string.Format("An error occurred while downloading the tax return from TurboTax Cloud. TaxReturnKey: {0}", taxReturnKey), ex);
                ShowErrorMessage("Unable to download from Cloud.\nIt's probably a temporary connection issue. Please try again later.");
            }
            finally
            {
                // The finally block closes the download progress on every exit from the try, so
                // the indicator is gone before the caller opens the document.
                CloseProgress();
            }

            return taxDoc;
        }

        /// <summary>
        /// Opens a cloud return in the application. It validates the key (sending a failure metric,
        /// then throwing, if empty), closes the active return, downloads through GetTaxReturnAsync
        /// and hands the document to OpenTaxReturnInternal. It returns the document only when the
        /// native open succeeded. It returns null when the close is refused, the download yields
        /// nothing or the open fails.
        /// </summary>
        public async Task<TaxReturnDocument> OpenTaxReturnAsync(string taxReturnKey)
        {
            LogInfo("TaxReturnSyncService::OpenTaxReturnAsync() ==> Enter. TaxReturnKey: " + taxReturnKey);
            if (string.IsNullOrEmpty(taxReturnKey))
            {
                // The metric is sent before the throw so the empty-key failure is recorded even
                // though the exception reaches the caller.
                CloudStoreService.SendSimpleCloudMetrics("RestoreFromCloudFailure", "TaxReturnKeyEmptyError", this);
                throw new ArgumentNullException("taxReturnKey", "taxReturnKey param is empty/null");
            }

            // The initial true is overwritten at once by the close result; false means the user
            // cancelled or the save before closing failed.
            bool closeStatus = true;
            closeStatus = CloseCurrentReturn(taxReturnKey);

            if (!closeStatus)
            {
                // current return could not be closed (unable to save or user willfully cancelled closing the return)
                return null;
            }

            //download the return to be opened
            TaxReturnDocument taxReturnDoc = await GetTaxReturnAsync(taxReturnKey).ConfigureAwait(false);

            // GetTaxReturnAsync has already alerted the user on its failure paths; this adds a
            // metric that carries the key, and a log entry.
            if (taxReturnDoc == null)
            {
                CloudStoreService.SendComplexCloudMetrics("RestoreFromCloudFailure", "NullTaxReturnDocumentError", taxReturnKey, string.Empty, this);
                LogError("TaxReturnSyncService.OpenTaxReturnAsync() ==> taxReturnDoc returned by GetTaxReturnAsync is null. TaxReturnKey: " + taxReturnKey);
                return null;
            }

            //now try opening it
            bool openStatus = OpenTaxReturnInternal(taxReturnDoc);
            // The caller gets the document only on success, so a non-null result means the return
            // is now open and saved locally.
            var openedDocument = openStatus ? taxReturnDoc : null;
            if (openStatus)
            {
                // Runs after OpenTaxReturnInternal has saved the opened return, so SendMetrics
                // reads the ID of that newly opened project.
                SendMetrics(taxReturnKey);
            }

            LogInfo("TaxReturnSyncService::OpenTaxReturnAsync() ==> Exit. OpenSuccess? " + openStatus);
            return openedDocument;
        }

        /// <summary>
        /// Helper Method to Send Metrics after Restore from Cloud Opertion Success
        /// </summary>
        /// <param name="CloudKey">Cloud Key of the Return</param>
        private void SendMetrics(String CloudKey)
        {
            // Stays empty when TryResolve finds no data model service, and the metric is then sent
            // with an empty local ID.
            String LocalId = string.Empty;
            ITaxDataModelService taxDataModelService = Factory.Ioc.TryResolve<ITaxDataModelService>();
            if (taxDataModelService != null)
            {
                LocalId = taxDataModelService.ActiveTaxReturnProject.Id;
            }
            CloudStoreService.SendComplexCloudMetrics("RestoreFromCloudSuccess", "FileOpenSuccess", CloudKey, LocalId, this);
        }

        /// <summary>
        /// Opens a downloaded document through the native OpenTaxReturnDocument command, then saves
        /// it locally as TaxML and records the cloud link in the mapping. It returns false for a
        /// null document, or when the handler reports failure or throws, after showing an error.
        /// Otherwise it returns true once the save and the mapping update have been issued.
        /// </summary>
        private bool OpenTaxReturnInternal(TaxReturnDocument taxReturnDoc)
        {
            if (taxReturnDoc == null)
            {
                return false;
            }

            // Starts true but is overwritten by the handler result. If the handler throws, the
            // value is set to false, so the save and mapping steps below are skipped.
            bool returnValue = true;

            // Close the current return. 
            CloseCurrentReturn(taxReturnDoc.TaxReturnInfo.Key);

            // Progress is shown only around the native open; the finally block below closes it
            // before any error alert appears.
            ShowProgress("Opening the return...");

            // Now call native handler for restore.
            try
            {
                // The command result is unboxed to bool, so a null or non-bool result throws
                // inside this try and is caught as an open failure.
                returnValue = (bool)ServiceMediator.CommandMediator.Publish(
                    ServiceCommands.OpenTaxReturnDocument,
                    this,
                    new OpenTaxReturnDocumentEventArgs
                    {
                        TaxReturnDocument = taxReturnDoc
                    });
            }
            catch (Exception ex)
            {
                LogError("TaxReturnSync::OpenTaxReturnInternal() ==> OpenTaxReturnHandler threw exception. Check native logs for potential errors reported by TPS", ex);
                returnValue = false;
            }
            finally
            {
                CloseProgress();
            }

            if (!returnValue)
            {
                ShowErrorMessage("An error occurred while opening the downloaded tax return. Make sure you have chosen a formset-compatible tax return and try again.");
                LogError("TaxReturnSync::OpenTaxReturnInternal() ==> OpenTaxReturnHandler returned failure. Check native logs for potential errors reported by TPS");
                return false;
            }

            // if the tax return has the same ID and path as it had when it was synced last, save silently. otherwise ask for a new path.
            bool saveAs = true;
            // Read after the open command, so this is the project that was just opened from the
            // download.
            var currentTaxReturn = Factory.Ioc.Resolve<ITaxDataModelService>().ActiveTaxReturnProject;
            // The mapping is looked up by the downloaded cloud key to find where this return was
            // last saved on this machine.
            var syncMapping = MappingProvider.GetMappingByCloudID(taxReturnDoc.TaxReturnInfo.Key);
            // Example: a mapping whose LocalFilePath still exists on disk sets saveAs to false and
            // the save writes to that file without asking. With no mapping, an empty path or a
            // deleted file, saveAs stays true and the save receives the cloud name as
            // TargetFileName.
            if (syncMapping != null && !string.IsNullOrEmpty(syncMapping.LocalFilePath) && System.IO.File.Exists(syncMapping.LocalFilePath))
            {
                saveAs = false;
                // Setting PersistenceName before the save command points the native save at the
                // mapped file.
                currentTaxReturn.PersistenceName = syncMapping.LocalFilePath;
            }

            // update cfp manifest fields before native save
            UpdateCFPManifestFields(taxReturnDoc.TaxReturnInfo);

            // save the currently opened returnsilently - this updates the Id and path of the opened return and causes sync mapping to update via event handler
            ServiceMediator.CommandMediator.Publish(
                ServiceCommands.SaveCurrentTaxReturn,
                this,
                new SaveTaxReturnDocumentEventArgs
                {
                    SaveAsFormat = TaxDocumentFormat.TaxML,
                    TargetFileName = taxReturnDoc.TaxReturnInfo.Name,
                    TaxReturn = currentTaxReturn,
                    SaveAs = saveAs
                });

            // update sync mapping with new ID and path                        
            var savedTaxReturn = Factory.Ioc.Resolve<ITaxDataModelService>().ActiveTaxReturnProject;
            // Reads the active project again after the save command so the mapping is built from
            // the project as it stands after saving, not from the reference taken before it.
            MappingProvider.UpdateMapping(savedTaxReturn, taxReturnDoc.TaxReturnInfo);

            // Always true at this point, because a failed open returned false above.
            return returnValue;
        }

        /// <summary>
        /// Asks the host to close the active return. It returns true when there is none or when the
        /// close command succeeds, and false when the command reports failure. If the active return
        /// is the local copy mapped to the cloud key about to be opened, it is closed without a
        /// save prompt.
        /// </summary>
        private bool CloseCurrentReturn(string cloudIDOfTaxReturnToOpen)
        {
            var currentTaxReturn = Factory.Ioc.Resolve<ITaxDataModelService>().ActiveTaxReturnProject;
            if (currentTaxReturn == null)
            {
                return true;
            }

            // check if current tax return is the same one we're about to open - if yes, close without saving
            bool saveSilently = false;
            var mapping = MappingProvider.GetMappingByCloudID(cloudIDOfTaxReturnToOpen);
            // Example: if the mapping for cloud key K records LocalID L and the active return's Id
            // is L, the close skips the prompt. If there is no mapping or the Id differs, the user
            // is asked whether to save.
            if (mapping != null && currentTaxReturn.Id == mapping.LocalID)
            {
                saveSilently = true;
            }

            LogInfo(string.Format("TaxReturnSyncService::CloseCurrentReturn ==> Enter. saveSilently = {0}; TaxReturnID of cloud return = {1}", saveSilently, cloudIDOfTaxReturnToOpen));

            // Published directly with Manual false instead of through ShowProgress, so an existing
            // progress display is not closed first. This method does not close it; a later
            // ShowProgress call closes it when ProgressManager reports progress showing.
            ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, this, new ProgressEventArgs("TaxReturnSync", "Closing the active tax return", true) { Manual = false });

            // publish close event
            var result = (bool)ServiceMediator.CommandMediator.Publish(ServiceCommands.CloseCurrentTaxReturn, this, new CloseTaxReturnDocumentEventArgs
            {
                CloseWithoutPromptingForSave = saveSilently,
                IsTaxMLReturn = true
            });

            // The command result is unboxed to bool here without a try, so a null result would
            // raise an exception to OpenTaxReturnAsync instead of returning false.
            if (!result)
            {
                LogError("TaxReturnSyncService::CloseCurrentReturn ==> Failed to close the active tax return");
                return false;
            }

            return true;
        }

        /// <returns>
        /// Tax Return Info
        /// </returns>
        /// <remarks>
        /// description: Save Current Tax Return 
        /// </remarks>
        public async Task<TaxReturnInfo> SaveCurrentTaxReturnAsync()
        {
            // Delegates with the flag set to false; the overload below takes the same path either
            // way.
            return await SaveCurrentTaxReturnAsync(false);
        }

        /// <summary>
        /// Uploads the active return. It signs in for SAVE_TO_CLOUD and checks that the signed-in
        /// user matches the account stored with the file. It then saves locally, builds a
        /// TaxReturnDocument from the mapping and the current TaxML, and uploads through
        /// SaveTaxReturnAsync. On success it updates the manifest fields, saves locally again and
        /// refreshes the mapping. It returns null on declined sign-in, an account mismatch, missing
        /// info or TaxML, or a failed or declined upload.
        /// </summary>
        public async Task<TaxReturnInfo> SaveCurrentTaxReturnAsync(bool isExperimentInvoked)
        {
            LogInfo("TaxReturnSyncService::SaveCurrentTaxReturnAsync() ==> Enter");

            if (!Authenticate(ScopeType.SAVE_TO_CLOUD))
            {
                return null;
            }

            var authService = Factory.Ioc.Resolve<IAuthentication>();
            // An empty stored account name skips the comparison, so files without a stored account
            // can be uploaded by any signed-in user.
            var currentIamAccName = TaxContainerPersistenceService.Instance.GetIamAccountName();
            // The comparison ignores case, so "UserA" and "usera" match; any other difference
            // shows the alert and stops the upload.
            if (!string.IsNullOrEmpty(currentIamAccName) && string.Compare(authService.GetCurrentUserId(), currentIamAccName, StringComparison.OrdinalIgnoreCase) != 0)
            {
                ServiceMediator.CommandMediator.Publish(
                    ServiceCommands.AlertPrompt,
                    this, new AlertEventArgs(
                        string.Format("Our records show a different email/user ID used by you for saving this tax file with the password compared to what you have entered now for saving to cloud. Kindly change your email/user ID to {0} and try again.", currentIamAccName),
                        MessageBoxButtons.OK, MessageBoxIcon.None)
                    {
                        Caption = "TurboTax - Secure Login"
                    });
                // The scope is signed out before returning null, so the user is not left signed in
                // under the mismatched account.
                authService.SignOut(ScopeType.SAVE_TO_CLOUD, null);
                return null;
            }

            // save silently and get the ID and path of the current tax return
            // for the save and sync to succeed, mapping must have the last saved ID and path
            // ID is guaranteed to be the same if the tax return is a resumed one
            // path may be different for two tax returns with the same name in different locations. so we check path also to determine resumed
            ServiceMediator.CommandMediator.Publish(
                ServiceCommands.SaveCurrentTaxReturn,
                this,
                new SaveTaxReturnDocumentEventArgs());

            // Remains null unless the upload succeeds, which also gates the manifest, local save
            // and mapping updates below.
            TaxReturnInfo savedTaxReturn = null;
            // Resolved after the local save command, so its Id and persistence name reflect that
            // save.
            var currentTaxReturn = Factory.Ioc.Resolve<ITaxDataModelService>().ActiveTaxReturnProject;

            LogInfo("TaxReturnSyncService::SaveCurrentTaxReturnAsync() ==> Building TaxReturnInfo and TaxML data from TaxReturnProject ...");
            // Convert TaxReturnProject to TaxReturnInfo
            TaxReturnInfo taxReturnInfo = ConvertToTaxReturnInfo(currentTaxReturn);
            // Get TaxML
            string taxML = Factory.Ioc.Resolve<ITaxDocument>().GetTaxML();

            // Both values are required; if either is missing, nothing is uploaded and null is
            // returned without an alert.
            if (taxReturnInfo != null && !string.IsNullOrEmpty(taxML))
            {
                //Wrap in TaxReturnDocument
                TaxReturnDocument taxReturnDoc = new TaxReturnDocument
                {
                    TaxReturnInfo = taxReturnInfo,
                    TaxMLData = taxML
                };
                //save tax return to the cloud
                savedTaxReturn = await SaveTaxReturnAsync(taxReturnDoc).ConfigureAwait(false);
                // On success, the manifest fields are updated before the second local save
                // command, and the mapping then records the new cloud key and version. On null, no
                // local state changes, so the mapping keeps the previous version for later
                // comparisons.
                if (savedTaxReturn != null)
                {
                    // update cfp manifest fields after save success
                    UpdateCFPManifestFields(savedTaxReturn);

                    // update state to succeeded
                    ServiceMediator.CommandMediator.Publish(
                        ServiceCommands.SaveCurrentTaxReturn,
                        this,
                        new SaveTaxReturnDocumentEventArgs());

                    //update/indicate that it is in sync with the cloud
                    MappingProvider.UpdateMapping(currentTaxReturn, savedTaxReturn);
                }
            }

            LogInfo("TaxReturnSyncService::SaveCurrentTaxReturnAsync() ==> Exit");
            return savedTaxReturn;
        }

        /// <summary>
        /// Save a tax return to the cloud.  Tax return may be one previously downloaded (TaxReturnInfo.Key is not empty)
        /// or a new one (TaxReturnInfo.Key is empty). If tax return is in the cloud and is being updated, it is advised
        /// to save the current tax return state first by calling ITaxReturnSyncService.SaveCurrentTaxReturnAsync().
        /// </summary>
        /// <remarks>
        /// description: Save Tax Return to Cloud
        /// </remarks>
        /// <returns>
        /// Tax Return Info or Null
        /// </returns>
        public async Task<TaxReturnInfo> SaveTaxReturnAsync(TaxReturnDocument taxReturnDoc)
        {
            LogInfo("TaxReturnSyncService::SaveTaxReturnAsync() ==> Enter");

            // Only a null document is rejected here; the key is read from TaxReturnInfo on the
            // next log line.
            if (taxReturnDoc == null)
            {
                throw new ArgumentException("Input param taxReturnDoc is null");
            }

            LogInfo("TaxReturnSyncService::SaveTaxReturnAsync() ==> taxReturnDoc.Key: " + taxReturnDoc.TaxReturnInfo.Key);

            // Sign-in comes before the progress is shown, so a declined sign-in returns null with
            // nothing to close.
            if (!Authenticate(ScopeType.SAVE_TO_CLOUD))
            {
                return null;
            }

            TaxReturnInfo savedTaxReturn = null;
            ShowProgress("Saving your return to the TurboTax Cloud...");

            try
            {
                // One resolved store instance serves both the create and the update branch.
                ITaxReturnDataStore dataStoreService = Factory.Ioc.Resolve<ITaxReturnDataStore>();

                // if key is empty - we are creating a new tax return. if nonmepty, we are updating an existing tax return
                if (String.IsNullOrEmpty(taxReturnDoc.TaxReturnInfo.Key))
                {
                    // An empty key means the return has no mapping yet; ConvertToTaxReturnInfo
                    // produces an empty key for unmapped projects.
                    LogInfo("TaxReturnSyncService::SaveTaxReturnAsync() ==> Creating new tax return since the cloud id is empty");
                    // Creation returns the stored info directly, with no result code; its failures
                    // arrive as exceptions handled below.
                    savedTaxReturn = await dataStoreService.CreateTaxReturnAsync(taxReturnDoc);
                }
                else
                {
                    LogInfo("TaxReturnSyncService::SaveTaxReturnAsync() ==> Uploading to existing tax return since the cloud id is not empty");
                    // No version is passed as the second argument here, unlike
                    // OverwriteCloudCopyAsync, which passes the conflicting cloud version.
                    SaveTaxReturnResponse response = await dataStoreService.SaveTaxReturnAsync(taxReturnDoc, string.Empty).ConfigureAwait(false);

                    // Only SUCCESS and VERSIONCONFLICT are handled specially; any other result
                    // falls through to the generic save alert.
                    if (response.Result == TaxReturnSaveResult.SUCCESS)
                    {
                        savedTaxReturn = response.ReturnInfo;
                        LogInfo(string.Format("TaxReturnSyncService::SaveTaxReturnAsync() ==> Save succeeded. TaxReturn Key: {0}", savedTaxReturn.Key));
                    }
                    else if (response.Result == TaxReturnSaveResult.VERSIONCONFLICT)
                    {
                        LogInfo(string.Format("TaxReturnSyncService::SaveTaxReturnAsync() ==> VersionConflict detected. Start resolving..."));
                        // The response's ReturnInfo is treated as the latest cloud copy. The
                        // resolver asks the user and returns null if they decline or the overwrite
                        // fails.
                        savedTaxReturn = await ResolveVersionConflictAsync(taxReturnDoc, response.ReturnInfo).ConfigureAwait(false);
                        if (savedTaxReturn != null)
                        {
                            LogInfo(string.Format("TaxReturnSyncService::SaveTaxReturnAsync() ==> VersionConflict resolved. Resolved TaxReturn Version: {0}; ", savedTaxReturn.Version));
                        }
                    }
                    else
                    {
                        LogError("An error occurred while saving the tax return to TurboTax Cloud. Return value from ITaxreturnDataStoreService.SaveTaxReturnAsync = " + response.Result);
                        ShowErrorMessage(SaveErrorMessage);
                    }
                }

            }
            catch (EntitlementRuleException entitlementRuleException)
            {
                LogError("User is not entiteled to perform this operation with TurboTax Cloud", entitlementRuleException);
                ShowErrorMessage(entitlementRuleException.Message);
            }
            catch (DataStoreException dataStoreException)
            {
                LogError("An error occurred while saving the tax return to TurboTax Cloud.", dataStoreException);
                ShowErrorMessage(dataStoreException.Message);
            }
            catch (Exception ex)
            {
                LogError("An error occurred while saving the tax return to TurboTax Cloud.", ex);
                ShowErrorMessage(SaveErrorMessage);
            }

            // Runs after the try and catches on every handled path, including after the overwrite
            // path, which opens and closes its own progress.
            CloseProgress();
            LogInfo("TaxReturnSyncService::SaveTaxReturnAsync() ==> Exit");
            return savedTaxReturn;
        }

        // resolve a version conflict while saving to cloud - check with cloud for the latest version and save if required
        private async Task<TaxReturnInfo> ResolveVersionConflictAsync(TaxReturnDocument localCopyTaxReturnDoc, TaxReturnInfo latestCloudCopy)
        {
            // Stays null for a missing cloud copy, a missing or unparseable version, a "No"
            // answer, or any prompt result other than Yes.
            TaxReturnInfo resolvedReturnInfo = null;

            // Without a cloud version there is nothing to show the user or overwrite against, so
            // null is returned with no prompt.
            if (latestCloudCopy != null && !string.IsNullOrEmpty(latestCloudCopy.Version))
            {
                LogInfo(string.Format("TaxReturnSyncService::OverwriteCloudCopyAsync() ==> Enter. TaxReturn Key: {0}; LocalCopyTaxReturnDoc.Version = {1}; latestCloudCopy.Version = {2}",
                    localCopyTaxReturnDoc.TaxReturnInfo.Key,
                    localCopyTaxReturnDoc.TaxReturnInfo.Version,
                    latestCloudCopy.Version));

                DateTime latestVersionTime;
                // The cloud version must parse as a DateTime to be shown in the prompt; if parsing
                // fails, null is returned with no alert.
                if (!DateTime.TryParse(latestCloudCopy.Version, out latestVersionTime))
                {
                    return null;
                }

                // The prompt shows the cloud upload time as abbreviated weekday, month, day and
                // year, plus the short time, in the current culture.
                var message = string.Format("A more recent version of this tax return was uploaded to the TurboTax Cloud on {0} at {1}.\n\nDo you want to overwrite it?\n\n",
                    latestVersionTime.ToString("ddd MMM d yyyy"),
                    latestVersionTime.ToShortTimeString());
                // The Tag marks this prompt as the overwrite confirmation. If the command does not
                // return AlertEventArgs, the cast gives null and nothing is saved.
                var promptResult = ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(message, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)
                { Tag = "UserConfirmation_OverwriteCloudCopy" }) as AlertEventArgs;

                if (promptResult != null)
                {
                    // Only Yes leads to an upload; No and any other dialog result leave the result
                    // null.
                    switch (promptResult.Result)
                    {
                        case DialogResult.Yes:
                            // Yes overwrites the cloud copy with the local document, using the
                            // conflicting version taken from the cloud copy.
                            LogInfo("TaxReturnSyncService::ResolveVersionConflictAsync() ==> User chose YES to overwrite cloud copy");
                            // User says overwrite the cloud copy
                            resolvedReturnInfo = await OverwriteCloudCopyAsync(localCopyTaxReturnDoc, latestCloudCopy).ConfigureAwait(false);
                            break;
                        // Declining leaves the cloud copy untouched and the caller receives null.
                        case DialogResult.No:
                            LogInfo("TaxReturnSyncService::ResolveVersionConflictAsync() ==> User chose NO to overwrite cloud copy");
                            break;
                    }
                }
            }

            LogInfo("TaxReturnSyncService::ResolveVersionConflictAsync() ==> Exit");
            return resolvedReturnInfo;
        }

        /// <summary>
        /// Signs in again for SAVE_TO_CLOUD and uploads the local document, passing the cloud
        /// copy's version. It returns the stored info on SUCCESS. Any other result, including a
        /// second conflict, or any exception shows an alert and returns null. A declined sign-in
        /// returns null with no alert.
        /// </summary>
        private async Task<TaxReturnInfo> OverwriteCloudCopyAsync(TaxReturnDocument localCopyTaxReturnToSave, TaxReturnInfo cloudCopyToSkip)
        {
            // Both arguments are dereferenced here; ResolveVersionConflictAsync calls this only
            // after checking that the cloud copy and its version are present.
            LogInfo(string.Format("TaxReturnSyncService::OverwriteCloudCopyAsync() ==> Enter. TaxReturn Key: {0}; LocalCopyTaxReturnToSave.Version = {1}; CloudCopyToSkip.Version = {2}",
                localCopyTaxReturnToSave.TaxReturnInfo.Key,
                localCopyTaxReturnToSave.TaxReturnInfo.Version,
                cloudCopyToSkip.Version));
            TaxReturnInfo forceSavedTaxReturn = null;
            if (Authenticate(ScopeType.SAVE_TO_CLOUD))
            {
                try
                {
                    ShowProgress("Overwriting the cloud copy...");
                    // The cloud copy's version is passed where the normal upload passes an empty
                    // string, and this is what separates an overwrite from a plain save.
                    SaveTaxReturnResponse response = await Factory.Ioc.Resolve<ITaxReturnDataStore>()
                        .SaveTaxReturnAsync(localCopyTaxReturnToSave, cloudCopyToSkip.Version).ConfigureAwait(false);
                    // A second VERSIONCONFLICT is not prompted again; it falls into the generic
                    // failure branch.
                    if (response.Result == TaxReturnSaveResult.SUCCESS)
                    {
                        forceSavedTaxReturn = response.ReturnInfo;
                        LogInfo(string.Format("TaxReturnSyncService::SaveTaxReturnAsync() ==> Save succeeded. savedTaxReturn.Key: {0}; savedTaxReturn.Version: {1}", forceSavedTaxReturn.Key, forceSavedTaxReturn.Version));
                    }
                    else
                    {
                        LogError("An error occurred while saving the tax return to TurboTax Cloud. Return value from ITaxreturnDataStoreService.SaveTaxReturnAsync = " + response.Result);
                        ShowErrorMessage(SaveErrorMessage);
                    }
                }
                catch (EntitlementRuleException entitlementRuleException)
                {
                    LogError("User is not entiteled to perform this operation with TurboTax Cloud", entitlementRuleException);
                    ShowErrorMessage(entitlementRuleException.Message);
                }
                catch (DataStoreException dataStoreException)
                {
                    LogError("An error occurred while saving the tax return to TurboTax Cloud.", dataStoreException);
                    ShowErrorMessage(dataStoreException.Message);
                }
                catch (Exception ex)
                {
                    LogError("An error occurred while saving the tax return to TurboTax Cloud.", ex);
                    ShowErrorMessage(SaveErrorMessage);
                }
                finally
                {
                    // The finally block closes the overwrite progress on every path inside the
                    // sign-in branch.
                    CloseProgress();
                }
            }

            return forceSavedTaxReturn;
        }

        /// <summary>
        /// Deletes a cloud return after confirmation. A null argument throws. A declined prompt or
        /// sign-in returns false. On a successful delete it removes the local mapping and shows a
        /// success alert. Store failures show an alert and return false.
        /// </summary>
        public async Task<bool> DeleteTaxReturnAsync(TaxReturnInfo taxReturnInfo)
        {
            if (taxReturnInfo == null)
            {
                throw new ArgumentNullException("taxReturnInfo", "taxReturnInfo is null. This is an invalid input to this function");
            }

            var message = string.Format("Your tax return '{0}' is about to be deleted from the TurboTax Cloud. If you continue, you will not be able to access it anymore.\n\nAre you sure you want to delete it?", taxReturnInfo.Name);
            // Confirmation comes before sign-in, so cancelling never contacts the cloud.
            var promptResult = ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(message, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)) as AlertEventArgs;
            // A missing prompt result or No cancels the delete; any other result, such as Yes,
            // goes ahead.
            if (promptResult == null || promptResult.Result == DialogResult.No)
            {
                return false;
            }

            ShowProgress("Connecting you to the TurboTax Cloud..");
            if (!Authenticate(ScopeType.REGISTER_INFORMATION))
            {
                // On declined sign-in the connecting progress is closed before returning.
                CloseProgress();
                return false;
            }

            ShowProgress("Deleting the tax return...");
            LogInfo("TaxReturnSyncService::DeleteTaxReturnAsync() ==> Deleting the tax return from cloud");
            bool result = false;
            try
            {
                // The store reports the outcome as a bool; false leads to the network alert below.
                result = await Factory.Ioc.Resolve<ITaxReturnDataStore>().DeleteTaxReturnAsync(taxReturnInfo.Key).ConfigureAwait(false);
                if (result == true)
                {
                    // The mapping is removed only after the cloud delete succeeds, so a failed
                    // delete keeps the local link intact.
                    var mapping = MappingProvider.GetMappingByCloudID(taxReturnInfo.Key);
                    if (mapping != null)
                    {
                        MappingProvider.DeleteMapping(mapping);
                    }

                    var successMessage = string.Format("The tax return '{0}' has been deleted from the TurboTax Cloud", taxReturnInfo.Name);
                    // This alert is published before CloseProgress below, while the deleting
                    // progress is still active.
                    ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(successMessage, MessageBoxButtons.OK, MessageBoxIcon.Asterisk));
                }
                else
                {
                    LogError(NetworkErrorMessage);
                    ShowErrorMessage(NetworkErrorMessage);
                }
            }
            catch (EntitlementRuleException openException)
            {
                LogError("User is not entiteled to perform this operation with TurboTax Cloud", openException);
                ShowErrorMessage(openException.Message);
            }
            catch (DataStoreException dataStoreException)
            {
                LogError("An error occurred while deleting the tax return from TurboTax Cloud.", dataStoreException);
                ShowErrorMessage(dataStoreException.Message);
            }
            catch (Exception ex)
            {
                LogError("An error occurred while deleting the tax return from TurboTax Cloud.", ex);
                ShowErrorMessage(DataStoreConstants.GenericNetworkErrorMessage);
            }

            CloseProgress();
            return result;
        }

        /// <summary>
        /// Checks a locally mapped return against its cloud copy. It returns true when there is
        /// nothing to do or the user opts out, and false when listing fails or no upload results.
        /// Steps: an unmapped project returns true; the user may decline the check; the cloud list
        /// is fetched; a missing entry shows an authorization alert; a matching version reports no
        /// update; otherwise, after a second confirmation, the local TaxML goes through
        /// ResolveVersionConflictAsync, which prompts once more before overwriting the cloud copy.
        /// </summary>
        public async Task<bool> SyncWithCloudCopyAsync(TaxReturnProject taxReturnProject)
        {
            if (taxReturnProject == null)
            {
                throw new ArgumentNullException("taxReturnProject");
            }

            // get the last sync mapping
            var syncMapping = MappingProvider.GetMapping(taxReturnProject);
            // A project with no mapping has never been linked to a cloud copy, so it counts as
            // already in sync.
            if (syncMapping == null)
            {
                // if this file has never been uploaded or synced to a cloud copy, there's no need to sync it
                return true;
            }

            // ask the user whether to check the cloud for newer versions
            var message = "This tax return has a backup copy in TurboTax Cloud. Do you want to check for newer versions of the tax return that may have been uploaded from other machines?";
            // The Tag identifies this prompt as the version-check confirmation; a null result or
            // No skips the check and returns true.
            var promptResult = ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this,
                new AlertEventArgs(message, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)
                { Tag = "UserConfirmation_CheckVersions" }) as AlertEventArgs;

            if (promptResult == null || promptResult.Result == DialogResult.No)
            {
                return true;
            }

            // Sign-in, progress and error alerts are handled inside ListTaxReturnsAsync; null here
            // means that step failed or sign-in was declined.
            var taxReturns = await ListTaxReturnsAsync();
            if (taxReturns == null)
            {
                return false;
            }

            // Matches on the mapped cloud ID; if the list held two entries with the same key,
            // SingleOrDefault would throw InvalidOperationException.
            var cloudCopy = taxReturns.SingleOrDefault(taxreturn => taxreturn.Key == syncMapping.CloudID);
            if (cloudCopy == null)
            {
                // A mapped key that is missing from the user's list is reported with the
                // authorization error, and true is returned, so the caller continues.
                ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(DataStoreConstants.AuthorizationError, MessageBoxButtons.OK, MessageBoxIcon.Error));
                return true;
            }

            // Versions are compared as exact strings; for example, mapping version V1 and listed
            // version V1 are treated as in sync.
            if (cloudCopy.Version == syncMapping.CloudVersion)
            {
                // nothing to sync so just return true;
                message = "We did not find a new version of this return in the TurboTax Cloud.";
                ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(message, MessageBoxButtons.OK, MessageBoxIcon.Asterisk));
                return true;
            }

            // ask user if they want to synchronize with the cloud copy
            message = "A more recent version of this tax return was uploaded to the TurboTax Cloud. Do you want to synchronize it with this version?";
            // This is the second confirmation; ResolveVersionConflictAsync below asks a third time
            // before anything is uploaded.
            promptResult = ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(message, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)
            { Tag = "UserConfirmation_SyncWithCloudCopy" }) as AlertEventArgs;

            if (promptResult == null || promptResult.Result == DialogResult.No)
            {
                return true;
            }

            bool syncSuccess = false;

            // The info built from the mapping carries the mapped cloud key and version used in the
            // upload.
            var taxReturnInfo = ConvertToTaxReturnInfo(taxReturnProject);
            // TaxML comes from the loaded ITaxDocument, not from the taxReturnProject argument.
            var docString = Factory.Ioc.Resolve<ITaxDocument>().GetTaxML();

            if (taxReturnInfo != null && !string.IsNullOrEmpty(docString))
            {
                TaxReturnDocument localCopyTaxReturnToSave = new TaxReturnDocument
                {
                    TaxReturnInfo = taxReturnInfo,
                    TaxMLData = docString
                };

                // The overwrite confirmation is reused with the listed cloud copy; a non-null
                // result means the local data was uploaded over that copy.
                var savedTaxReturnInfo = await ResolveVersionConflictAsync(localCopyTaxReturnToSave, cloudCopy);
                if (savedTaxReturnInfo != null)
                {
                    syncSuccess = true;
                    message = "Your local tax return has been updated with the backup copy in TurboTax Cloud.";
                    ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(message, MessageBoxButtons.OK, MessageBoxIcon.Asterisk));
                }
            }

            return syncSuccess;
        }

        /// <summary>
        /// Returns true only for a non-null project whose mapping has a non-empty cloud ID; a null
        /// project or missing mapping gives false.
        /// </summary>
        public bool HasCloudCopy(TaxReturnProject taxReturnProject)
        {
            if (taxReturnProject != null)
            {
                var cloudID = GetCloudBackupID(taxReturnProject);
                return !string.IsNullOrEmpty(cloudID);
            }

            return false;
        }

        /// <summary>
        /// Returns the mapped cloud ID, or an empty string when the project is null or has no
        /// mapping.
        /// </summary>
        public string GetCloudBackupID(TaxReturnProject taxReturnProject)
        {
            var cloudID = string.Empty;
            if (taxReturnProject != null)
            {
                var mapping = MappingProvider.GetMapping(taxReturnProject);
                if (mapping != null)
                {
                    cloudID = mapping.CloudID;
                }
            }

            return cloudID;
        }

        /// <summary>
        /// Returns the mapped local ID only when the mapped file still exists; File.Exists returns
        /// false for a null or empty path, so such mappings give an empty string.
        /// </summary>
        public string GetLocalCopyID(TaxReturnInfo taxReturnInfo)
        {
            var localID = string.Empty;
            if (taxReturnInfo != null)
            {
                var mapping = MappingProvider.GetMappingByCloudID(taxReturnInfo.Key);
                if (mapping != null && System.IO.File.Exists(mapping.LocalFilePath))
                {
                    localID = mapping.LocalID;
                }
            }

            return localID;
        }

        /// <summary>
        /// Removes only the local mapping for the given path and leaves the cloud copy untouched; a
        /// path with no mapping does nothing.
        /// </summary>
        public void UnlinkCloudBackup(string localTaxReturnFile)
        {
            LogInfo("TaxReturnSyncService::UnlinkCloudBackup() ==> Enter.");
            TaxReturnSyncMapping mapping = MappingProvider.GetMappingByLocalFilePath(localTaxReturnFile);
            if (mapping != null)
            {
                MappingProvider.DeleteMapping(mapping);
            }
        }

        /// <summary>
        /// A null or empty path throws; an unmapped path returns DateTime.MinValue; otherwise the
        /// mapped cloud version is parsed into a DateTime.
        /// </summary>
        public DateTime GetLastBackupDateTime(string localTaxReturnFilePath)
        {
            if (String.IsNullOrEmpty(localTaxReturnFilePath))
            {
                throw new ArgumentNullException("localTaxReturnFilePath", "localTaxReturnFilePath param is empty/null");
            }

            TaxReturnSyncMapping mapping = MappingProvider.GetMappingByLocalFilePath(localTaxReturnFilePath);
            if (mapping == null)
            {
                return DateTime.MinValue;
            }
            return ExtractDateTimeFromCloudVersion(mapping.CloudVersion);
        }

        /// <summary>
        /// DateTime.Parse uses the current culture. A null version gives ArgumentNullException and
        /// an unparseable one, such as an empty string, gives FormatException; both are logged and
        /// return DateTime.MinValue.
        /// </summary>
        private DateTime ExtractDateTimeFromCloudVersion(string cloudVersion)
        {
            try
            {
                return DateTime.Parse(cloudVersion);
            }
            catch (ArgumentNullException ae)
            {
                LogError("TaxReturnSyncService::ExtractDateTimeFromCloudVersion() ==> the version argument is null", ae);
                return DateTime.MinValue;
            }
            catch (FormatException fe)
            {
                LogError(string.Format("TaxReturnSyncService::ExtractDateTimeFromCloudVersion() ==> Unable to extract Date from version {0}", cloudVersion), fe);
                return DateTime.MinValue;
            }
        }
        #endregion

        /// <summary>
        ///Saving the return happens in an async thread in the C++ code.  
        /// We do not know when it will be saved.
        /// Subscribing to the Save Complete event ensures that we save to the cloud when a save completes (not just initiates)
        /// </summary>
        #region private methods

        private void OnTaxReturnSaved(object sender, EventArgs eventArgs)
        {
            // The handler accepts only save arguments; events carrying any other argument type are
            // ignored.
            var saveTaxReturnDocumentEventArgs = eventArgs as SaveTaxReturnDocumentEventArgs;
            if (saveTaxReturnDocumentEventArgs == null)
            {
                // this should never happen
                return;
            }

            // Saves flagged SaveAs are skipped, so only in-place saves fill in missing paths.
            if (!saveTaxReturnDocumentEventArgs.SaveAs)
            {
                // A save without a project or a persistence name has no path to record.
                if (saveTaxReturnDocumentEventArgs.TaxReturn != null && !string.IsNullOrEmpty(saveTaxReturnDocumentEventArgs.TaxReturn.PersistenceName))
                {
                    // Every mapping sharing this local ID whose LocalFilePath is still empty gets
                    // the saved path. Mappings that already have a path are left unchanged.
                    foreach (var mapping in MappingProvider.GetMappingsByLocalID(saveTaxReturnDocumentEventArgs.TaxReturn.Id))
                    {
                        if (mapping != null && string.IsNullOrEmpty(mapping.LocalFilePath))
                        {
                            mapping.LocalFilePath = saveTaxReturnDocumentEventArgs.TaxReturn.PersistenceName;
                            // Each changed mapping is written back on its own through the
                            // provider.
                            MappingProvider.UpdateMapping(mapping);
                        }
                    }
                }
            }
        }

        /// <param name="taxReturnProject"></param>
        /// <returns>
        /// Tax Return Info Class 
        /// </returns>
        /// <remarks>
        /// Converts tax return project to tax return info
        /// </remarks>
        public TaxReturnInfo ConvertToTaxReturnInfo(TaxReturnProject taxReturnProject)
        {
            // Stays null for a null project; both callers treat null as "do not upload".
            TaxReturnInfo taxReturnInfo = null;

            if (taxReturnProject != null)
            {
                // The mapping supplies the cloud key and version. An unmapped project gets an
                // empty key, which makes SaveTaxReturnAsync create a new cloud return.
                var syncMapping = MappingProvider.GetMapping(taxReturnProject);
                var cloudID = syncMapping != null ? syncMapping.CloudID : string.Empty;
                var version = syncMapping != null ? syncMapping.CloudVersion : string.Empty;
                // TryParse leaves versionTime at default(DateTime), that is DateTime.MinValue,
                // when the version is empty or unparseable.
                DateTime.TryParse(version, out var versionTime);

                // TryResolve is used and checked for null, so a missing data model service leaves
                // FormsetID empty instead of failing.
                var taxDataModelService = Factory.Ioc.TryResolve<ITaxDataModelService>();

                string formsetId = string.Empty;

                if (taxDataModelService != null)
                {
                    string federalFormsetId = taxDataModelService.FederalFormsetId;
                    string formsetPrefix = "S2023";
                    // Only an ID that starts with the five-character prefix is trimmed; for
                    // example, the prefix followed by "X1" becomes "X1", and an ID without the
                    // prefix leaves FormsetID empty.
                    if (federalFormsetId.StartsWith(formsetPrefix))
                    {
                        formsetId = federalFormsetId.Remove(0, formsetPrefix.Length);
                    }
                }

                // TaxYear is a fixed string, the device ID comes from DataStoreUtils, and the
                // device name is the local machine name.
                taxReturnInfo = new TaxReturnInfo
                {
                    Name = taxReturnProject.Name,
                    TaxYear = "2023",
                    Key = cloudID,
                    Version = version,
                    LastModifiedDate = versionTime,
                    DeviceID = DataStoreUtils.GetDeviceID(),
                    DeviceName = Environment.MachineName,
                    FormsetID = formsetId
                };
            }

            return taxReturnInfo;
        }

        private void ShowErrorMessage(string message)
        {
            // Every error in this class goes through this OK-only alert with the error icon.
            ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(message, MessageBoxButtons.OK, MessageBoxIcon.Error));
        }

        private void ShowProgress(string message)
        {
            // Checks ProgressManager's shared flag, so progress from any source is closed before
            // this class shows its own.
            if (ProgressManager.Instance.ShowingProgress)
            {
                // Hide Auto Save ProgressDialog if TaxReturnSync is opening the same progress dialog
                CloseProgress();
            }
            // Uses the same "TaxReturnSync" source name that CloseProgress sends its completion
            // for, with Manual set to true.
            ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, this, new ProgressEventArgs("TaxReturnSync", message, true) { Manual = true });
        }

        private void CloseProgress()
        {
            // A completion-only event for the "TaxReturnSync" source; it carries no message.
            ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, this, new ProgressEventArgs("TaxReturnSync") { Complete = true });
        }

        private void UpdateCFPManifestFields(TaxReturnInfo taxReturnInfo)
        {
            // Copies the cloud key into the shared persistence singleton. Both callers do this
            // before publishing a SaveCurrentTaxReturn command.
            TaxReturnDataStoreCFPFieldPersistenceService.Instance.EntityKey = taxReturnInfo.Key;
            // The version string is converted through DataStoreUtils.ConvertToDateTime rather than
            // DateTime.Parse.
            TaxReturnDataStoreCFPFieldPersistenceService.Instance.EntityVersion = DataStoreUtils.ConvertToDateTime(taxReturnInfo.Version);
            IAuthentication authService = Factory.Ioc.Resolve<IAuthentication>();
            // The signed-in user's ID is stored alongside the key and version.
            TaxReturnDataStoreCFPFieldPersistenceService.Instance.IAMUserName = authService.GetCurrentUserId();
        }

        private void LogInfo(string message)
        {
            // Every info message from this class carries the "CFPSync::" prefix ahead of the
            // method tag.
            Logger.Instance().Info("CFPSync::" + message);
        }

        private void LogError(string message)
        {
            // Same prefix as the info log, for errors that have no exception.
            Logger.Instance().Error("CFPSync::" + message);
        }

        private void LogError(string message, Exception exception)
        {
            // Passes the exception through to the logger together with the prefixed message.
            Logger.Instance().Error("CFPSync::" + message, exception);
        }

        #endregion
    }
}
