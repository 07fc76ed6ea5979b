/*
 * Checks the electronic filing status of the return with a remote host, and turns the stored
 * results into the string tokens and filter results that interview routing and the outline use.
 * GetEFileStatus drives the current-year flow: it publishes a progress event, prepares temporary
 * files, picks the REST or ETX status check through GetStatus, shows customer service messages,
 * computes a routing token from the filing status interop, saves the data file and removes the
 * temporary files. Both check paths validate credentials, post a request, mark potentially filed
 * form sets when no status object exists, apply the response, and rebuild the toolbar when the
 * transmitted flag changes; the REST path can fall back to the ETX path. Two static flags of this
 * class, HasTransmittedEF and ReqeustStatusTransmitError, carry the outcome of one check into
 * later routing decisions. GetPYEFileStatus runs a quieter prior-year check that stores an
 * accepted or rejected code in a named filing value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Filing.ManagedFacade;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling
{
    /// <summary>
    /// Encapsulates all the information needed to build a URL
    /// to the Electronic Filing web system.
    /// </summary>
    public static class ElectronicFilingStatus
    {
        #region constant static data
        /// <summary>
        /// Shown by ValidateCredentials when the auth token is empty on a current-year check; the
        /// prior-year path passes the stored zip code in that token slot.
        /// </summary>
        private const string kNoZipAlert =
            "Cannot get status without a Zip Code.";         // SLBilling
        /// <summary>
        /// ValidateCredentials picks this alert or kNoEINAlert, by EasyStepActions.IsSmallBusiness,
        /// when the taxpayer ID is empty on a current-year check.
        /// </summary>
        private const string kNoSSNAlert =
            "Cannot get status without a Social Security Number.";
        private const string kNoEINAlert = "Cannot get status without an EIN.";
        /// <summary>
        /// Yes/No prompt raised by AskIfUserWantsToUpdateStatus. The wait it mentions is decided by
        /// the interop's IsOverMinimumWaitForCheck, not by this class.
        /// </summary>
        private const string kEFStatus_Ask12Hours =
            "It has been 12 hours or more since your status was updated." +
            "  Do you want to update your status?";
        private const string kEFNoCustomerServiceMessage =         // SLBilling
            "There is no customer service message at this time.";     // SLBilling

        private const string kEFResetFromPotential =
            "Due to unexpected Internet transmission problems beyond our" +
            " control, the " +
            "" + "Intuit" +                                   // SLProductName
            " Electronic Filing Center did NOT receive your return(s). " +
            "\n" +
            "\nYou should re-file your return(s) now." +
            "";                                                       // SLBilling
        /// <summary>
        /// Retry prompt text given to the web request context of CheckIfValidationVolumeOk.
        /// </summary>
        private const string kEFTransmissionFailed =
            "Your transmission didn't go through.\n" +
            "Your Internet connection may have been disconnected at the time" +
            " you transmitted."
            + "\n" +
            "" + // SLBilling
            "\nPress Retry to attempt to connect again." +
            "\nPress Cancel to try again later.\n" +
            "";                                                           // SLBilling
        /// <summary>
        /// Retry prompt text for the current-year status request, the prior-year request and the
        /// volume check in CheckIfVolumeOk.
        /// </summary>
        private const string kEFStatusCheckFailed =
            "Unable to check the status of your return.\n" +
            "Your Internet connection may have been disconnected."
            + "\n" +
            "" + // SLBilling
            "\nPress Retry to attempt to connect again." +
            "\nPress Cancel to try again later.\n" +
            "";                                                           // SLBilling
        /// <summary>
        /// Text published with the EFGetStatus progress event at the start of GetEFileStatus.
        /// </summary>
        private const string kEFStatusPrompt = "Getting Current Status...";
        /// <summary>
        /// Alert text for DebugClearFilingInfo when the interop reports success;
        /// kClearEFInfoFailure is used otherwise, and kClearEFInfoTitle is the caption in both
        /// cases.
        /// </summary>
        private const string kClearEFInfoSuccess =
            "EF current status, CSMs, history info, DCN, Date of Acceptance" +
            " and " +
            "\nfiling state of this return have been cleared!";
        private const string kClearEFInfoFailure =
            "Error - Cannot clear EF Info!";
        private const string kClearEFInfoTitle =
            "Debug only - Clear EF Info";
        private const string kClearEFCounter =
            "The EF counter has been reset. You can now file more returns.";
        /// <summary>
        /// Tag for the cloud log entries written by the REST status check.
        /// </summary>
        private const string EFE_REST_TAG = "EFile_Rest_Error";

        /* Disc:937 key required by engine to determine whether to build the outline.xml for the product with new security message*/
        public const string IsAnalysisAndAdviceSupportedKey =
            "Intuit.Dalvevik.Wte.Service.EasyStep.IsAnalysisAndAdviceSupported";

        /// <summary>
        /// Named filing values read by GetPYStatus: the stored prior-year status code, plus the SSN
        /// and zip code used as prior-year ID and token.
        /// </summary>
        private const string kVooDooAttr_PriorYearEFStatus = "PriorYearStatus";
        private const string kVooDooAttr_PriorYearEFSSN = "STATUS_TPSSN";
        private const string kVooDooAttr_PriorYearEFZipCode = "STATUS_TPZIP";
        /// <summary>
        /// Codes written to the PriorYearStatus value: EFSTATUS_ACCEPTED when the host reports
        /// Acknowledged, EFSTATUS_REJECTED when it reports Rejected. A stored accepted code stops
        /// later prior-year requests.
        /// </summary>
        private const string EFSTATUS_ACCEPTED = "2";
        private const string EFSTATUS_REJECTED = "3";

        #endregion constant static data

        /// <summary>
        /// EnterMap in paf map
        /// </summary>
        public static void EnterMap()
        {
        }

        /// <summary>
        /// Has no body, like EnterMap, so calling either one has no effect.
        /// </summary>
        public static void LeaveMap()
        {
        }

        /// <summary>
        /// Function determines if a taxpayer is disqualified by decision
        /// support for int-bankprod application.
        /// </summary>
        /// <returns>string representing 'True' or empty</returns>
        public static string IsUserOptOut()
        {
            string strTemp = "";  //must return a string so that we don't force the branch to be taken

            // Returns "TRUE" only when the electronic filing interop resolves and reports
            // IsUserOptOut; an unresolved interop and a false flag both yield the empty string.
            IElectronicFilingInterop interop = Ioc.TryResolve<IElectronicFilingInterop>();
            if (interop == null)
            {
                return strTemp; // doesn't apply in this product
            }

            if (interop.IsUserOptOut)
            {
                strTemp = "TRUE";
            }

            return strTemp;
        }

        /// <summary>
        /// Function determines if a taxpayer is qualified for the e-file rebate offer.
        /// </summary>
        /// <returns>string representing 'True' or empty</returns>
        public static string IsQualifiedStateEFRebate()
        {
            // Same shape as IsUserOptOut: "TRUE" only when the interop resolves and
            // IsQualifiedStateEFRebate is true, otherwise the empty string.
            bool qualified = false;
            IElectronicFilingInterop interop = Ioc.TryResolve<IElectronicFilingInterop>();
            if (interop != null)
            {
                qualified = interop.IsQualifiedStateEFRebate;
            }

            if (!qualified)
            {
                //must return a string so that we don't force the branch to be taken
                return "";
            }

            return "TRUE";
        }

        /// <summary>
        /// this method will get called every time a group that has content, with the same instance
        /// and classification type pair, has results tending to TRUE.
        /// </summary>
        /// <param name="param1">sheet instance</param>
        /// <param name="param2">classification type</param>
        /// <param name="param3">group label</param>
        /// <returns></returns>
        public static string IsPotentiallyFiled(string param1, string param2, string param3)
        {
            // The three parameters are ignored. The token depends only on PotentiallyFiled, so
            // every group gets the same answer for a given interop state.
            string result = "kEPRC_False";

            if (PotentiallyFiled)
            {
                result = "kEPRC_True";
            }

            return result;
        }

        /// <summary>
        /// Resolves the filing status interop on every read, so the value follows the interop's
        /// current state; it is false when no interop is registered.
        /// </summary>
        public static bool PotentiallyFiled
        {
            get
            {
                var interop = Ioc.TryResolve<IFilingStatusInterop>();
                if (interop == null)
                {
                    return false; // don't force routing
                }

                if (interop.IsPotentiallyFiled)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Same pattern as PotentiallyFiled, reporting the interop's FederalFiled flag, or false
        /// without an interop.
        /// </summary>
        public static bool FederalFiled
        {
            get
            {
                var interop = Ioc.TryResolve<IFilingStatusInterop>();
                if (interop == null)
                {
                    return false; // don't force routing
                }

                if (interop.FederalFiled)
                {
                    return true;
                }

                return false;
            }
        }

        #region routing methods

        /// <summary>
        /// this method will get called every time a group that has content, with the same instance
        /// and classification group pair, has results tending to TRUE.  it will be the final
        /// determination as to where to route the customer based on their filing status
        /// </summary>
        /// <param name="param1">unused</param>
        /// <param name="param2">unused</param>
        /// <param name="param3">unused</param>
        /// <returns>true if routing is necessary, else false</returns>
        public static string WelcomeBackTest(string param1, string param2, string param3)
        {
            // Routes with kEPRC_True when the return is potentially filed or already transmitted;
            // otherwise, and also when no interop is registered, the answer is kEPRC_Done.
            // Example: potentially filed false and transmitted true gives kEPRC_True through the
            // else branch.
            string kEPRC_Result = "kEPRC_Done";
            var interop = Ioc.TryResolve<IFilingStatusInterop>();
            if (interop == null)
            {
                return kEPRC_Result; // don't force routing
            }

            if (interop.IsPotentiallyFiled)
            {
                kEPRC_Result = "kEPRC_True";
            }
            else if (interop.IsTransmitted)
            {
                kEPRC_Result = "kEPRC_True";
            }
            return kEPRC_Result;
        }

        /// <summary>
        /// Get the EF status
        /// </summary>
        /// <param name="param1">unused</param>
        /// <param name="param2">unused</param>
        /// <param name="param3">unused</param>
        /// <returns></returns>
        public static string GetEFileStatus(string param1, string param2, string param3)
        {
            // Starts as kEPRC_Done, which is also the answer when no filing status interop exists;
            // in that case no progress event, status check or file handling happens.
            string result = "kEPRC_Done";

            var interop = Ioc.TryResolve<IFilingStatusInterop>();
            if (interop == null)
            {
                return result; // don't force routing
            }

            ServiceMediator.EventMediator.Publish(
                Kernel.ServiceEvents.Progress, null,
                new ProgressEventArgs("EFGetStatus", kEFStatusPrompt));

            // Sets the temp path before any check, so GetTemporaryFile in the request methods has
            // a location. RemoveTemporaryFiles at the end of this method pairs with it.
            ElectronicFiling.SetTempFilePath();
            // A forced check runs without asking and clears the flag, so it applies to one call
            // only. Otherwise the user is asked only when an earlier check set HasTransmittedEF
            // and the interop reports that the minimum wait has passed. HasTransmittedEF starts
            // false, so without a forced or earlier check nothing is requested.
            if (EasyStepActions.ForceEFStatusCheck)
            {
                // filing from home summary, debugging -- check status
                // with host
                GetStatus(interop);
                EasyStepActions.ForceEFStatusCheck = false;
            }
            else if (HasTransmittedEF && interop.IsOverMinimumWaitForCheck)
            {
                AskIfUserWantsToUpdateStatus();
            }

            // Customer service messages are shown whether or not a check ran, using whatever the
            // interop currently holds.
            ShowCustomerServiceMessage();

            // The branch order matters. Potentially filed wins with kEPRC_False; transmitted keeps
            // kEPRC_Done; kEPRC_True comes only when ReqeustStatusTransmitError is set and some
            // return is still untransmitted. Example: not potentially filed, not transmitted, and
            // an empty SSN on this check sets the error flag, giving kEPRC_True while any return
            // is untransmitted.
            if (interop.IsPotentiallyFiled)
            {
                result = "kEPRC_False";
            }
            else if (interop.IsTransmitted)
            {
                result = "kEPRC_Done";
            }
            else if (ReqeustStatusTransmitError && interop.AnyReturnsNotTransmitted)
            {
                result = "kEPRC_True";
            }

            // Saves the data file after any status update, then removes the temporary files
            // created for request and response logging.
            IElectronicFilingInterop efi = Ioc.TryResolve<IElectronicFilingInterop>();
            if (efi != null)
            {
                efi.SaveDataFile();
            }

            ElectronicFiling.RemoveTemporaryFiles();
            return result;
        }

        /// <summary>
        /// Fetches the message list only to test whether it has content; the presenter is asked to
        /// show messages when at least one exists. The same isPsudoEX2 value, false, goes to both
        /// calls.
        /// </summary>
        internal static void ShowCustomerServiceMessage()
        {
            IFilingStatusInterop interop = Ioc.TryResolve<IFilingStatusInterop>();
            if (interop == null)
                return; // no EF CSMs here!
            bool isPsudoEX2 = false;
            List<CustomerServiceMessageItem> csmList = interop.GetCSMMessages(isPsudoEX2);
            if (csmList != null && csmList.Count > 0)
            {
                InterviewPresenter presenter = Ioc.TryResolve<InterviewPresenter>();
                if (presenter != null)
                {
                    presenter.ShowEFCustomerServiceMessage(isPsudoEX2);
                }
            }
        }

        /// <summary>
        /// Set by both status check paths to (potentially filed AND transmitted) after a check.
        /// GetEFileStatus reads it to decide whether to offer another check. It defaults to false.
        /// </summary>
        public static bool HasTransmittedEF
        {
            get;
            set;
        }

        /// <summary>
        /// Returns false without touching shouldTokenBeInvalidated when no interop exists. The
        /// response is parsed before the empty test, so an empty response still goes through
        /// GetValidationResponse; the empty test only clears the flag. When the parsed result asks
        /// for a message, the alert is shown, the flag is set to true and false is returned.
        /// Example: an empty response with no message gives true with the flag false.
        /// </summary>
        public static bool TransmitValidationStatus(
            string response, ref bool shouldTokenBeInvalidated)
        {
            IFilingStatusInterop interop = Ioc.TryResolve<IFilingStatusInterop>();
            if (interop == null)
            {
                return false;
            }

            StatusCheckResponse results = interop.GetValidationResponse(response);
            if (string.IsNullOrEmpty(response))
            {
                shouldTokenBeInvalidated = false;
            }

            if (results.DisplayMessageToUser)
            {
                EasyStepActions.ShowAlert(results.ErrorMessage, MessageBoxButtons.OK);
                shouldTokenBeInvalidated = true;
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Check if volume ok
        /// </summary>
        /// <returns></returns>
        public static bool CheckIfValidationVolumeOk()
        {
            // Asks the validation volume endpoint whether status checks may go ahead. Returns
            // false when no interop or endpoint exists or the host sends no response; otherwise it
            // returns the parsed OkToCheckStatus, even after an error alert was shown.
            IFilingStatusInterop interop = Ioc.TryResolve<IFilingStatusInterop>();
            if (interop == null)
            {
                return false;
            }

            Endpoint endpoint = EndpointBuilder.EndpointFromConfig(
                ConfigConst.ProductUrlConfiguration, "Endpoint.VOLUME CHECK VALIDATION");
            if (endpoint == null)
            {
                Logger.Instance().Error(
                    "ElectronicFilingStatus::CheckIfValidationVolumeOk - Missing endpoint" +
                    " in UrlConfig; Endpoint.VOLUME_CHECK_VALIDATION");
                return false;
            }

            // Retries are allowed, with the transmission failure text as the retry prompt; the
            // response is also written to a temporary file when saving is enabled.
            var webContext = new EFWebRequestContext
            {
                Title = "Status: CheckIfValidationVolumeOK",
                AllowRetries = EFWebRequestContext.Retry.Allow,
                FailedRetryMessage = kEFTransmissionFailed,
            };
            if (ElectronicFiling.SaveTemporaryEFFiles)
            {
                webContext.ResponseFileName =
                    ElectronicFiling.GetTemporaryFile("ValidationVolumeResponse_", ".txt");
            }

            string serverResponse = EasyStepWeb.GetResponse(endpoint, webContext);
            bool OkToCheckStatus = false;

            if (serverResponse != null)
            {
                VolumeCheckResponse results = interop.GetValidationVolumeCheckResponse(serverResponse);
                if (results.HasError)
                {
                    EasyStepActions.ShowAlert(results.ErrorMessage, MessageBoxButtons.OK);
                }

                // return only whether volume is ok
                OkToCheckStatus = results.OkToCheckStatus;
            }
            return OkToCheckStatus;
        }

        public static void IncrementCounterIfTransmitted()
        {
            // Increments the filing counter only when the interop reports the return as
            // transmitted; UpdateFilingCounter also posts a debug trace event.
            IFilingStatusInterop interop = Ioc.TryResolve<IFilingStatusInterop>();
            if (interop == null)
            {
                return; // don't update the counter here!
            }

            if (interop.IsTransmitted)
            {
                // now we need to increment the counter
                UpdateFilingCounter(interop, true);
            }
        }

        /// <summary>
        /// Debug only method to clear EF info
        /// </summary>
        public static void DebugClearFilingInfo()
        {
            // Shows a warning alert, captioned kClearEFInfoTitle, reporting whether the interop
            // cleared the info. With no interop nothing is cleared and nothing is shown.
            IFilingStatusInterop interop = Ioc.TryResolve<IFilingStatusInterop>();
            if (interop == null)
            {
                return; // don't update the counter here!
            }

            bool success = interop.DebugClearFilingInfo();
            var message = kClearEFInfoSuccess;
            if (!success)
            {
                message = kClearEFInfoFailure;
            }

            AlertEventArgs e = new AlertEventArgs(
                message,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning)
            {
                Caption = kClearEFInfoTitle
            };

            ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, e);
        }

        /// <summary>
        /// Debug only method to clear EF counter
        /// </summary>
        public static void DebugClearFilingCounter()
        {
            // Unlike DebugClearFilingInfo, the alert saying the counter was reset is shown even
            // when no interop exists and nothing was cleared.
            IFilingStatusInterop interop = Ioc.TryResolve<IFilingStatusInterop>();
            if (interop != null)
            {
                interop.ClearFilingCounter();
            }

            AlertEventArgs e = new AlertEventArgs(
                kClearEFCounter,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
            ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, e);
        }

        /// <summary>
        /// Ask if the customer should get status
        /// </summary>
        private static void AskIfUserWantsToUpdateStatus()
        {
            // The prompt is skipped entirely when a state is not installed. The alert is published
            // as a command and the returned args carry the user's choice; only a Yes answer runs
            // GetStatus, which resolves the interop again.
            bool hasStateNotInstalled = false;
            IElectronicFilingInterop efInterop = Ioc.TryResolve<IElectronicFilingInterop>();
            if (efInterop != null)
            {
                hasStateNotInstalled = efInterop.HasStateNotInstalled;
            }

            if (!hasStateNotInstalled)
            {
                AlertEventArgs e = new AlertEventArgs(kEFStatus_Ask12Hours,
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question);
                AlertEventArgs results = ServiceMediator.CommandMediator.Publish(
                    ServiceCommands.AlertPrompt, null, e) as AlertEventArgs;

                if (results != null && results.Result == DialogResult.Yes)
                {
                    GetStatus(Ioc.TryResolve<IFilingStatusInterop>());
                }
            }
        }

        private static void GetStatus(IFilingStatusInterop interop)
        {
            if (interop == null)
            {
                return; // don't attempt to get status if no interop is resolvable
            }

            // Uses the REST status check when it is valid for the current filing selection,
            // otherwise the ETX check. The REST path may itself run the ETX check when the host
            // sends a fallback response.
            if (ElectronicFiling.isEFRestValidForCurrentEFSelection())
            {
                FireEFERestStatusCheck(interop);
            } else {
                FireETXStatusCheck(interop);
            }
        }

        /// <summary>
        /// Returns filing status for current return being worked on
        /// </summary>
        /// <returns></returns>
        public static string GetEFileStatusText()
        {
            // Returns the FilingStatusType name for the active group template's form set. It
            // returns the empty string when either service is missing or when any exception is
            // thrown, which is logged.
            string statusValue = string.Empty;

            try
            {
                IFilingStatusInterop efStatusInterop = Ioc.TryResolve<IFilingStatusInterop>();
                ITaxDataModelService taxDataService = Ioc.TryResolve<ITaxDataModelService>();
                if (efStatusInterop != null && taxDataService != null)
                {
                    string formSetName = taxDataService.ActiveTaxReturnContext.ActiveGroupTemplate.Id;
                    FilingStatusType statusType = efStatusInterop.GetStatusForFormset(formSetName);
                    statusValue = statusType.ToString();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(
                        "ElectronicFilingStatus::GetEFileStatusText - Exception in " +
                        "getting filing status with code " + ex);
            }

            return statusValue;
        }

        private static void FireETXStatusCheck(IFilingStatusInterop interop)
        {
            if (interop == null)
            {
                return; // don't attempt to get status if no interop is resolvable
            }

            // True marks a current-year check, so ValidateCredentials and CheckIfVolumeOk show
            // alerts and allow retries.
            bool currentYear = true; // recognized sentinel value

            // The ETX path asks the volume endpoint first. When volume is not ok nothing else runs
            // and HasTransmittedEF keeps its previous value. When volume is ok, HasTransmittedEF
            // is recomputed from the interop state as it stands, even if credentials failed.
            if (CheckIfVolumeOk(interop, currentYear))
            {
                string taxPayerID = interop.TaxPayerId;
                string authToken = interop.AuthToken;
                if (ValidateCredentials(taxPayerID, authToken, currentYear))
                {
                    RequestStatusFromHost(interop, taxPayerID, authToken);
                }

                bool potenFiled = interop.IsPotentiallyFiled;
                bool transmitted = interop.IsTransmitted;
                HasTransmittedEF = (potenFiled && transmitted);
            }
        }

        private static void FireEFERestStatusCheck(IFilingStatusInterop interop)
        {
            if (interop == null)
            {
                return; // don't attempt to get status if no interop is resolvable
            }

            // Unlike the ETX path, this one skips the volume check. eferequestReturnValue stays
            // true when credentials fail, so HasTransmittedEF is still recomputed from the current
            // interop state. A false return from the request (an HTTP error, a strict-flow failure
            // or a fallback) leaves it alone here; after a fallback, FireETXStatusCheck has
            // already set it.
            bool currentYear = true; // recognized sentinel value
            string taxPayerID = interop.TaxPayerId;
            string authToken = interop.AuthToken;
            bool eferequestReturnValue = true;
            if (ValidateCredentials(taxPayerID, authToken, currentYear))
            {
                eferequestReturnValue = RequestEFERestStatusFromHost(interop, taxPayerID, authToken);
            }

            if (eferequestReturnValue == true)
            {
                bool potenFiled = interop.IsPotentiallyFiled;
                bool transmitted = interop.IsTransmitted;
                HasTransmittedEF = (potenFiled && transmitted);
            }
        }

        /// <summary>
        /// Checks the taxpayer ID first and then the token, so each call shows at most one alert.
        /// Alerts appear only for current-year checks, but either failure sets
        /// ReqeustStatusTransmitError, which GetEFileStatus reads. Example: an empty ID on a small
        /// business return shows kNoEINAlert and returns false.
        /// </summary>
        private static bool ValidateCredentials(
            string taxPayerId, string authToken, bool currentYear)
        {
            if (string.IsNullOrEmpty(taxPayerId))
            {
                if (currentYear)
                {
                    if (EasyStepActions.IsSmallBusiness)
                        EasyStepActions.ShowAlert(kNoEINAlert, MessageBoxButtons.OK);
                    else
                        EasyStepActions.ShowAlert(kNoSSNAlert, MessageBoxButtons.OK);
                }
                ReqeustStatusTransmitError = true;
                return false;
            }
            else if (string.IsNullOrEmpty(authToken))
            {
                if (currentYear)
                {
                    EasyStepActions.ShowAlert(kNoZipAlert, MessageBoxButtons.OK);
                }
                ReqeustStatusTransmitError = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Cleared at the start of each host request, and set when credentials are missing or the
        /// host returns no response. ValidateCredentials never clears it, so a failure stays
        /// visible until the next request starts.
        /// </summary>
        private static bool ReqeustStatusTransmitError
        {
            get;
            set;
        }

        private static void RequestStatusFromHost(
            IFilingStatusInterop interop, string taxPayerId, string authToken)
        {
            if (interop == null)
            {
                return; // don't attempt to get status if no interop is resolvable
            }

            ReqeustStatusTransmitError = false; // defaults to false and only changes locally

            bool wasTransmitted = interop.IsTransmitted; // preserve val for compare

            // The request body is built by the interop from the ID and the token.
            string statusRequest = interop.GetStatusRequest(taxPayerId, authToken);

            // A missing endpoint is logged and ends the check with the error flag still false, so
            // GetEFileStatus will not route for a transmit error.
            Endpoint endpoint = EndpointBuilder.EndpointFromConfig(
                ConfigConst.ProductUrlConfiguration, "Endpoint.EFSTATUS");
            if (endpoint == null)
            {
                Logger.Instance().Error(
                    "ElectronicFilingStatus::RequestStatusFromHost - Missing endpoint" +
                    " in UrlConfig; Endpoint.EFSTATUS");
                return;
            }
            var webContext = new EFWebRequestContext
            {
                Title = "Status: RequestStatusFromHost",
                AllowRetries = EFWebRequestContext.Retry.Allow,
                FailedRetryMessage = kEFStatusCheckFailed,
            };
            if (ElectronicFiling.SaveTemporaryEFFiles)
            {
                webContext.ResponseFileName =
                    ElectronicFiling.GetTemporaryFile("StatusResponse_", ".txt");
            }

            // The GCF flag is on for the current-year post; the prior-year request passes false.
            bool isGCFEnabled = true;
            string serverResponse = EasyStepWeb.GetPostResponse(endpoint, statusRequest, webContext, isGCFEnabled);
            if (serverResponse != null)
            {
                // When the interop has no status object yet, potentially filed flags are set from
                // the raw response before GetStatusResponse applies it; see ForceStatusUpdate.
                if (!interop.HasEFStatusObject())
                {
                    ForceStatusUpdate(interop, serverResponse);
                }

                StatusCheckResponse results = interop.GetStatusResponse(serverResponse);
                if (results.DisplayMessageToUser)
                {
                    EasyStepActions.ShowAlert(results.ErrorMessage, MessageBoxButtons.OK);
                }

                // Get the Form status from the interop
                 IFilingStatusInterop filingStatusInterop = Ioc.TryResolve<IFilingStatusInterop>();
                 // Re-resolves the interop and reads the active form set's status, so a metrics
                 // event records that status as the FilingStatusType name.
                 ITaxDataModelService taxService = Ioc.TryResolve<ITaxDataModelService>();
                 String eFileStatus = null;
                 if (filingStatusInterop != null && taxService != null)
                 {
                     string formSetName = taxService.ActiveTaxReturnContext.ActiveGroupTemplate.Id;
                     FilingStatusType statusType = filingStatusInterop.GetStatusForFormset(formSetName);
                     eFileStatus = statusType.ToString();
                     Dictionary<string, string> additionalInfo = new Dictionary<string, string>();
                     additionalInfo["Status"] = eFileStatus;
                     ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("E-File Status", additionalInfo));
                 }

                // wasTransmitted was read before the response was applied. A change in either
                // direction triggers a toolbar rebuild, so the analysis and advice tab follows the
                // transmitted state.
                if (!wasTransmitted.Equals(interop.IsTransmitted))
                {
                    RebuildToolBarIfSupportAnalysisAndAdvice();
                }
            }
            else
            {
                // No response after retries counts as a transmit error for GetEFileStatus routing.
                ReqeustStatusTransmitError = true;
            }
        }

        private static bool RequestEFERestStatusFromHost(
            IFilingStatusInterop interop, string taxPayerId, string authToken)
        {
            // Returns false when the caller should not recompute HasTransmittedEF: an HTTP failure
            // with a body, strict-flow failures, or a fallback. Returns true on success, on a null
            // response, when no interop or endpoint exists, and in non-strict mode when no web
            // responder is registered.
            bool returnValue = true;
            if (interop == null)
            {
                return returnValue; // don't attempt to get status if no interop is resolvable
            }
            // The dash-free ID is used both in the request body and when parsing the response.
            // Example: "111-22-3333" becomes "111223333".
            taxPayerId = taxPayerId.Replace("-", "");
            ReqeustStatusTransmitError = false; // defaults to false and only changes locally
            bool wasTransmitted = interop.IsTransmitted; // preserve val for compare

            string request = GetStatusCheckRequestBody(taxPayerId, authToken);
            Endpoint endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, "Endpoint.EFERESTSTATUS");
            if (endpoint == null)
            {
                Logger.Instance().Error("ElectronicFilingStatus::RequestEFERestStatusFromHost - Missing endpoint" + " in UrlConfig; Endpoint.EFERESTSTATUS");
                return returnValue;
            }
            // A fresh GUID is sent as a custom header and written into each log line of this call,
            // so all entries for one check share it.
            string tid = System.Guid.NewGuid().ToString();
            endpoint.BasicHttpBinding.CustomHeadersList.Add(String.Format("Intuit_tid:{0}", tid));
            LoggerUtil.CloudLoggingError("EFile_Rest_Info", "Intuit tid for EFE status check " + tid);
            IWebResponse webResponseResolver = Ioc.TryResolve<IWebResponse>();
            WebResult webResult = null;
            // Without a web responder, the strict flow fails the check. The non-strict flow turns
            // on local e-file contingency and reports success, so the caller keeps the existing
            // interop state.
            if (webResponseResolver == null)
            {
                if (ElectronicFiling.isStrictEfeRestFlow())
                {
                    LoggerUtil.CloudLoggingError("AdditionalTTDFiling", "Efile_Rest_Error - RequestEFEStatusFromHost Couldnt Resolve IWebResponse. tid - " + tid);
                    return false;
                }
                else
                {
                    LoggerUtil.CloudLoggingError(EFE_REST_TAG, "RequestEFEStatusFromHost Couldnt Resolve IWebResponse. tid - " + tid);
                    ElectronicFiling.isLocalEFileContingencyEnabled = true;
                    return returnValue;
                }
            }

            webResult = webResponseResolver.GetPostResponseWithStatus(endpoint, request, System.Text.Encoding.UTF8);
            string serverResponse = webResult.Response;
            // Only a non-OK status that carries a body counts as an HTTP failure here. Example: a
            // 500 with an error page returns false. A non-OK status with a null body falls to the
            // timeout branch below and returns true, and an empty non-null body goes on to
            // parsing.
            if (webResult.Status != System.Net.HttpStatusCode.OK && !string.IsNullOrEmpty(webResult.Response))
            {
                LoggerUtil.CloudLoggingError(EFE_REST_TAG, "Status Check Failed due to the following http error " + webResult.Status.ToString() + " tid - " + tid);
                ElectronicFilingTransmitReturn.SendEFERestStatusCheckMetrics("UNKNOWN", webResult.Status.ToString(), "StatusCheck failed");
                returnValue = false;
                return returnValue;
            }
            if (serverResponse != null)
            {
                LoggerUtil.CloudLoggingInfo(EFE_REST_TAG, "Status Check Call Successful with tid - " + tid);
                if (!interop.HasEFStatusObject())
                {
                    ForceStatusUpdate(interop, serverResponse);
                }

                StatusCheckEFERestResponse results = interop.GetEFERestStatusResponse(serverResponse, taxPayerId);
                // A fallback code in the parsed response ends the REST check. The strict flow
                // returns false. Otherwise local contingency is enabled, metrics are sent and the
                // ETX check runs in its place before false is returned.
                if(results.ShouldFallBack)
                {
                    if (ElectronicFiling.isStrictEfeRestFlow())
                    {
                        LoggerUtil.CloudLoggingError("AdditionalTTDFiling", "Efile_Rest_Error - RequestEFEStatusFromHost : FallBack Error Code encountered ");
                        return false;
                    }
                    else
                    {
                        ElectronicFiling.isLocalEFileContingencyEnabled = true;
                        ElectronicFilingTransmitReturn.SendEFERestStatusCheckMetrics("UNKNOWN", "200", "Falling Back as one of the fallback error code was encountered");
                        ElectronicFilingTransmitReturn.SendEFERestContingencyMetrics("StatusCheck", "Error Code encountered,falling back to etx , switching on local contingency");
                        LoggerUtil.CloudLoggingError(EFE_REST_TAG, "Efile_Rest_Error - RequestEFEStatusFromHost : FallBack Error Code encountered ");
                        FireETXStatusCheck(interop);
                        returnValue = false;
                        return returnValue;
                    }
                   
                }
                if (results.DisplayMessageToUser)
                {
                    EasyStepActions.ShowAlert(results.ErrorMessage, MessageBoxButtons.OK);
                }

                // Get the Form status from the interop
                IFilingStatusInterop filingStatusInterop = Ioc.TryResolve<IFilingStatusInterop>();
                ITaxDataModelService taxService = Ioc.TryResolve<ITaxDataModelService>();
                String eFileStatus = null;
                if (filingStatusInterop != null && taxService != null)
                {
                    string formSetName = taxService.ActiveTaxReturnContext.ActiveGroupTemplate.Id;
                    FilingStatusType statusType = filingStatusInterop.GetStatusForFormset(formSetName);
                    eFileStatus = statusType.ToString();
                    Dictionary<string, string> additionalInfo = new Dictionary<string, string>();
                    additionalInfo["Status"] = eFileStatus;
                    ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("E-File Status", additionalInfo));
                }
                // Status metrics carry "UNKNOWN" when the form set status could not be read
                // because a service was not resolved.
                ElectronicFilingTransmitReturn.SendEFERestStatusCheckMetrics((eFileStatus == null ? "UNKNOWN" : eFileStatus), "200", "StatusCheck Success");

                if (!wasTransmitted.Equals(interop.IsTransmitted))
                {
                    RebuildToolBarIfSupportAnalysisAndAdvice();
                }
            }
            else
            {
                // A null response is logged as a timeout and sets the transmit error flag, yet
                // returns true, so FireEFERestStatusCheck recomputes HasTransmittedEF from the
                // unchanged interop state.
                LoggerUtil.CloudLoggingError(EFE_REST_TAG, "Efile_Rest_Error - RequestEFEStatusFromHost : Failed due to timeout, tid - " + tid);
                ElectronicFilingTransmitReturn.SendEFERestStatusCheckMetrics("UNKNOWN", "Timeout", "Didn't receive response");
                ReqeustStatusTransmitError = true;
                returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// Form-encoded body holding the dash-free filer ID and the auth token; every other field
        /// is a fixed value.
        /// </summary>
        private static string GetStatusCheckRequestBody(string taxPayerId, string authToken)
        {
            taxPayerId = taxPayerId.Replace("-", "");
            return ("filer=" + taxPayerId + "&auth=" + authToken + "&yr=23&hist=false&request_version=13.143&app_family=TurboTaxFamily");
        }

        /// <summary>
        /// 09282012
        /// WTE Security:Guard against vulnerability where the EFile status service returns a POTENT
        /// wihout the corresponding return having "potentially filed" flag set.
        /// In such cases, in GetStatus we need to set the "potentially filed" flag to true and proceed with the status update.
        /// </summary>
        /// <param name="interop"></param>
        /// <param name="responseFromServer"></param>
        private static void ForceStatusUpdate(
            IFilingStatusInterop interop, string responseFromServer)
        {
            // Marks each item the host reports as PotentiallyFiled with a non-empty form set,
            // using its class ID. Other items, and items without a form set, are skipped. Each
            // marked form set is logged.
            foreach (FilingStatusItem item in interop.GetStatusItems(responseFromServer))
            {
                if (item.FilingStatus == FilingStatusType.PotentiallyFiled &&
                    !string.IsNullOrEmpty(item.FormSet))
                {
                    interop.SetPotentiallyFiled(item.FormSet, item.ClassID);
                    Logger.Instance().Error(
                    "ForceStatusUpdate - Setting potentially filed for: " + item.FormSet);
                }
            }
        }

        /// <summary>
        /// The bool goes straight to the interop; the only caller in this class passes true. The
        /// debug trace service is obtained with Resolve rather than TryResolve.
        /// </summary>
        private static void UpdateFilingCounter(IFilingStatusInterop interop, bool incrementOrDecrement)
        {
            interop.UpdateFilingCounter(incrementOrDecrement);
            Ioc.Resolve<IEasyStepDebugTrace>().PostEFCounterChanged();
        }

        /// <summary>
        /// A false currentYear turns off retries and suppresses alerts. A prior-year error always
        /// returns false, while a current-year error shows the alert and still returns the host's
        /// OkToCheckStatus. A missing interop, endpoint or response gives false. Example: current
        /// year, HasError true and OkToCheckStatus true gives an alert and true.
        /// </summary>
        private static bool CheckIfVolumeOk(IFilingStatusInterop interop, bool currentYear)
        {
            if (interop == null)
            {
                return false;
            }

            Endpoint endpoint = EndpointBuilder.EndpointFromConfig(
                ConfigConst.ProductUrlConfiguration, "Endpoint.VOLUME CHECK STATUS");
            if (endpoint == null)
            {
                Logger.Instance().Error(
                    "ElectronicFilingStatus::CheckIfVolumeOk - Missing endpoint" +
                    " in UrlConfig; Endpoint.VOLUME CHECK STATUS");
                return false;
            }

            var webContext = new EFWebRequestContext
            {
                Title = "Status: CheckIfVolumeOK",
                AllowRetries = EFWebRequestContext.Retry.Allow,
                FailedRetryMessage = kEFStatusCheckFailed,
            };
            if (!currentYear)
            {
                webContext.AllowRetries = EFWebRequestContext.Retry.None;
            }

            if (ElectronicFiling.SaveTemporaryEFFiles)
            {
                webContext.ResponseFileName =
                    ElectronicFiling.GetTemporaryFile("VolumeCheckResponse_", ".txt");
            }

            string serverResponse = EasyStepWeb.GetResponse(endpoint, webContext);
            bool OkToCheckStatus = false;

            if (serverResponse != null)
            {
                VolumeCheckResponse results = interop.GetVolumeCheckResponse(serverResponse);
                if (results.HasError && currentYear)
                {
                    EasyStepActions.ShowAlert(results.ErrorMessage, MessageBoxButtons.OK);
                    OkToCheckStatus = results.OkToCheckStatus;
                }
                // For PY; do not show any error messages and return
                else if (results.HasError && !currentYear)
                {
                    OkToCheckStatus = false;
                }
                else
                {
                    OkToCheckStatus = results.OkToCheckStatus;
                }
            }
            return OkToCheckStatus;
        }

        /// <summary>
        /// Rebuilds the toolbar if the product supports AAA and the return is transmitted or PF
        /// Do not invoke this method in the context of reporting eFile on Save and exit,
        /// as doing so could end up clearing and rebuilding passwords leading to application crash
        /// </summary>
        public static void RebuildToolBarIfSupportAnalysisAndAdvice()
        {
            // Runs only when the analysis and advice config key is true. The topic label is
            // lower-cased before comparison, so "State Taxes" also picks RebuildTheTabBar2. Any
            // exception is logged and not rethrown.
            try {
                if (ConfigManager.GetBoolean(ConfigConst.WntaConfiguration, IsAnalysisAndAdviceSupportedKey, false))
                {
                    IOutline outline = Ioc.TryResolve<IOutline>();
                    if (outline != null)
                    {
                        string topicLabel = outline.CurrentTopic;
                        if (!string.IsNullOrWhiteSpace(topicLabel) && topicLabel.ToLower().Equals("state taxes"))
                        {
                            outline.RebuildTheTabBar2();
                        }
                        else
                        {
                            outline.RebuildTheTabBar();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("ElectronicFilingStatus:RebuildToolBarIfSupportAnalysisAndAdvice - Error occured in Rebuild Toolbar.", ex);
            }
        }


        /// <summary>
        /// Prior-year counterpart of GetEFileStatus, with no progress event and no routing token;
        /// exceptions are logged at trace level instead of reaching the caller.
        /// </summary>
        public static void GetPYEFileStatus()
        {
            try
            {
                IFilingStatusInterop interop = Ioc.TryResolve<IFilingStatusInterop>();
                if (interop == null)
                {
                    return;
                }

                ElectronicFiling.SetTempFilePath();

                GetPYStatus(interop);
                ElectronicFiling.RemoveTemporaryFiles();
            }
            catch (Exception ex)
            {
                Logger.Instance().Trace("Exception : " + ex.Message);
            }
        }

        private static void GetPYStatus(IFilingStatusInterop interop)
        {
            if (interop == null)
            {
                return; // don't attempt to get status if no interop is resolvable
            }

            // Does not choose between REST and ETX: prior-year status always goes through the
            // volume check and the Endpoint.EFSTATUS post.
            ITaxDataModelService taxDataService = Ioc.TryResolve<ITaxDataModelService>();
            bool currentYear = false; // recognized sentinel value
            // valid authentication in this context is not required
            if (CheckIfVolumeOk(interop, currentYear))
            {
                string taxpayerSSN = taxDataService.NamedValue(
                                        FieldAddressType.Filing, kVooDooAttr_PriorYearEFSSN, true);
                string taxpayerZip = taxDataService.NamedValue(
                                        FieldAddressType.Filing, kVooDooAttr_PriorYearEFZipCode, true);
                string fStatus = taxDataService.NamedValue(
                                        FieldAddressType.Filing, kVooDooAttr_PriorYearEFStatus, true);
                // Example traces: a stored "2" skips the request, while null, "3" or any other
                // value requests status. The SSN and zip read above serve as the ID and token.
                if (fStatus == null || fStatus != EFSTATUS_ACCEPTED || fStatus == EFSTATUS_REJECTED)
                {
                    if (ValidateCredentials(taxpayerSSN, taxpayerZip, currentYear))
                    {
                        // Only Acknowledged or Rejected change the stored code. NotFiled, which is
                        // also returned when the endpoint or the response is missing, and any
                        // other status leave it unchanged, so a later call asks again.
                        FilingStatusType statusType = RequestPYStatusFromHost(interop, taxpayerSSN, taxpayerZip);
                        if (statusType == FilingStatusType.Acknowledged)
                        {
                            taxDataService.SetNamedAttributeValue(
                                            kVooDooAttr_PriorYearEFStatus, EFSTATUS_ACCEPTED, false, false, 0);
                        }
                        if (statusType == FilingStatusType.Rejected)
                        {
                            taxDataService.SetNamedAttributeValue(
                                            kVooDooAttr_PriorYearEFStatus, EFSTATUS_REJECTED, false, false, 0);
                        }
                    }
                }
            }
        }

        private static FilingStatusType RequestPYStatusFromHost(
            IFilingStatusInterop interop, string taxPayerId, string authToken)
        {
            // NotFiled is the default returned whenever no request completes.
            FilingStatusType fStatus = FilingStatusType.NotFiled;
            if (interop == null)
            {
                return fStatus; // don't attempt to get status if no interop is resolvable
            }

            // Clears the shared error flag as the current-year request does, so a prior-year check
            // can reset or set the flag that GetEFileStatus reads.
            ReqeustStatusTransmitError = false;

            string cyTaxYear = "22";// This is 22 for TY23

            // The year string goes to the interop to build the request, and a fixed py_app
            // parameter is then appended.
            string statusRequest = interop.GetPYStatusRequest(taxPayerId, authToken, cyTaxYear);

            statusRequest = statusRequest + "&py_app=TURBOTAX";

            Endpoint endpoint = EndpointBuilder.EndpointFromConfig(
                ConfigConst.ProductUrlConfiguration, "Endpoint.EFSTATUS");
            if (endpoint == null)
            {
                Logger.Instance().Error(
                    "ElectronicFilingPYStatus::RequestPYStatusFromHost - Missing endpoint" +
                    " in UrlConfig; Endpoint.EFSTATUS");
                return fStatus;
            }
            // Retries are turned off for the prior-year post.
            var webContext = new EFWebRequestContext
            {
                Title = "Status: RequestStatusFromHost",
                AllowRetries = EFWebRequestContext.Retry.None,
                FailedRetryMessage = kEFStatusCheckFailed,
            };
            if (ElectronicFiling.SaveTemporaryEFFiles)
            {
                webContext.ResponseFileName =
                    ElectronicFiling.GetTemporaryFile("StatusResponse_", ".txt");
            }

            bool isGCFEnabled = false;
            string serverResponse = EasyStepWeb.GetPostResponse(endpoint, statusRequest, webContext, isGCFEnabled);
            if (serverResponse != null)
            {
                // get status
                fStatus = interop.GetPYStatusResponse(serverResponse, taxPayerId);
            }
            else
            {
                ReqeustStatusTransmitError = true;
            }
            return fStatus;
        }

        /// <summary>
        /// 
        /// Api to check whether a customer response is submitted and to make
        /// can see a restricred toolbar 'Analysis and Advice'
        /// 
        /// </summary>
        /// <param name="param1">ignored.</param>
        /// <param name="param2">ignored.</param>
        /// <param name="param3">ignored.</param>
        /// <param name="item">ignored.</param>
        /// <returns>Include if the return was transmitted or first federal filing reported, Exclude otherwise.</returns>
        public static TopicListFilterResults SupportAnalysisAndAdvice(
            string param1, string param2, string param3,
            OutlineItemConfiguration item)
        {
            // Include when the config key is on and either the interop reports the return as
            // transmitted or the filing service has reported a first federal filing. The filing
            // service is consulted only when the transmitted test fails. With the key off, the
            // result is always Exclude.
            bool condition = false;
            /* Disc:937 We have RestrctiveHandlerBehavior implemented at Form level which depends on the attribute AllFormsEIAAContinueWSecurity
             * the topics where handler functions are implemented will either be AnalysisAdviseBegin1 or Interview_Begin2.
             */
            if (ConfigManager.GetBoolean(ConfigConst.WntaConfiguration, IsAnalysisAndAdviceSupportedKey, false))
            {
                IFilingStatusInterop filingStatusInteropRes = Ioc.TryResolve<IFilingStatusInterop>();
                if (filingStatusInteropRes != null && filingStatusInteropRes.IsTransmitted)
                {
                    condition = true;
                }
                else
                {
                    IFilingService filingService = Ioc.TryResolve<IFilingService>();
                    if (filingService != null && filingService.HasReportedFirstFiling(AgencyFilingStatus.AgencyFilingTypes.Federal))
                    {
                        condition = true;
                    }
                }
            }

            if (!condition)
            {
                return TopicListFilterResults.Exclude;
            }

            return TopicListFilterResults.Include;
        }
        /// <summary>
        ///
        /// Api to check whether a customer response is submitted and to make
        /// can see a restricred toolbar 'Analysis and Advice'
        ///
        /// </summary>
        /// <param name="param1">ignored.</param>
        /// <param name="param2">ignored.</param>
        /// <param name="param3">ignored.</param>
        /// <returns>kEPRC_True if the toolbar is supported, kEPRC_False otherwise.</returns>
        public static string SupportAnalysisAndAdvice(string param1, string param2, string param3)
        {
            //must return a string so that we don't force the branch to be taken
            string result = "kEPRC_False";

            // Delegates to the filter overload with nulls, which it ignores, and maps Include to
            // kEPRC_True.
            if (SupportAnalysisAndAdvice(null, null, null, null)
                == TopicListFilterResults.Include)
            {
                result = "kEPRC_True";
            }

            return result;
        }
    }
}
