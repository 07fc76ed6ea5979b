namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Forms;
    using System.Xml;
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Base.Config;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.UI;
    using Intuit.Dalvevik.Wte.Kernel;
    using Intuit.Dalvevik.Wte.Kernel.Config;
    using Intuit.Dalvevik.Wte.Service.Analytics.Import;
    using Intuit.Dalvevik.Wte.Service.Authentication;
    using Intuit.Dalvevik.Wte.Service.Fuego.WebPlayer;
    using Intuit.Dalvevik.Wte.Service.Import;
    using Intuit.Dalvevik.Wte.Service.Import.QuickBooks;
    using Intuit.Dalvevik.Wte.Service.Interview;
    using Intuit.Dalvevik.Wte.Service.Outline;
    using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Kernel.Core;

    /// <summary>
    /// EasyStep actions used by the import flow.
    /// </summary>
    public static class Import
    {
        /// <summary>
        /// Accounts that need user input before import.
        /// </summary>
        public static IList<Account> AccountsForUserInput = new List<Account>();

        /// <summary>
        /// Accounts that need user review before import.
        /// </summary>
        public static IList<Account> AccountsForUserReview = new List<Account>();

        #region EasyStep Methods

        /// <summary>
        /// Method for EntetMap of the Import EasyStepMap.
        /// </summary>
        /// <example>
        /// To call:
        ///  EZScript form
        ///   Call Intuit.Dalvevik.Wte.Service.EasyStep.Import.Import.EnterMap;
        ///  C# Script form
        ///   ActionManager.CallMethod("Intuit.Dalvevik.Wte.Service.EasyStep.Import.Import.EnterMap", null);
        /// </example>
        public static void EnterMap()
        {
            IImportService importService = Ioc.Resolve<IImportService>();
            importService.InitializeContext();

            //Display progress screen
            ProgressEventArgs progress = new ProgressEventArgs(string.Empty, "Please wait...", true);
            progress.Manual = true;
            ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, null, progress);
            try
            {
                importService.InitializeImport(false);

            }
            finally
            {
                // The progress display is ended even when initialization throws, so the UI never
                // stays stuck on the wait screen.
                Intuit.Dalvevik.Map.UI.Wpf.ProgressManager.Instance.EndProgress();
            } 
        }

        /// <summary>
        /// Used when leaving the Import Step Map
        /// </summary>
        /// <example> EZScript        :      call Intuit.Dalvevik.Wte.Service.EasyStep.Import.Import.LeaveMap <br />
        /// C# Script      :      ActionManager.CallMethod("Intuit.Dalvevik.Wte.Service.EasyStep.Import.Import.LeaveMap", null);
        /// </example>
        public static void LeaveMap()
        {
            //Cleaning out the history file, in case the user decides to go back through the import steps.
            Ioc.TryResolve<IEasyStepInterop>().History.EatHistory(new EZStepLocation("easystep\\EP_IMPORT.xml", "EnterEIN"));
            Ioc.TryResolve<IEasyStepInterop>().History.EatHistory(new EZStepLocation("easystep\\EP_IMPORT.xml", "ImportStart"));

            //Set ImportContext to null so when the user comes back to import, it is as if they never imported.
            Ioc.Resolve<IImportService>().ImportContext = null;
        }
        
        /// <summary>
        /// This is used by ImportStart Screen.  Depending on what is already selected in the config, this will jump to the right screen or use that id.
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <example> EZScript        :     call Intuit.Dalvevik.Wte.Service.EasyStep.Import.IsSourceIDSelected <br />
        /// C# script      :     ActionManager.CallMethod("Intuit.Dalvevik.Wte.Service.EasyStep.Import.Import.IsSourceIDSelected", null);
        /// </example>
        /// <returns>Response codes <br />
        /// kEPRC_Unknown  :       False, User has to select one from the current ImportType before going to ImportSelection <br />
        /// kEPRC_True     :       True, config already had one selected and we will proceed with that selection <br />
        /// kEPRC_Button1  :       Button 1, ImportType for this section is Other <br />
        /// kEPRC_Button2  :       Button 2, SourceId is not necessary for this ImportType, proceed onto ImportSelection
        /// </returns>
        public static string IsSourceIDSelected(string param1, string param2, string param3)
        {
            string rc = "kEPRC_Unknown";

            //Check to see if the SourceId has been set, in case the user is going back through the screen steps
            IImportService importService = Ioc.TryResolve<IImportService>();

            // A source that is already set means the user is coming back through the steps. In
            // that case the starting type is not looked at again.
            if (!string.IsNullOrEmpty(importService.ImportContext.SelectedSourceID))
            {
                if (importService.ImportContext.ImportType == ImportSourceType.Mint)
                {
                    importService.ImportContext.SelectedSourceID = "Mint";
                }

                rc = "kEPRC_True";
            }
            else
            {
                switch (importService.ImportStartingType)
                {
                    case ImportStartType.Accounting:
                        // Now Accounting banner will have directly go to Other flow.
                        importService.ImportContext.ImportType = ImportSourceType.Other;
                        break;

                    case ImportStartType.Payroll:
                        // These flags are combined with bitwise OR, so the checks further down
                        // test each bit on its own.
                        importService.ImportContext.ImportType = ImportSourceType.RealEstate | ImportSourceType.PostalInfo | ImportSourceType.ErrorReport;
                        if (importService.DebugConfiguration.IsPayrollProvideAddedToFIList)
                        {
                            importService.ImportContext.ImportType |= ImportSourceType.Payroll;
                        }
                        break;

                    case ImportStartType.ItsDeductible:
                        importService.ImportContext.ImportType = ImportSourceType.TaxableEvents;
                        break;
                }

                IDictionary<string, string> sources = Ioc.Resolve<IImportInterop>().GetSourceByType(importService.ImportContext.ImportType, null);

                //Check to see if there is only one source returned in that list.  If so, then set the source ID and proceed as normal
                if (sources.Count == 1)
                {
                    importService.ImportContext.SelectedSourceID = sources.Values.ToList<string>()[0];
                }

                //If the Source was set, return true, that way we will jump to ImportReview
                if (!string.IsNullOrEmpty(importService.ImportContext.SelectedSourceID))
                {
                    rc = "kEPRC_True";
                }
                else
                {
                    // Other is compared for equality, so it must be the only flag set for Button1
                    // to be returned.
                    if (importService.ImportContext.ImportType == ImportSourceType.Other)
                    {
                        rc = "kEPRC_Button1";
                    }
                    else if ((importService.ImportContext.ImportType & ImportSourceType.PostalInfo) == ImportSourceType.PostalInfo || (importService.ImportContext.ImportType & ImportSourceType.RealEstate) == ImportSourceType.RealEstate || (importService.ImportContext.ImportType & ImportSourceType.ErrorReport) == ImportSourceType.ErrorReport)
                    {
                        rc = "kEPRC_Button2";
                    }
                }               
            }

            return rc;
        }

        /// <summary>
        /// Determines if the current flow is from interview.
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <returns>A true response code if the import is coming from interview</returns>
        public static string ImportingFromInterview(string param1, string param2, string param3)
        {
            if (!Ioc.TryResolve<IImportService>().ImportContext.FromInterview)
            {
                return "kEPRC_False";
            }

            return "kEPRC_True";
        }

        /// <summary>
        /// Gets the data from mint for one account.  All Mint accounts will be pulled at the data stage.
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <returns>Response Codes <br />
        /// kEPRC_Button1  :       Success <br />
        /// kEPRC_Button2  :       Error <br />
        /// kEPRC_Button3  :       More Accounts <br />
        /// kEPRC_Button4  :       EndImport
        /// </returns>
        public static string GetMintSingleAccountData(string param1, string param2, string param3)
        {
            //Get the import context to find out what we are importing from
            IImportService importService = Ioc.Resolve<IImportService>();
            ImportContext ic = importService.ImportContext;

            //Get the list of current accounts that we have
            ICollection<ImportSourceAccounts> prevSources = Ioc.Resolve<IImportService>().ImportSourceAccountList;

            // currentSourceIndex moves forward once per call, even when that source fails, so
            // every call reaches the next source until it equals the count.
            int lastAccount = ic.Mint.sourceIDs.Count;

            //Let the UI know we are finished
            if (ic.Mint.currentSourceIndex == lastAccount)
            {
                if (prevSources.Count > 0)
                {
                    return "kEPRC_Button3"; // Flow back to the accounts selection
                }
                else
                {
                    return "kEPRC_Button4"; //No more accounts and no previous accounts, must have been a Done or Credentials Failed.
                }
            }

            //Get the source ID
            ic.SelectedSourceID = ic.Mint.sourceIDs.Values.ToList<string>()[ic.Mint.currentSourceIndex];


            //Begin call to webservice

            // Set the password to null, since it's not being saved in QB it will just be blank in this method call.
            SecureString passwd = new SecureString();
            string response = ImportProxyManager.GetResponse(null, passwd, null, string.Empty);
            passwd.Dispose();
            // End call to webservice

            ParseResults results = Ioc.Resolve<IImportService>().ParseStream(response);

            //Set the index to go to the next Mint account
            ic.Mint.currentSourceIndex++;

            //if there was valid data, continue
            if (results.Success)
            {
                return "kEPRC_Button1";
            }
            else
            {
                AlertEventArgs eventArgs = new AlertEventArgs("This import was unsuccessful. " + 
                    "\n\n" +
                    "There isn't any tax-related info to import right now. No problem - we'll help you enter the information and continue with your return.",
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Exclamation);
                ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, eventArgs);

                // Try the next source.
                return "kEPRC_Button2";
            }
        }

        /// <summary>
        /// Uses the map mapping system to return a certain response code.  This will go to which import we are doing after the user selects where they will import from.
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <returns>Maps the selected sourceID to a response code <br />
        /// kEPRC_Unknown   :   when selected SourceId is null <br />
        /// Button1         :   when PDF import is selected <br />
        /// Button2         :   when TXF import is selected <br />
        /// Button4         :   when QBImport is selected
        /// </returns>
        public static string MapSourceIDToTarget(string param1, string param2, string param3)
        {
            string rc = "kEPRC_Unknown";
            IImportService importService = Ioc.TryResolve<IImportService>();

            // This is to handle instances where the ImportType name and its applicable SourceID name are different.
            if (importService.ImportContext == null ||
                string.IsNullOrEmpty(importService.ImportContext.SelectedSourceID) ||
                importService.ImportContext.SelectedSourceID == "badsourceid")
            {
                return rc;
            }

            switch (importService.ImportContext.SelectedSourceID)
            {
                case "PDFImport":
                    rc = "kEPRC_Button1";
                    break;

                // Determines if it's a TXF import (or a Rental Manager People to People's Return import)
                case "TXF":
                case "RentalMgrTXF":
                    rc = "kEPRC_Button2";
                    break;

                case "Quicken":
                    QuickenImportStartedMetrics();
                    rc = "kEPRC_Button8";
                    // kEPRC_Button8 is kept only when a Quicken import is possible. Otherwise the
                    // code falls through to Button9.
                    if (importService.CanDoQuickenImport())
                    {
                        break;
                    }
                    rc = "kEPRC_Button9"; // Go back to UI and show the min support version message.
                    break;

                // Determines if it's a QuickBooks import (Cash, Accrual or Both)
                case "QuickBooks":
                case "QuickBooksCash":
                case "QuickBooksAccrual":
                    QuickBooksImportStartedMetrics();
                    rc = "kEPRC_Button4";
                    break;

                case "ImportFromIDO":
                    rc = "kEPRC_Button5";
                    break;

                case "Mint":
                    rc = "kEPRC_Button6";
                    break;
                default:
                    rc = "kEPRC_Button10"; //"MapSourceToTarget" xmlhandler will do any remapping if needed
                    break;
            }
            return rc;
        }

        // Determines wether to hide the data acquisistion screen before importing.
        // This works only for Standard imports.
        // 
        // @param param1   Not used   
        // @param param2   Not used
        // @param param3   Not used
        //
        // @return Response codes <br />      
        public static string HideDataAquisistionScreen(string param1, string param2, string param3)
        {
            string rc = "kEPRC_Unknown";

            IImportService importService = Ioc.TryResolve<IImportService>();

            if (importService == null)
            {
                return rc;
            }
            
            bool isPayrollProvider = IsPayrollProvider();

            // When the acquisition screen is shown, only the screen to go to is chosen here, and
            // no data is fetched.
            if (!importService.ImportContext.InterviewHideDataAquisitionScreen)
            {
                if (!importService.ImportContext.FromInterview)
                {
                    rc = (importService.DebugConfiguration.IsPayrollProvideAddedToFIList && isPayrollProvider) ? "kEPRC_Button2" : "kEPRC_Button1";
                }
                else
                {
                    rc = isPayrollProvider ? "kEPRC_Button2" : "kEPRC_Button3";
                }

                return rc;
            }

            // Note : At this point it's assumed that this import is from interview.
            
            // Ensure the provider selected is under maintenance.
            if (isPayrollProvider && Maintainance(string.Empty, string.Empty, string.Empty).Equals("kEPRC_True"))
            {
                return "kEPRC_Button7";
            }

            importService.ImportContext.ImportableIDList = new List<string>();

            // The password is not saved in QB, so an empty one is passed in this method call.
            SecureString passwd = new SecureString();
            string strResponse = ImportProxyManager.GetResponse(null, passwd, null, string.Empty);
            passwd.Dispose();

            ParseResults results = importService.ParseStream(strResponse);

            if (results.Success)
            {
                rc = importService.ImportContext.ImportToTarget ? "kEPRC_Button4" : "kEPRC_Button5";
                // Hiding the reconciliation screen takes priority over the ImportToTarget choice.
                if (importService.ImportContext.InterviewHideDataReconciliationScreen)
                {
                    rc = "kEPRC_Button6";
                }
            }
            else
            {
                // Authentication failures show no alert, and the rc stays as it was.
                if (!results.AuthError)
                {
                    AlertEventArgs eventArgs = new AlertEventArgs(string.IsNullOrEmpty(results.StatusMessage) ? "This import was unsuccessful. " +
                        "\n\n" +
                        "No problem - we'll help you enter the information and continue with your return." : results.StatusMessage,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, eventArgs);
                    if (isPayrollProvider)
                    {
                        rc = "kEPRC_Button8"; // Show the error in W-2 and respective 1040 or 1120-S 
                    }
                }
            }

            if (isPayrollProvider)
            {
                W2 analyticsObject = new W2()
                {
                    isIntuitHosted = true,
                    Step = W2Steps.W2Login.ToString(),
                    W2SignInStatus = results.Success ? W2Status.Success.ToString() : W2Status.Failed.ToString(),
                    EventName = "Import",
                };

                ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(analyticsObject) { SendToSplunk = true });
                Intuit.Dalvevik.LoggerWindows.LoggerUtil.CloudLoggingInfo("W2_Import", "W2 Import(IHP) Status:" + (results.Success ? W2Status.Success.ToString() : W2Status.Failed.ToString()));
            }

            //Let the UI know we are finished
            return rc;
        }
        
        private static bool IsPayrollProvider()
        {
            bool isPayrollProvide = false;

            IImportService importService = Ioc.TryResolve<IImportService>();

            if (importService == null)
            {
                return false;
            }

            // With the debug flag, a provider counts as payroll when its ID is among the payroll
            // sources. Without it, the Payroll bit of ImportType decides.
            if (importService.DebugConfiguration.IsPayrollProvideAddedToFIList)
            {
                IList<string> idolist = new List<string>();
                IDictionary<string, string> payrollSources = Ioc.Resolve<IImportInterop>().GetSourceByType(ImportSourceType.Payroll, idolist);

                // If one or more PayRoll provider(s) available
                // check wheather selected provider is a PayRoll provider.
                if (payrollSources != null)
                {
                    foreach (KeyValuePair<string, string> item in payrollSources)
                    {
                        if (importService.ImportContext.SelectedSourceID == item.Value)
                        {
                            isPayrollProvide = true;
                            break;
                        }
                    }
                }
            }
            else
            { 
                isPayrollProvide = ((importService.ImportContext.ImportType & ImportSourceType.Payroll)== ImportSourceType.Payroll);
            }

            return isPayrollProvide;
        }
        /// <summary>
        /// Takes the ImportableUIList and checks off every ImportableItem that came through and kicks off import
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <example> EZScript :      call Intuit.Dalvevik.Wte.Service.EasyStep.Import.Import.HideDataReconcileScreen
        /// C# Script      :      ActionManager.CallMethod("Intuit.Dalvevik.Wte.Service.EasyStep.Import.Import.HideDataReconcileScreen", null);    
        /// </example>
        /// <returns>Response codes<br />
        /// kEPRC_Button1  :   ImportComplete <br />
        /// kEPRC_Button2  :   Import did not complete
        /// </returns>
        public static string HideDataReconcileScreen(string param1, string param2, string param3)
        {
            IImportService importService = Ioc.TryResolve<IImportService>();

            // Get Object that contains the checkboxes
            List<ImportableItem> importUIList = importService.ImportContext.ImportableUIList;

            // Check to see if the User Wants to import to a specific target or not
            if (!importService.ImportContext.ImportToTarget)
            {
                // Check every item in the list so that everything that came through gets imported.
                for (int i = 0; i < importUIList.Count; i++)
                {
                    importUIList[i].Checked = true;
                }
            }
            else
            {
                // For when the user would have had to target for importing
                importUIList[0].Checked = true;
            }

            ImportResults importResult = Ioc.TryResolve<IImportService>().Import();

            // Only Failed and Blocked show an alert. Any other result that is not Complete still
            // returns Button2, but without a message.
            if (importResult == ImportResults.ImportFailed || importResult == ImportResults.ImportBlocked)
            {
                //just pop this message up and let the user move on.
                string errorMessage = "This import was unsuccessful. " +
                        "\n\n" +
                        "No problem - we'll help you enter the information and continue with your return.";

                string errorItems = ImportErrorList();

                // The itemized error message replaces the generic one only when at least one error
                // was recorded.
                if (errorItems != null && errorItems.Length > 0)
                {
                    errorMessage = "Some of your information could not be imported due to the following errors:" + Environment.NewLine + Environment.NewLine + errorItems;
                }

                AlertEventArgs eventArgs = new AlertEventArgs(errorMessage,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, eventArgs);
            }
            //Mark the history that forms was reviewed if at least one form is imported
            if (importResult == ImportResults.ImportComplete)
            {
                WebPlayerContainerVM.UpdateNavDataStatus("import");
                Intuit.Dalvevik.LoggerWindows.LoggerUtil.CloudLoggingInfo("W2_Import", "W2 Import is Successful");
            }

            // Let the UI know we are finished
            if (importResult != ImportResults.ImportComplete)
            {
                return "kEPRC_Button2";
            }
            else
            {
                return "kEPRC_Button1";
            }
        }

        /// <summary>
        /// Called from the IDO depot object to Integrate with IDO/FlexShare client to trigger import from IDO application
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <example> EZScript        :      call called from IDO </example>
        /// <returns>Response codes</returns>
        public static string IDOImportUsingIUSWidget(string param1, string param2, string param3)
        {
            ImportIDOData flexShareIDO = new ImportIDOData();

            IImportService importService = Ioc.TryResolve<IImportService>();
            if (importService == null)
            {
                return null;
            }

            // Add the importable ID to the list.  This was added by request by Import Team
            importService.ImportContext.ImportableIDList = new List<string>();

            //Trigger IDO import
            string responseMessage = flexShareIDO.ImportFromIDO();

            // Validating response Message
            if (!string.IsNullOrEmpty(responseMessage))
            {
                // Retrieving UserId after importing from IDO
                string toReturnID = string.Empty;

                toReturnID = Ioc.Resolve<Intuit.Dalvevik.Wte.Service.Authentication.IAuthentication>().GetCurrentUserId(ScopeType.Tax);
                importService.ImportContext.ImportableIDList.Add(toReturnID);
                ParseResults results = importService.ParseStream(responseMessage);

                if (results.Success)
                {
                    if (!importService.ImportContext.ImportToTarget)
                    {
                        return "kEPRC_Button8";    //No discrepancy in Data. Hence Hiding review import data screen
                    }
                    else
                    {
                        return "kEPRC_Button7";    // showing review import data screen
                    }
                }
                else
                {
                    return "kEPRC_Button4";
                }
            }
            else
            {
                return "kEPRC_Button1";
            }
        }

        /// <summary>
        /// Checks to see if we need to jump to DocAvailability
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <returns>BoolCode <br />
        /// Yes, if we need to jump to DocAvailability <br />
        /// No, if we need to skip DocAvailability</returns>
        public static string ShowDocumentAvailabilityScreen(string param1, string param2, string param3)
        {
            string result = "kEPRC_False";

            IImportService importService = Ioc.TryResolve<IImportService>();
            if (importService != null && importService.ShowDocAvailability())
            {
                result = "kEPRC_True";
            }

            // Note :- Disable is for writing Automation to skip document availablity depending on test availablilty.
            if (importService.DebugConfiguration.IsSkipDocAvailCheck)
            {
                result = "kEPRC_False";
            }

            return result;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Generates a string of errors with an enumerated list
        /// </summary>
        /// <returns>The list of errors</returns>
        public static string ImportErrorList()
        {
            StringBuilder errors = new StringBuilder();

            IImportService importService = Ioc.TryResolve<IImportService>();

            if (importService != null && importService.ImportContext != null && importService.ImportContext.ImportErrorList != null)
            {
                int errorCounter = 1;

                foreach (string error in importService.ImportContext.ImportErrorList)
                {
                    // Numbering starts at 1 with one error on each line, for example "1. first
                    // error".
                    errors.AppendFormat("{0}. {1}{2}", errorCounter++, error, Environment.NewLine);
                }
            }

            return errors.ToString();
        }

        /// <summary>
        /// Exits import from the Easystep and Abandons the current flow back to Interview
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <returns>Ready Code</returns>
        public static string CancelImportFromEasyStep(string param1, string param2, string param3)
        {
            string screenName = string.Empty;
            switch(Ioc.TryResolve<IImportService>().ImportStartingType)
            {
                case ImportStartType.Payroll:
                    screenName = "FISourceSelection";
                    break;
                case ImportStartType.ItsDeductible:
                    screenName = "ItsDeductibleAuth";
                    break;
                default:
                    // Only a config that lists QuickBooks as the sole source goes back to the
                    // first QuickBooks screen. If that screen cannot be found, it goes back to
                    // ImportStart.
                    if (ConfigManager.GetString(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.Service.Import.ImportSources", string.Empty) == "QuickBooks")
                    {
                        var screen = GetFirstScreenInQBImportFlow();
                        screenName = screen != null ? screen.EntryId : "ImportStart";
                    }
                    else
                    {
                        screenName = "AccountingSourceSelection";
                    }
                    break;
            }
            
            Ioc.TryResolve<IEasyStepInterop>().History.EatHistory(new EZStepLocation("easystep\\EP_IMPORT.xml", screenName));
            Ioc.Resolve<IInterview>().SetUserControlResultCode((int)EasyStepResultCodeType.Cancel);

            return "kEPRC_Unknown";
        }

        /// <summary>
        /// Prints the list of errors in Easystep
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <returns>Response code <br />
        /// kEPRC_True     :   Showing print dialog <br />
        /// kEPRC_False    :   Not showing print dialog
        /// </returns>
        public static string PrintImportErrorList(string param1, string param2, string param3)
        {
            System.Windows.Documents.FlowDocument flowDocument = BuildDocument();

            if (flowDocument != null)
            {
                System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
                // The default is false, so a closed dialog counts as not printed.
                if (printDialog.ShowDialog().GetValueOrDefault(false) == true)
                {
                    printDialog.PrintDocument(((IDocumentPaginatorSource)flowDocument).DocumentPaginator, "Import Error Report");
                    return "kEPRC_True";
                }
            }

            return "kEPRC_False";
        }

        /// <summary>
        /// Creates a Flow Document for printing errors
        /// </summary>
        /// <returns>FlowDocument</returns>
        internal static FlowDocument BuildDocument()
        {
            FlowDocument flowDocument = null;

            IImportService importService = Ioc.TryResolve<IImportService>();

            if (importService == null || importService.ImportContext == null || importService.ImportContext.ImportErrorList == null)
            {
                return flowDocument;
            }

            // Create a new Flow Document to house title and all errors
            flowDocument = new FlowDocument();
            flowDocument.PagePadding = new Thickness(96);
            // An infinite column width keeps the report in a single column on the printed page.
            flowDocument.ColumnWidth = double.PositiveInfinity;

            // Make a Title
            Paragraph title = new Paragraph();
            title.FontSize = 24;
            title.FontWeight = FontWeights.Bold;
            title.TextAlignment = TextAlignment.Center;
            title.Inlines.Add(new Run("Import Error Report"));
            flowDocument.Blocks.Add(title);

            // List the errors, one paragraph each.
            int errorCounter = 1;

            foreach (string error in importService.ImportContext.ImportErrorList)
            {
                Paragraph paragraph = new Paragraph();
                paragraph.FontSize = 12;
                paragraph.Inlines.Add(new Run(string.Format("{0}. {1}", errorCounter++, error)));
                flowDocument.Blocks.Add(paragraph);
            }

            return flowDocument;
        }

        /// <summary>
        /// Starts a connection to QuickBooks and launches QB Company File selection popup.
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <returns>Response codes <br />
        /// kEPRC_Button2  :   Used to let EZ Step know that qb started and company file selected
        /// kEPRC_Button3  :   Used to let EZ Step know that no company file was selected
        /// kEPRC_Button4  :   Used to let EZ Step know that the connection was interrupted or the QB version is out of sync
        /// kEPRC_Button5  :   Used to let EZ Step know that other connection failure
        /// </returns>
        public static string StartQuickBooksImport(string param1, string param2, string param3)
        {
            IImportService importService = Ioc.TryResolve<IImportService>();
            // The import is always started with ConnectorType.None.
            ConnectorType importType = ConnectorType.None;

            try
            {
                // Initialize QB Connection, and pull QB data.
                if (!importService.InitializeQBImport(importType))
                {
                    ReportError("We're having trouble connecting to QuickBooks. Please make sure QuickBooks is installed and"
                                + " you've opened your company file at least once on this computer.");
                    return "kEPRC_Unknown";
                }
            }
            catch (System.ApplicationException ex)
            {
                ReportError("An error occurred while initializing QuickBooks import." + "\n\n" + ex.Message);
                Logger.Instance().Error("[QBImport]: Import.StartQuickBooksImport():: QB Initialization failed. Exception details: ", ex);
                return "kEPRC_Unknown";
            }

            // Start a connection to QB and if we could not connect,  or something wrong went wrong, jump to General Screen Manual Entry
            // Else jump to P&L
            string rc = "kEPRC_Unknown";

            IQBConnector qbConnector = importService.QBConnector;
            QBConnectStatus connCons = qbConnector.CanConnect();

            if (connCons == QBConnectStatus.Connected)
            {
                // QBConnected Successfully.
                rc = "kEPRC_Button2";
                QuickBooksInstallationStatusMetrics(isInstalled : true);
            }
            else
            {
                // An instance of UI communication QBImportMetricEventArgs to capture QuickBooks connection status
                QBImportMetricEventArgs metricsEventArgs;

                switch (connCons)
                {
                    // User did not select a CompanyFile. User need to select a CompanyFile.
                    case QBConnectStatus.NoCompanyFileSelected:
                        rc = "kEPRC_Button3";
                        break;

                    // QBVersion is out of Sync with req xml version
                    case QBConnectStatus.QBVersionOutOfSyncWithReqXmlVersion:
                    // Though we do not expect to refresh since we are capturing DataExt, Just as a precaution jump to Easystep flow
                    case QBConnectStatus.ImportInterruptedSoRefreshingQBSession:
                        rc = "kEPRC_Button4";
                        break;

                    // To Report Synonyms file not found Error
                    case QBConnectStatus.InValidSynonymFilePath:
                        string synonymsFilePath = qbConnector.TaxLineSynonymFinder != null ? qbConnector.TaxLineSynonymFinder.SynonymsFilePath : string.Empty;
                        rc = "kEPRC_Button5";
                        ReportError(string.Format("Cannot read the synonyms file '{0}'. Make sure the file exists in the above location and is not being accessed by any other program.", synonymsFilePath));
                        break;

                    // Cannot Connect to QBApplication as QBApplication is either not installed or upgraded to other year.
                    case QBConnectStatus.QBNotInstalled:
                    // To Report QuickBooks related Connection failures.
                    case QBConnectStatus.CannotConnectToQuickBooks:
                        ReportError("Cannot connect to QuickBooks. \n\n We'll help you enter your info manually so you can keep working on your taxes.");
                        rc = "kEPRC_Button5";
                        break;
                
                    default:
                        rc = "kEPRC_Button5";
                        break;
                }

                // Publish metric info
                metricsEventArgs = new QBImportMetricEventArgs(QBImportEventType.ImportFailedToStart);
                // The failure metric is sent for every status except Connected, including the user
                // not selecting a company file.
                metricsEventArgs.QBConnectStatus = Enum.GetName(typeof(QBConnectStatus), connCons);
                metricsEventArgs.QBVersionInfo = qbConnector.QBVersionInfo;
                ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Service.Import.QuickBooks.QBImportMetricEvent", null, metricsEventArgs);   
                QuickBooksInstallationStatusMetrics(isInstalled: false);
            }

            return rc;
        }

        private static void QuickenImportStartedMetrics()
        {
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("ImportFromQuicken", new Dictionary<string, string> { { "IsStarted", true.ToString() } }));
        }

        private static void QuickBooksImportStartedMetrics()
        {
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("ImportFromQuickBooks", new Dictionary<string, string> { { "IsStarted", true.ToString() } }));
        }

        private static void QuickBooksInstallationStatusMetrics(bool isInstalled)
        {
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("ImportFromQuickBooks", new Dictionary<string, string> { { "IsInstalled", isInstalled.ToString() } }));
        }

        private static void QuickBooksImportStatusMetrics(bool status)
        {
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("ImportFromQuickBooks", new Dictionary<string, string> { { "IsImported", status.ToString() } }));
        }

        /// <summary>
        /// Fetches the accounts in QB.
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <returns>Response codes <br />
        /// kEPRC_Button1  :   Continue import, Since all accounts are already assigned TL
        /// kEPRC_Button2  :   Accounts pending for user review
        /// kEPRC_Button3  :   Accounts pending for user input
        /// kEPRC_Button4  :   Used to let EZ Step know that other connection failure
        /// </returns>
        public static string FetchQuickBooksAccounts(string param1, string param2, string param3)
        {
            // Start a connection to QB and if we could not connect,  or something wrong went wrong, jump to General Screen Manual Entry
            // Else jump to P&L
            string rc = "kEPRC_Button4";
            IImportService importService = Ioc.TryResolve<IImportService>();
            IQBConnector qbConnector = importService.QBConnector;

            try
            {
                if (qbConnector != null && qbConnector.CurrentCompanyInfo != null)
                {
                    ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, null, new ProgressEventArgs("QBImport", "We're reviewing your QuickBooks information..."));

                    // Connect to the current Company file the user selected.
                    QBConnectStatus connStatus = importService.ConnectToQuickBooks(qbConnector, qbConnector.CurrentCompanyInfo.FilePath);
                    
                    if (connStatus == QBConnectStatus.Connected)
                    {
                        // The accounts are read only after a connection is made. When
                        // FetchQBAccounts fails, the rc stays Button4.
                        if (FetchQBAccounts())
                        {
                            #region Show info that import will be imported based on pending Taxline assignment
                            if (qbConnector.Accounts.Count > 0)
                            {
                                rc = "kEPRC_Button1";                          

                                // Number of accounts pending user input / review
                                IList<Account> accountsFoundInTaxMappizine = QBImportUtil.GetAccountsWithPendingTLA();
                                AccountsForUserInput = QBImportUtil.GetUnassignedAccountsThatNeedUserInput();
                                AccountsForUserReview = QBImportUtil.GetUnassignedAccountsThatNeedUserReview();

                                // When no accounts are pending, Button1 is returned. Otherwise
                                // user input takes priority over review. If both lists are empty,
                                // the Button1 set earlier stays.
                                if (accountsFoundInTaxMappizine.Count == 0)
                                {
                                    rc = "kEPRC_Button1";
                                }
                                else
                                {
                                    // Show User, how many accounts need user input
                                    if (AccountsForUserInput.Count > 0)
                                    {
                                        rc = "kEPRC_Button3";
                                    }//Show User, how many accounts need user review
                                    else if (AccountsForUserReview.Count > 0)
                                    {
                                        rc = "kEPRC_Button2";
                                    }
                                }

                                // Final stage for import. So mark that import is started.
                                QuickBooksImportStatusMetrics(status : true);
                            }
                            else
                            {
                                QBImportUtil.ReportError("Oops! It looks like there isn't any tax-related info in your QuickBooks company file. Select 'Skip Import' and we'll help you enter your info manually.");
                                rc = "kEPRC_Button4";
                                QuickBooksImportStatusMetrics(status : false);
                            }
                            #endregion
                        }                     
                    }        
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error("[QBImport]: Import.FetchQuickBooksAccounts(): Error occurred while fetching accounts fom QB. Exception details: ", e);
            }
            finally
            {
                // Import not necessarily be completed.
                if (qbConnector != null)
                {
                    qbConnector.Disconnect();
                }
            }

            return rc;
        }

        /// <summary>
        /// Fetches the accounts from QB Company file. 
        /// It uses chart of accounts report for identifying list of accounts and then merges them with P&L Report and Balance Sheet Report's acccounts.
        /// </summary>
        /// <returns>true if successfully retreived accounts, otherwise false.</returns>
        /// <remarks>
        /// Chart of Accounts report fetches net value for each account that do not have any transaction in the company file (P&L/ Balance Sheet).
        /// </remarks>
        private static bool FetchQBAccounts()
        {
            bool qbAccountsFetched = false;
            if (Ioc.TryResolve<IImportService>().QBConnector != null)
            {
                IList<Account> profitLossAccounts = null;
                IList<Account> balanceSheetAccounts = null;

                FetchAcountsFromQBReports(out profitLossAccounts, out balanceSheetAccounts);

                // If the query params are missing, both lists come back empty but not null. In
                // that case accounts are still set, just with none in them.
                if (profitLossAccounts != null && balanceSheetAccounts != null)
                {                    
                    SetQBAccounts(profitLossAccounts, balanceSheetAccounts);
                    qbAccountsFetched = true;
                }
            }

            return qbAccountsFetched;
        }

        /// <summary>
        /// Merges the account from the chart of account's and report's account(Profit Loss/ Balance Sheet).
        /// </summary>
        /// <param name="chartOfAccounts"> list of accounts returned by the chart of accounts(COA) report query. It might/might not contain accounts that either has a transaction.</param>
        /// <param name="accountsInReport">list of accounts returned by the profit loss or balance sheet report query, Hence it also contains the amount values. If the net amount for the account is '0' then the account is not reported. list of accounts.</param>
        private static void MergeAccounts(List<Account> chartOfAccounts, ref IList<Account> accountsInReport)
        {
            string taxNode = EasyStepActions.GetPrimaryTaxForm();

            foreach (Account reportAccount in accountsInReport)
            {
                // Match account from report with chart of Account based on full name.
                Account matchingAccount = chartOfAccounts.Find(account => account.FullName == reportAccount.FullName);

                if (matchingAccount == null)
                {
                    // QB Supports `comments` (sort of a year info actually) in the account attribute.
                    // In those cases report account full name will be different since the comment is appended to the original full name.
                    // couple of examples : `Acc > V_Street Lamp Replacements` (Report Account name) and `Acc V_Street Lamp Replacements`(Actual full name).
                    // Research shows that the comment is always appended within `>` and `<`.

                    // @why account name check? Some times even though there is a difference in name, we still need to match based on name.
                    matchingAccount = chartOfAccounts.Find(account => account.Name == reportAccount.Name);
                }

                if (matchingAccount != null)
                {
                    // Updating values from chart of accounts into corresponding accounts in the report.
                    // Even though the chart of accounts is more trust worthy its still safe to update only specific attributes.
                    reportAccount.ListID = matchingAccount.ListID;
                    reportAccount.Number = matchingAccount.Number;
                    reportAccount.Name = matchingAccount.Name;
                    reportAccount.FullName = matchingAccount.FullName;
                    reportAccount.Description = matchingAccount.Description;
                    reportAccount.IsActive = matchingAccount.IsActive;
                    reportAccount.Type = matchingAccount.Type;

                    // Sometimes TLA from Chart of accounts are little better since it would've been 
                    // selected by the user in the COA.
                    // A TLA that was selected by the customer is kept as it is.
                    if (matchingAccount.TaxLine != null && matchingAccount.TaxLine.ID > 0)
                    {
                        reportAccount.TaxLine = matchingAccount.TaxLine;
                    }
                    else
                    {
                        reportAccount.TaxLine = GetMatchingTaxLine(matchingAccount, taxNode);
                    }

                    // The split type is worked out after the TaxLine is set, because it is derived
                    // from the report account as updated here.
                    reportAccount.PendingSplitType = QBImportUtil.GetSplitType(reportAccount);
                }
            }
        }

        /// <summary>
        /// Fetches the acounts from QB Reports i.e;  P&L Report and Balance Sheet Report in sepearte lists.        
        /// </summary>
        /// <param name="profitLossAccounts">profit loss report accounts</param>
        /// <param name="balanceSheetAccounts">balance sheet report accounts.</param>
        private static void FetchAcountsFromQBReports(out IList<Account> profitLossAccounts, out IList<Account> balanceSheetAccounts)
        {
            IQBConnector qbConnector = Ioc.TryResolve<IImportService>().QBConnector;
            profitLossAccounts = new List<Account>();
            balanceSheetAccounts = new List<Account>();
            
            QueryParams qbQueryParams = qbConnector.QBQueryParams;
            if (qbQueryParams == null)
            {
                return;
            }

            //Account from P & L report.
            List<Account> chartOfAccounts = qbConnector.GetChartOfAccounts();
            profitLossAccounts = qbConnector.GetPAndLReportAccounts(qbQueryParams.StartDate, qbQueryParams.EndDate, qbQueryParams.AccountingMethod);

            #region merge acounts from chart of accounts
            if (chartOfAccounts != null && profitLossAccounts != null)
            {
                MergeAccounts(chartOfAccounts, ref profitLossAccounts);

                // Account from Balance Sheet
                if (ConfigManager.GetBoolean(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.Service.Import.ImportBalanceSheet", false))
                {
                    balanceSheetAccounts = qbConnector.GetBalanceSheetReportAccounts(qbQueryParams.EndDate, qbQueryParams.AccountingMethod);

                    if (balanceSheetAccounts != null && balanceSheetAccounts.Count > 0)
                    {
                        MergeAccounts(chartOfAccounts, ref balanceSheetAccounts);

                        // After the merge, the opening-balance and retained-earnings equity
                        // accounts are dropped from the balance sheet, matched case-insensitively.
                        // CheckForBalanceSheetImport adds a computed "Net Income" equity account
                        // in their place.
                        IList<Account> netIncomeAccount = balanceSheetAccounts.Where(account => account.Type == QBAccountType.Equity
                        && (string.Compare(account.Name, "Opening Balance Equity", true) == 0
                        || string.Compare(account.Name, "Opening Bal Equity", true) == 0
                        || string.Compare(account.Name, "Retained Earnings", true) == 0)).ToList();

                        foreach (Account account in netIncomeAccount)
                        {
                            balanceSheetAccounts.Remove(account);
                        }
                    }
                }
            }
            #endregion
        }


        /// <summary>
        /// Sets the QB accounts into the QB connector.
        /// </summary>
        /// <param name="profitLossAccounts">P&L Report Accounts</param>
        /// <param name="balanceSheetAccounts">Balance Sheet Report Accounts</param>
        private static void SetQBAccounts(IList<Account> profitLossAccounts, IList<Account> balanceSheetAccounts)
        {
            IQBConnector qbConnector = Ioc.TryResolve<IImportService>().QBConnector;

            #region merging accounts and sorting
            List<Account> accounts = new List<Account>();
            accounts.AddRange(profitLossAccounts);
            accounts.AddRange(balanceSheetAccounts);

            Logger.Instance().Info(string.Format("[QBImport]: Import.SetQBAccounts():: {0} accounts will be imported into the tax return", accounts.Count));
            qbConnector.Accounts = accounts;
            // Split order is assigned after the full P&L plus balance sheet list is stored on the
            // connector.
            QBImportUtil.SetSplitOrder();
            #endregion
        }

        /// <summary>
        /// Gets the tax line matching coresponding to the account.
        /// </summary>
        /// <param name="matchingAccount">Given acccount</param>
        /// <param name="formsetID">Formset ID, i.e 1065, 1120 or 1120S.</param>
        /// <returns>The matching tax line corresponding to the account, or null if it cannot be found.</returns>
        internal static TaxLine GetMatchingTaxLine(Account matchingAccount, string formsetID)
        {
            TaxLine taxLine = null;
            IQBConnector qbConnector = Ioc.TryResolve<IImportService>().QBConnector;

            if (matchingAccount.TaxLine != null && qbConnector.TaxLineSynonymFinder != null)
            {
                taxLine = qbConnector.TaxLineSynonymFinder.GetTaxLine(matchingAccount.TaxLine.ID, matchingAccount.Type, formsetID);
            }

            return taxLine;
        }

        /// <summary>
        /// Checks to see if we need to ask the user what the accounting basis is.
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <returns>Response codes <br />
        /// kEPRC_True     :   Ask, the customer if accura or cash should be used <br />
        /// kEPRC_False    :   We already know or do not need to ask what basis to use
        /// </returns>
        public static string CheckToConfirmAccountingBasis(string param1, string param2, string param3)
        {
            string rc = "kEPRC_True";
            IImportService importService = Ioc.TryResolve<IImportService>();
            IQBConnector qbConnector = importService.QBConnector;

            string selectedQBImportSource = importService.ImportContext.SelectedSourceID;

            // If the source ID already names cash or accrual, the user is not asked. Any basis
            // from QuickBooks other than Cash leads to asking.
            if (selectedQBImportSource == "QuickBooksCash")
            {
                qbConnector.QBQueryParams.AccountingMethod = AccountingMethod.Cash;
                rc = "kEPRC_False";
                Logger.Instance().Trace("Import.ConfirmAccountingBasis: User already chose Cash.");
            }
            else if (selectedQBImportSource == "QuickBooksAccrual")
            {
                qbConnector.QBQueryParams.AccountingMethod = AccountingMethod.Accrual;
                rc = "kEPRC_False";
                Logger.Instance().Trace("Import.ConfirmAccountingBasis: User already chose Accrual.");
            }
            else if (qbConnector.CurrentCompanyInfo != null)
            {
                AccountingMethod qbAccountingMethod = qbConnector.CurrentCompanyInfo.AccountingBasis;
                switch (qbAccountingMethod)
                {
                    case AccountingMethod.Cash:
                        qbConnector.QBQueryParams.AccountingMethod = qbAccountingMethod;
                        rc = "kEPRC_False";
                        Logger.Instance().Trace("Import.ConfirmAccountingBasis: Setting from QB is Cash.");
                        break;

                    default:
                        rc = "kEPRC_True";
                        Logger.Instance().Trace("Import.ConfirmAccountingBasis: Setting from QB is Accrual.");
                        break;
                }
            }
            else
            {
                Logger.Instance().Error("Import.ConfirmAccountingBasis: IQBConnector.CurrentCompanyInfo is null");
                rc = "kEPRC_True";
            }

            return rc;
        }

        private static void ReportError(string errorMsg)
        {
            AlertEventArgs eventArgs = new AlertEventArgs(
                errorMsg,
                MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation);

            ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, eventArgs);
        }

        /// <summary>
        /// Check if Go Back to Interview from Import Step.
        /// This method Check if User is trying to go back from Importing QuickBooks data, if true,
        /// Applicatioon will go back to interview else to Quick Import(Mint,TXF,PDF) Download.
        /// </summary>
        /// <returns>"true" if the selected source is QuickBooks Cash or Accrual, otherwise an empty string.</returns>
        public static string ShouldGoBackToInterviewFromQBImportSteps()
        {
            string result = "";
            IImportService importService = Ioc.TryResolve<IImportService>();

            string selectedQBImportSource = importService.ImportContext.SelectedSourceID;
            if (((selectedQBImportSource == "QuickBooksCash")
                || (selectedQBImportSource == "QuickBooksAccrual")))
            {
                result = "true";
            }

            return result;
        }

        public static string JumpBackToQBImportStart(string param1, string param2, string param3)
        {
            EZStepLocation qbImportStepSubFlow1 = new EZStepLocation("easystep\\EP_IMPORT.xml", "QBFindCompanyFileDialog");
            EZStepLocation qbImportStepSubFlow2 = new EZStepLocation("easystep\\EP_IMPORT.xml", "QBSelectCompanyFileDialog");

            // Jump back to Application.Window, otherwise UI gets a little weired.
            IHistory history = Ioc.TryResolve<IEasyStepInterop>().History;

            // The company file selection step is tried first, then the find step. Only if both are
            // missing from history does it fall back to the first import screen with a cancel.
            if (history.EatHistory(qbImportStepSubFlow2))
            {
                Ioc.Resolve<IInterview>().JumpToEasyStep(qbImportStepSubFlow2.MapId, qbImportStepSubFlow2.EntryId, string.Empty);
            }
            else if (history.EatHistory(qbImportStepSubFlow1))
            {
                Ioc.Resolve<IInterview>().JumpToEasyStep(qbImportStepSubFlow1.MapId, qbImportStepSubFlow1.EntryId, string.Empty);
            }
            else
            {
                EZStepLocation firstStep = GetFirstScreenInQBImportFlow();

                if (firstStep == null)
                {
                    return "kEPRC_Unknown";
                }

                history.EatHistory(firstStep);                
                Ioc.Resolve<IInterview>().SetUserControlResultCode((int)EasyStepResultCodeType.Cancel);
            }

            return "kEPRC_Unknown";
        }

        public static EasyStepResultCodeType QuickBooksImportBack()
        {
            EasyStepResultCodeType rcCancel = EasyStepResultCodeType.Invalid;

            // The entry into the Import Start screen contains an additional history item that is 
            // not added when coming from the back action from the back action from this screen.
            // The History.GetPreviousValidHistoryItem() call will not clear the additional history item
            // so we need to check this first and do a special return for this case and then clear the
            // additional history item so that forward, back, forward, works.
            // Note: This check is only needed going back through the EasyStep Screens option 
            // because the IdentifyDocument screen back button will do a get previous history item

            if (IsFirstScreenInQBImport())
            {
                rcCancel = GetResultCodeToGoBackFromFirstScreenInQBImport();
            }

            else
            {
                // Go back to QB Import Start screen from all screen I/O flows except for screens between 
                // first one and the last one.
                rcCancel = EasyStepResultCodeType.Cancel;
            }

            return rcCancel;
        }

        /// <summary>
        /// Determine if the current screens are first screens in the Import flow 
        /// </summary>
        /// <returns> True if current screen is first screen</returns>
        private static bool IsFirstScreenInQBImport()
        {
            bool isFirstScreen = false;

            IHistory hist = Ioc.TryResolve<IEasyStepInterop>().History;
            HistoryItem importScreenHist = new HistoryItem(new EZStepLocation("easystep\\EP_IMPORT.xml", "ImportStart"), PersistenceType.DataModel, string.Empty);

            HistoryItem current = hist.CurrentHistory;
            // SetPreviousToCurrent moves the history pointer back one item. The current item is
            // then re-added so the history is left as it was, since this method only checks the
            // position.
            HistoryItem previous = hist.SetPreviousToCurrent();

            hist.Add(current);

            if (current.Equals(importScreenHist) || previous.Equals(importScreenHist))
            {
                isFirstScreen = true;
            }

            return isFirstScreen;
        }

        /// <summary>
        /// Gets the result code used to go back from the first screen in the Import flow 
        /// </summary>
        /// <returns>The result code to go back with</returns>
        private static EasyStepResultCodeType GetResultCodeToGoBackFromFirstScreenInQBImport()
        {
            EasyStepResultCodeType rcCancel = EasyStepResultCodeType.Invalid;

            IHistory history = Ioc.TryResolve<IEasyStepInterop>().History;

            // From the interview, back returns to the finish map. Otherwise, when only one import
            // source is configured, the current entry is removed from history before cancelling.
            if (Ioc.Resolve<IImportService>().ImportContext.FromInterview)
            {
                rcCancel = EasyStepResultCodeType.ReturnToFinishMap;
            }
            else
            {
                rcCancel = EasyStepResultCodeType.Cancel;

                // Split gives one element for an empty config as well, so an empty value counts as
                // a single source.
                if (ConfigManager.GetString(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.Service.Import.ImportSources", string.Empty).Split(new char[] { ';' }).Length == 1)
                {
                    history.EatHistory(new EZStepLocation(history.CurrentHistory.MapId, history.CurrentHistory.EntryId));
                }
            }

            return rcCancel;
        }

        private static EZStepLocation GetFirstScreenInQBImportFlow()
        {
            IHistory history = Ioc.TryResolve<IEasyStepInterop>().History;

            if (history == null)
            {
                return null;
            }

            bool isFirstScreenFound = false;
            //this is to compare with the entry point in easystep.
            HistoryItem importScreenHist = new HistoryItem(new EZStepLocation("easystep\\EP_IMPORT.xml", "ImportStart"), PersistenceType.DataModel, string.Empty);
            EZStepLocation firstScreenOfImportFlow = null;
            IList<HistoryItem> importScreenHistory = new List<HistoryItem>();

            // Walks the history backward until the step just before the "ImportStart" entry is
            // found. Every item passed on the way is recorded so it can be put back afterwards.
            while (!isFirstScreenFound)
            {
                HistoryItem current = history.CurrentHistory;
                importScreenHistory.Add(current);
                HistoryItem previous = history.SetPreviousToCurrent();

                //Since first history item will be always Interview Mapid, nop need to iterate further. 
                if (previous == null)
                {
                    break;
                }
                               
                if (previous != null && previous.Equals(importScreenHist))
                {
                    isFirstScreenFound = true;
                    // The first import screen is the one right after ImportStart, not ImportStart
                    // itself.
                    firstScreenOfImportFlow = new EZStepLocation(current.MapId, current.EntryId);
                }
            }

            // Items are re-added in reverse of the order they were removed, which rebuilds the
            // history exactly. Skipping this would leave the user's back navigation truncated.
            for (int i = importScreenHistory.Count - 1; i >= 0; i--)
            {
                history.Add(importScreenHistory[i]);
            }

            importScreenHistory.Clear();

            return firstScreenOfImportFlow;
        }

        /// <summary>
        /// Launches QuickBooks from Quick Import Flow
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <returns>kEPRC_Unknown</returns>
        /// <example> EZScript        :      call Intuit.Dalvevik.Wte.Service.EasyStep.Import.Import.LaunchQuickBooks <br />
        /// C# Script      :      ActionManager.CallMethod("Intuit.Dalvevik.Wte.Service.EasyStep.Import.Import.LaunchQuickBooks", null);
        /// </example>
        public static string LaunchQuickBooks(string param1, string param2, string param3)
        {
            Ioc.Resolve<IImportService>().QBConnector.LaunchQuickBooks();
            return "kEPRC_Unknown";
        }

        public static string SplitQuickBooksAccounts(string param1, string param2, string param3)
        {
            string rc = "kEPRC_Button1";
            IQBConnector qbConnector = Ioc.TryResolve<IImportService>().QBConnector; 

            if (qbConnector != null)
            {
                IList<Account> qbAccounts = qbConnector.Accounts;
                int orderNo = qbConnector.QBQueryParams.NextSplitOrder;

                // Picks the account whose SplitOrder equals the next order number. If none
                // matches, Button1 is returned, which means no further split.
                Account splitAccount = qbAccounts.Where(account => account.SplitOrder == orderNo).FirstOrDefault();

                if (splitAccount != null)
                {
                    switch (splitAccount.PendingSplitType)
                    {
                        case AccountSplitType.VehicleSplit:
                            rc = "kEPRC_Button2";
                            break;

                        case AccountSplitType.MealsSplit:
                            rc = "kEPRC_Button3";
                            break;

                        case AccountSplitType.HomeSplit:
                            rc = "kEPRC_Button4";
                            break;

                        default:
                            rc = "kEPRC_Button1";
                            break;
                    }
                }
            }

            return rc;
        }

        public static string ParseQuickBooksAccounts(string param1, string param2, string param3)
        {
            string rc = "kEPRC_Button2";
            IQBConnector qbConnector = Ioc.TryResolve<IImportService>().QBConnector;
            if (qbConnector != null)
            {
                // Order matters here. Splits are expanded before the balance sheet decision, and
                // both must finish before the XML is built from the connector's accounts.
                PrepareAccountsForImport(qbConnector);
                CheckForBalanceSheetImport(qbConnector);

                int accountsToImport = 0;
                string accountXML = GetAccountXml(qbConnector, out accountsToImport);

                // Import only if there are accounts to import.
                if (accountsToImport > 0)
                {
                    ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, null, new ProgressEventArgs("QBImport", "Importing..."));

                    IImportService importService = Ioc.TryResolve<IImportService>();
                    ParseResults parsedResults = importService.ParseStream(accountXML.ToString());
                    if (parsedResults.Success)
                    {
                        List<string> importableUIList = new List<string>();
                        importableUIList.Add(qbConnector.CurrentCompanyInfo.DisplayName);

                        importService.ImportContext.ImportableIDList = importableUIList;
                        rc = "kEPRC_Button1";
                    }
                    else
                    {
                        ImportContext importContext = importService.ImportContext;

                        // An empty UI list after a failed parse gets the "nothing to import"
                        // message. Otherwise the generic failure message is shown.
                        if (importContext.ImportableUIList.Count == 0)
                        {
                            // The year in this message is fixed in the code and not read from the
                            // return.
                            string message = string.Format("Your QuickBooks company file does not have any accounts to be imported. (This may be because there is no {0} data entered, or your accounts have been marked as non-tax items.) If you have information you would like to include in the return, we'll help you enter it manually.", "2023");

                            if (importContext.FromInterview)
                            {
                                message = "It looks like your QuickBooks company file doesn't have any information to import at this time. We'll gather all the information we need as we work on your return.";
                            }

                            AlertEventArgs eventArgs = new AlertEventArgs(
                                message,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                            ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, eventArgs);
                        }
                        else
                        {
                            AlertEventArgs eventArgs = new AlertEventArgs(
                                "This import was unsuccessful. " + "\n\n"
                                + "No problem - we'll help you enter the information and continue with your return.",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                            ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, eventArgs);
                        }

                        QBImportMetricEventArgs importMetricsEventArgs = new QBImportMetricEventArgs(QBImportEventType.ImportCompleted);
                        importMetricsEventArgs.ImportCompleteStatus = "ImportFailed";
                        importMetricsEventArgs.ImportErrors = importContext.ImportErrorList;
                        ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Service.Import.QuickBooks.QBImportMetricEvent", null, importMetricsEventArgs);                      
                    }
                }
                else
                {
                    // This is a pre-condition.  So inform user, before proceeding with actual task.
                    AlertEventArgs eventArgs = new AlertEventArgs(
                            "Oops! It looks like there isn't any tax-related info in your QuickBooks company file. Select 'Skip Import' and we'll help you enter your info manually.",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation);
                    ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, null, eventArgs);
                }
            }

            return rc;
        }

        private static void PrepareAccountsForImport(IQBConnector qbConnector)
        {
            IList<Account> accounts = qbConnector.Accounts;

            IList<Account> accountsForImport = new List<Account>();

            foreach (Account account in accounts)
            {
                bool isSplitType = false;
                // One of the sub-split accounts.
                if (account.PendingSplitType == AccountSplitType.VehicleSplit || account.PendingSplitType == AccountSplitType.MealsSplit || account.PendingSplitType == AccountSplitType.HomeSplit)
                {
                    isSplitType = true;
                }

                // This account may have have been split already during the pre-proecession.
                if (account.RelatedAccounts != null && account.RelatedAccounts.Count > 0)
                {
                    // Assumption : Either one of the split accounts that do not have a value (Zero values, shouldn't be considered for import)
                    foreach (Account splitAccount in account.RelatedAccounts)
                    {
                        // For accounts with a pending split, zero-amount sub-accounts and a
                        // zero-amount parent are dropped. Accounts without a split are kept
                        // whatever their amount.
                        if (!isSplitType || splitAccount.Amount != 0)
                        {
                            accountsForImport.Add(splitAccount);
                        }
                    }
                }

                // Assumption :  The account either wasn't split, or it doesn't contain a value, than the replacements made above;
                if (!isSplitType || account.Amount != 0)
                {
                    accountsForImport.Add(account);
                }
            }

            // The connector's list is replaced with the filtered one. The later steps
            // CheckForBalanceSheetImport and GetAccountXml work on this list.
            qbConnector.Accounts = accountsForImport;
        }

        public static string ShowMutipleCopyReconciliationDialog(string param1, string param2, string param3)
        {
            bool showMultipleCopyScreen = false;

            IImportService importService = Ioc.TryResolve<IImportService>();
            ImportContext importContext = importService.ImportContext;

            // Multiple copy screen should not be shown if importing directly to target.
            if (!importContext.ImportToTarget)
            {
                string showMultipleCopyScreenForRentalProperty = "Intuit.Dalvevik.Wte.Service.Import.QuickBooks.ShowMultipleCopyReconScreenForRentalProperty";

                // Determine if the rental property multiple can will be shwon or skipped.
                // Assumption for now, is the default behavoir would be to skip depending on the absence of the above config.
                bool multipleRentalPropertyAvailable = ConfigManager.GetBoolean(ConfigConst.WntaConfiguration, showMultipleCopyScreenForRentalProperty, false);

                // Check if any of the importable item has multiple copy target.
                // Also Bring Multiple Copy reconciliation screen if the config is set.
                foreach (ImportableItem item in importContext.ImportableUIList)
                {
                    if (item.HasMultipleCopyTarget && item.PotentialTargets != null && item.PotentialTargets.Count > 0)
                    {
                        // More than one target always brings up the screen. A single target brings
                        // it up only when the rental config is on; otherwise that target is chosen
                        // automatically.
                        if (multipleRentalPropertyAvailable || item.PotentialTargets.Count > 1)
                        {
                            showMultipleCopyScreen = true;
                        }
                        else if (item.PotentialTargets.Count == 1)
                        {
                            Target potentialTarget = item.PotentialTargets[0];

                            if (potentialTarget != null)
                            {
                                item.UserSelectedTargetIndex = potentialTarget.Index;
                            }
                        }
                    }
                }
            }

            return showMultipleCopyScreen ? "kEPRC_True" : "kEPRC_False";
        }

        /// <summary>
        /// Determine if QB Balance Sheet Report has to and determine accounts based on given conditions.
        /// </summary>
        /// <param name="qbConnector">current qb connector</param>
        private static void CheckForBalanceSheetImport(IQBConnector qbConnector)
        {
            IList<Account> allAccounts = qbConnector.Accounts;

            qbConnector.WillImportBalanceSheet = ShouldImportBalanceSheet(allAccounts);

            if (qbConnector.WillImportBalanceSheet)
            {
                // CY Net Income = (Total Income) - (Cost of Sales) - (Total Expenses)
                double incomeTotalAmt = allAccounts.Where(incomeAccount => incomeAccount.Type == QBAccountType.Income).Sum(incomeAccount => incomeAccount.Amount);
                double costOfSaleTotalAmt = allAccounts.Where(cogsAccount => cogsAccount.Type == QBAccountType.CostOfGoodsSold).Sum(cogsAccount => cogsAccount.Amount);
                double expenseTotalAmt = allAccounts.Where(expenseAccount => expenseAccount.Type == QBAccountType.Expense).Sum(expenseAccount => expenseAccount.Amount);

                // Net income is income minus cost of goods sold minus expenses. For example,
                // 100,000 - 30,000 - 20,000 = 50,000.
                double netIncome = incomeTotalAmt - costOfSaleTotalAmt - expenseTotalAmt;
                TaxLine netIncomeTaxLine = QBImportUtil.GetNetIncomeTaxLine(EasyStepActions.GetPrimaryTaxForm());

                // If the form has no net-income tax line, the balance sheet accounts are still
                // kept, but no net income line is added.
                if (netIncomeTaxLine != null)
                {
                    allAccounts.Add(new Account
                        {
                            Name = "Net Income",
                            Description = "Net Income",
                            Type = QBAccountType.Equity,
                            TaxLine = netIncomeTaxLine,
                            Amount = netIncome
                        });
                }
            }
            else
            {
                // When no balance sheet is imported, only income, expense and COGS accounts are
                // kept. The loop runs backward so RemoveAt does not shift the indexes still to be
                // visited.
                for (int index = allAccounts.Count - 1; index >= 0; index--)
                {
                    switch (allAccounts[index].Type)
                    {
                        case QBAccountType.Income:
                        case QBAccountType.Expense:
                        case QBAccountType.CostOfGoodsSold:
                            // Do nothing
                            break;
                        default:
                            allAccounts.RemoveAt(index);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Determine if we have to Balance Sheet Report based on following conditions.
        ///  a) State tax return requires Balance Sheet
        ///  b) Total Assets meet given threshold criteria
        ///  c) Total Gross receipt is >= $250,000
        /// This method checks for all the above conditions until one criteria is met.
        /// </summary>
        /// <param name="allAccounts">All accounts in the chart of accounts.</param>
        /// <returns>true if optional Balance Sheet has to be imported, false otherwise.</returns>
        private static bool ShouldImportBalanceSheet(IList<Account> allAccounts)
        {
            // Pre-condition
            if (!allAccounts.Where(account => account.Type == QBAccountType.CurrentAsset || account.Type == QBAccountType.CurrentLiability ||
                    account.Type == QBAccountType.Equity || account.Type == QBAccountType.FixedAsset ||
                    account.Type == QBAccountType.OtherAsset || account.Type == QBAccountType.LongtermLiability).Any())
            {
                Logger.Instance().Info("[QBImport]: Import.ShouldImportBalanceSheet():: PreCondition Failure: No Balance sheet accounts to import");
                return false;
            }

            bool stateMandatesBalanceSheet = false;
            bool totalAssetsMeetCriteria = false;
            bool totalGrossReceiptsMeetCriteria = false;

            // Criteria 1, determine if the State mandates balance sheet.
            ITaxDataModelService tdmService = Ioc.TryResolve<ITaxDataModelService>();
            if (tdmService != null)
            {
                string requiredValue = tdmService.NamedValue(FieldAddressType.State, "QBBalanceSheetRequired", true);

                // The state field must be "X" once trimmed and compared case-insensitively. Any
                // other value, or an empty one, does not count as a mandate.
                if (!string.IsNullOrEmpty(requiredValue) && requiredValue.Trim().ToUpper() == "X")
                {
                    stateMandatesBalanceSheet = true;
                }
                
                Logger.Instance().Info(string.Format("[QBImport]: Import.ShouldImportBalanceSheet():: Criteria1 stateMandatesBalanceSheet = {0}", stateMandatesBalanceSheet));
            }


            if (stateMandatesBalanceSheet)
            {
                //All other criteria would become redundant if the state mandates balance sheet.
                return true;
            }

            // Criteria 2, Total Assets Below given Threshold
            double equityThreshold = 250000;
            double llcThreshold = 1000000;

            string irsFormset = EasyStepActions.GetPrimaryTaxForm();

            double totalAssets = allAccounts.Where(balanceSheetAccount => balanceSheetAccount.Type == QBAccountType.CurrentAsset || balanceSheetAccount.Type == QBAccountType.FixedAsset || balanceSheetAccount.Type == QBAccountType.OtherAsset)
                                                .Sum(balanceSheetAccount => balanceSheetAccount.Amount);
            // The asset threshold is 1,000,000 for formset "1065" and 250,000 for all others. The
            // test is inclusive, so assets of exactly 250,000 qualify.
            if (totalAssets >= (irsFormset == "1065" ? llcThreshold : equityThreshold))
            {
                totalAssetsMeetCriteria = true;
            }
        
            Logger.Instance().Info(string.Format("[QBImport]: Import.ShouldImportBalanceSheet():: Criteria2 totalAssetsMeetCriteria = {0}. Total Assets = {1}, Formset = {2} (for LLC >= 1,000,000 rest >= 250,000)", totalAssetsMeetCriteria, totalAssets, irsFormset));


            if (totalAssetsMeetCriteria)
            {
                // All other criteria would become redundant if Total Assets meet threshold criteria.
                return true;
            }

            // Criteria 3, Total Gross Receipts Below given Thresold
            double grossConstThreshold = 250000;

            double  totalGrossReceipts = CalculateTotalGrossReceipts(allAccounts);
            if (totalGrossReceipts >= grossConstThreshold)
            {
                totalGrossReceiptsMeetCriteria = true;
            }

            Logger.Instance().Info(string.Format("[QBImport]: Import.ShouldImportBalanceSheet():: Criteria3 totalGrossReceiptsMeetCriteria = {0}. Total Gross Receipts = {1} (should be >= 250,000)", totalGrossReceiptsMeetCriteria, totalGrossReceipts));

            if (totalGrossReceiptsMeetCriteria)
            {
                return true;
            }

            // Default Scenario
            return false;
        }

        /// <summary>
        /// Calculate TotalGrossReceipts. This is sum of all income accounts (in IRS formset specific lines) minus sum of all sales return and allowances accounts(in IRS formset specific lines).
        /// </summary>
        /// <param name="allAccounts">All accounts in the chart of accounts.</param>
        /// <returns>totalGrossReceipts</returns>
        private static double CalculateTotalGrossReceipts(IList<Account> allAccounts)
        {
            double totalGrossReceipts = 0;
            IDictionary<string, int[]> formsetTaxlines = new Dictionary<string, int[]>();

            // TotalIncomeAll = Sum{txln1617,1629,1813,1744,1759,1774,1789;loc=1}
            formsetTaxlines.Add("1065", new int[] { 1617, 1629, 1813, 1744, 1759, 1774, 1789 });

            // TotalIncomeAll = Sum{txln1003,1009,1011,1017;loc=1}
            formsetTaxlines.Add("1120", new int[] { 1003, 1009, 1011, 1017 });

            // TotalIncomeALL = Sum{txln1259,1269,1501,1382,1410,1437,1464;loc=1}
            formsetTaxlines.Add("1120S", new int[] { 1259, 1269, 1501, 1382, 1410, 1437, 1464 });

            string taxNode = EasyStepActions.GetPrimaryTaxForm();
            // Formsets not in this table give gross receipts of 0, so criterion 3 never passes for
            // them.
            if (formsetTaxlines.ContainsKey(taxNode))
            {
                int[] irsTaxLines = formsetTaxlines[taxNode];
                foreach (Account account in allAccounts)
                {
                    // An account counts at most once, because its single TaxLine ID can equal only
                    // one entry in the array.
                    foreach (int taxline in irsTaxLines)
                    {
                        if(account.TaxLine != null && account.TaxLine.ID == taxline)
                        {
                            totalGrossReceipts += account.Amount;
                        }
                    }
                }
            }

            return totalGrossReceipts;
        }

        public static string GetMinimumSupportedQuickenVersion()
        {
            return ConfigManager.GetString(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.Service.Import.MinimumSupportedQuickenUserVersion", string.Empty);
        }

        public static string GetUpSellQuickenVersion()
        {
            return ConfigManager.GetString(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.Service.Import.UpsellQuickenUserVersion", string.Empty);
        }

        public static string ImportQuickBooksAccounts(string param1, string param2, string param3)
        {
            ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, null, new ProgressEventArgs("QBImport", "Importing..."));

            IImportService importService = Ioc.TryResolve<IImportService>();
            IQBConnector qbConnector = importService.QBConnector;

            ImportResults importResult = importService.Import();
            if (importResult == ImportResults.ImportComplete)
            {
                // Set up this file as the one to open for next import
                importService.QuickBooksFileName = importService.QBConnector.CurrentCompanyInfo.FilePath;
            }

            PublishQBImportMetrics(importService, qbConnector, importResult);

            // Disconnect from QB so that user's can reselect different company file in subsequent import.
            qbConnector.Disconnect();

            return "kEPRC_Done";
        }

        public static string ImportBusinessInfoFromQuickBooks(string param1, string param2, string param3)
        {
            ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, null, new ProgressEventArgs("QBImport", "Getting Your Business Information From QuickBooks..."));

            IImportService importService = Ioc.TryResolve<IImportService>();

            if (importService != null)
            {
                importService.ImportBusinessInfo();

                if (importService.LeadByQBContext != null)
                {
                    CompanyInfo companyInfo = importService.LeadByQBContext.SelectedCompanyInfo;

                    if (companyInfo != null)
                    {
                        //Set the QuickBooks File Name
                        importService.QuickBooksFileName = companyInfo.FilePath;

                        //Set the QuickBooks Accounting Basis
                        importService.QBAccountingBasis = companyInfo.AccountingBasis;
                    }

                    IDictionary<string, string> businessImportOutcomeProps = new Dictionary<string, string>();
                    businessImportOutcomeProps["FormsetID"] = companyInfo != null ? companyInfo.TaxForm : string.Empty;
                    businessImportOutcomeProps["ScreensVisited"] = importService.LeadByQBContext.ScreensVisited;
                    MetricsAggregatorEventArgs uiMetricInfo = new MetricsAggregatorEventArgs("LBQ.ImportSuccess", businessImportOutcomeProps);
                    ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, uiMetricInfo);
                }
            }
            return "kEPRC_Done";
        }

        public static string CheckIfCompanyFileSelectionNeeded(string param1, string param2, string param3)
        {
            string rc = "kEPRC_True";
            IImportService importService = Ioc.TryResolve<IImportService>();

            if (importService != null)
            {
                string lastOpenedFile = importService.QuickBooksFileName;
                // Only an existing file is validated. A missing or deleted one leaves kEPRC_True,
                // which asks for a new file.
                if (!string.IsNullOrEmpty(lastOpenedFile) && (File.Exists(lastOpenedFile)))
                {
                    bool isValid = ValidateCompanyFileSelection(lastOpenedFile);
                    if (isValid)
                    {
                        rc = "kEPRC_False";
                    }
                    else
                    {
                        rc = "kEPRC_Button1";
                    }
                }

                // Default will be to select a new file, (Reasons: Import from different QBFile is allowed Or the last imported file got deleted)
            }
            
            return rc;
        }

        public static string CanFindCompanyFiles(string param1, string param2, string param3)
        {
            string rc = "kEPRC_False";
            IQBConnector qbConnector = Ioc.TryResolve<IImportService>().QBConnector;

            if (qbConnector != null)
            {
                var companies = qbConnector.GetCompanies();
                if (companies.Count > 0)
                {
                    rc = "kEPRC_True";
                }
                else
                {
                    rc = "kEPRC_False";
                }
            }

            return rc;
        }
        public static bool ValidateCompanyFileSelection(string companyFileName)
        {
            bool isValid = false;

            IQBConnector qbConnector = Ioc.TryResolve<IImportService>().QBConnector;
            try
            {
                if (qbConnector != null && !string.IsNullOrEmpty(companyFileName))
                {
                    ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, null, new ProgressEventArgs("QBImport", "We're reviewing your QuickBooks information..."));

                    // Connect to the current Company file the user selected.
                    if (ConnectToQuickBooks(companyFileName))
                    {
                        Logger.Instance().Info("[QBImport]: Import.FetchAccountsFromQB():: Successfully connected to company file: " + companyFileName);
                        if (ValidateCompany(qbConnector.CurrentCompanyInfo))
                        {
                            SetAccountingPeriod();
                            isValid = true;
                        }
                        else
                        {
                            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent",
                               null,
                               new MetricsAggregatorEventArgs("ImportFromQuickBooks", new Dictionary<string, string> { { "IsImported", false.ToString() } }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("[QBImport]: Import.ValidateCompanyFileSelection(): Error occurred while validating selected QB Company File. Exception details: ", ex);
            }
            finally
            {
                // The connector is disconnected whatever the result, so validation leaves no
                // connection open.
                if (qbConnector != null)
                {
                    //Disconnect to just the current connection. 
                    qbConnector.Disconnect();
                }
            }
            return isValid;
        }

        private static bool ConnectToQuickBooks(string companyFile)
        {
            IQBConnector qbConnector = Ioc.TryResolve<IImportService>().QBConnector;
            if (qbConnector == null)
            {
                return false;
            }

            QBConnectStatus connStatus = Ioc.TryResolve<IImportService>().ConnectToQuickBooks(qbConnector, companyFile);

            // Publish metric info
            QBImportMetricEventArgs metricsEventArgs;
            metricsEventArgs = new QBImportMetricEventArgs(connStatus == QBConnectStatus.Connected ? QBImportEventType.ImportInitiated : QBImportEventType.ImportFailedToStart);
            metricsEventArgs.QBConnectStatus = Enum.GetName(typeof(QBConnectStatus), connStatus);
            metricsEventArgs.QBVersionInfo = qbConnector.QBVersionInfo;
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Service.Import.QuickBooks.QBImportMetricEvent", null, metricsEventArgs);

            return connStatus == QBConnectStatus.Connected;
        }

        /// <summary>
        /// check if the company user selected is validate to it's formset and prior year's return.
        /// </summary>
        /// <param name="company">CompanyInfo</param>
        /// <returns>true if is valid company, false otherwise.</returns>
        private static bool ValidateCompany(CompanyInfo company)
        {
            bool isValidCompany = true;

            //Check if the formset of the selected company file matches current formset for the return
            string irsFormset = EasyStepActions.GetPrimaryTaxForm();

            // The formset must match exactly. When it does not, the error message shows the
            // QuickBooks form first and then the return's form.
            if (irsFormset != company.TaxForm)
            {
                isValidCompany = false;
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.Append("It looks like your business type in QuickBooks {1} doesn't match the type of tax return we're currently preparing {0}. ")
                          .Append("Please update your 'Income Tax Form Used' in your QuickBooks file under 'Company Information' before importing.");

                QBImportUtil.ReportError(string.Format(strBuilder.ToString(), irsFormset, company.TaxForm));
            }

            return isValidCompany;
        }

        private static void SetAccountingPeriod()
        {
            IQBConnector qbConnector = Ioc.TryResolve<IImportService>().QBConnector;
            if (qbConnector != null)
            {
                int firstMonth = qbConnector.CurrentCompanyInfo.FirstMonthIncomeTaxYear;
                // The tax year is fixed here rather than read from the return, so the period
                // always starts in that year on the company's first fiscal month.
                int year = int.Parse("2023");

                DateTime nStartDate = new DateTime(year, firstMonth, 1);
                // End is one hour before the same day a year later. For a first month of 1, the
                // window runs from Jan 1 00:00 to Dec 31 23:00, so the last hour of the year falls
                // outside the range.
                DateTime nEndDate = nStartDate.AddYears(1).Subtract(new TimeSpan(1, 0, 0));

                QueryParams qbQueryParams = qbConnector.QBQueryParams;
                if (qbQueryParams != null)
                {
                    qbQueryParams.StartDate = nStartDate;
                    qbQueryParams.EndDate = nEndDate;
                }
            }
        }
        
        /// <summary>
        /// Save TaxLines to QuickBooks file.
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <returns>kEPRC_Button1</returns>
        public static string SaveTLAsBackToQuickBooks(string param1, string param2, string param3)
        {
            if (((IBaseImmutableConfiguration)ConfigManager.GetConfiguration(ConfigConst.WntaPreferences)).GetBoolean("Intuit.Dalvevik.Wte.Service.Import.QuickBooks.SaveTaxLines", false))
            {
                IQBConnector qbConnector = Ioc.TryResolve<IImportService>().QBConnector;
                SaveTaxLinesToQuickBooks(qbConnector);
            }
            return "kEPRC_Button1";
        }

        /// <summary>
        /// Publish metrics for QB Import.
        /// Based on the importResult.
        /// </summary>
        /// <param name="importService">current import service.</param>
        /// <param name="qbConnector">current qbconnector.</param>
        /// <param name="importResult">import result</param>
        private static void PublishQBImportMetrics(IImportService importService, IQBConnector qbConnector, ImportResults importResult)
        {
            if (importService == null
            || qbConnector == null)
            {
                return;
            }

            QBImportMetricEventArgs importMetricsEventArgs = null;

            //if import is successful
            if (importResult == ImportResults.ImportComplete)
            {
                importMetricsEventArgs = new QBImportMetricEventArgs(QBImportEventType.ImportCompleted);
                importMetricsEventArgs.ImportCompleteStatus = "ImportSuccess";
                importMetricsEventArgs.BalanceSheetImported = qbConnector.WillImportBalanceSheet;
                IList<Account> importedAccounts = qbConnector.Accounts;
                importMetricsEventArgs.ImportedAccountInfoList = new List<string>();
                if (importedAccounts != null)
                {
                    for (int accIdx = 0; accIdx < importedAccounts.Count(); accIdx++)
                    {
                        Account account = importedAccounts[accIdx];
                        // The index argument is not used by this format string. An account
                        // without a TaxLine is reported with TaxLineID 0.
                        int taxLineId = account.TaxLine != null ? account.TaxLine.ID : 0;
                        importMetricsEventArgs.ImportedAccountInfoList.Add(string.Format("AccountName: '{1}'; TaxLineID: {2}; AccountType: {3}", accIdx, account.Name, taxLineId, account.Type));
                    }
                }
                ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Service.Import.QuickBooks.QBImportMetricEvent", null, importMetricsEventArgs);
            }
            else //Else import failed.
            {
                importMetricsEventArgs = new QBImportMetricEventArgs(QBImportEventType.ImportCompleted);
                importMetricsEventArgs.ImportCompleteStatus = "ImportFailed";
                importMetricsEventArgs.ImportErrors = importService.ImportContext.ImportErrorList;
                ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Service.Import.QuickBooks.QBImportMetricEvent", null, importMetricsEventArgs);
            }
        }

        /// <summary>
        /// Save TaxLines to QuickBooks file.
        /// </summary>
        /// <param name="qbConnector">current qbconnector.</param>
        private static void SaveTaxLinesToQuickBooks(IQBConnector qbConnector)
        {
            if (qbConnector == null)
            {
                return;
            }

            // Saving goes ahead only if at least one tax line assignment was made in this app.
            if (qbConnector.Accounts == null || !qbConnector.Accounts.Any(account => account.TLAWasDoneInTurboTax))
            {
                return;
            }

            try
            {
                if (qbConnector.CurrentCompanyInfo != null)
                {
                    if (qbConnector.Connect(qbConnector.CurrentCompanyInfo.FilePath) == QBConnectStatus.Connected)
                    {
                        qbConnector.UpdateAccounts();
                    }
                }
            }
            catch (Exception excp)
            {
                Logger.Instance().Warn("[QBImport]: QBSDKConnector.SaveTaxLinesToQuickBooks():: An error occurred while updating accounts in QB. Company file '" + qbConnector.CurrentCompanyInfo.FilePath + "'. Exception Message: ", excp);
            }
            finally
            {
                qbConnector.Disconnect();
            }
        }

        /// <summary>
        /// Remove the unimported accounts from QB Accounts.
        /// </summary>
        /// <returns>list of actual QB accounts that were not imported.</returns>
        public static IList<Account> RemoveUnimportedAccounts()
        {
            IList<Account> unimportedAccounts = new List<Account>();
            IImportService importService = Ioc.TryResolve<IImportService>();
            IList<Account> qbAccounts = importService.QBConnector.Accounts;
            List<string> importErrors = importService.ImportContext.ImportErrorList;

            if (importErrors != null && importErrors.Count > 0)
            {
                foreach (string importError in importErrors)
                {
                    string accountName = string.Empty;
                    double amount = 0;
                    
                    GetAccountDetailsFromError(importError, out accountName, out amount);

                    // Accounts are matched on name plus exact amount. Every account with the same
                    // name and amount is removed, so duplicates are all dropped together.
                    foreach (Account qbAccount in qbAccounts.Where(account => account.Name == accountName && account.Amount == amount))
                    {
                        unimportedAccounts.Add(qbAccount);
                    }
                }

                foreach (Account unimportedAccount in unimportedAccounts)
                {
                    qbAccounts.Remove(unimportedAccount);
                }
            }

            return unimportedAccounts;
        }

        /// <summary>
        /// Get the account name and amount from the import error.
        /// </summary>
        /// <param name="importError">Import error string message.</param>
        /// <param name="accountName">Out param containing account name.</param>
        /// <param name="amount">Out param containing amount</param>
        private static void GetAccountDetailsFromError(string importError, out string accountName, out double amount)
        {
            // Initialize default values.
            accountName = string.Empty;
            amount = 0;

            // Only whole-number amounts match, so an error with a decimal amount is never parsed
            // and its account stays in the list. The account name is whatever sits inside the last
            // quoted text before the final character.
            string pattern = @"^The import value ""(?<Amount>-?\d+)"".*cannot be imported into ""(?<AccountName>.*)"".$";
            Match match = Regex.Match(importError, pattern, RegexOptions.None);
            if (match.Success)
            {
                Group accountGroup = match.Groups["AccountName"];
                if (accountGroup != null)
                {
                    accountName = accountGroup.Value.Trim();
                }

                Group amountGroup = match.Groups["Amount"];
                if (amountGroup != null)
                {
                    double amountVal = 0;
                    if (amountGroup.Value != null && double.TryParse(amountGroup.Value.Trim(), out amountVal))
                    {
                        amount = amountVal;
                    }
                }
            }
        }

        public static string DisplayQBImportCompleteScreen(string param1, string param2, string param3)
        {
            string ReturnCode = "kEPRC_Button2";

            // Button1 is returned only when QuickBooks is the single configured source and is also
            // the one selected.
            string[] sources = ConfigManager.GetString(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.Service.Import.ImportSources", string.Empty).Split(new char[] { ';' });
            bool isQuickBooksImport = IsQuickBooksImport();
            if (sources.Length == 1 && isQuickBooksImport)
            {
                ReturnCode = "kEPRC_Button1";
            }

            return ReturnCode;
        }
        public static bool IsQuickBooksImport()
        {
            bool result = false;

            IImportService importService = Ioc.Resolve<IImportService>();
            string selectedSourceId = importService.ImportContext.SelectedSourceID;
            if ((selectedSourceId == "QuickBooks")
                || (selectedSourceId == "QuickBooksCash")
                || (selectedSourceId == "QuickBooksAccrual"))
            {
                result = true;
            }

            return result;
        }

        public static string QuickBooksVersion()
        {
            string qbVersion = "QuickBooks";

            IImportService  importService = Ioc.TryResolve<IImportService>();
            IQBConnector qbConnector = importService.QBConnector;

            if (qbConnector != null)
            {
                qbVersion = qbConnector.QBVersionInfo;
            }

            return qbVersion;
        }
        public static string GetMinimumSupportedQuickBooksVersion()
        {
            return ConfigManager.GetString(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.Service.Import.QuickBooks.MinSupportedQBVersion", string.Empty);
        }

        public static string GetMaximumSupportedQuickBooksVersion()
        {
            return ConfigManager.GetString(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.Service.Import.QuickBooks.MaxSupportedQBVersion", string.Empty);
        }

        /// <summary>
        /// Retrieves a XML string of the accounts collection
        /// </summary>
        /// <returns>Returns an XML string of the accounts to be imported from QuickBooks</returns>
        private static string GetAccountXml(IQBConnector qbConnector, out int accountsToImport)
        {
            accountsToImport = 0;
            
            StringBuilder accountXMLBuilder = new StringBuilder(1024);
            XmlWriterSettings writerSettings = new XmlWriterSettings() { Indent = false };
            XmlWriter xmlWriter = XmlWriter.Create(accountXMLBuilder, writerSettings);

            xmlWriter.WriteStartElement("Accounts");
            xmlWriter.WriteAttributeString("Company", qbConnector.CurrentCompanyInfo.DisplayName);

            foreach (Account account in qbConnector.Accounts)
            {
                //we have to check this again, because coming back and forth screens can screw this up
                if (account.TaxLine != null && account.TaxLine.ID != -2)
                {
                    accountsToImport ++;

                    xmlWriter.WriteStartElement("Account");

                    // Account Name
                    xmlWriter.WriteStartElement("Name");
                    xmlWriter.WriteString(account.Name);
                    xmlWriter.WriteEndElement();

                    // Amount
                    xmlWriter.WriteStartElement("Amount");

                    double amount = account.Amount;

                    // For Sepcific Account Types the value needs to be negated.
                    if (account.Type != QBAccountType.Income && account.Type != QBAccountType.Equity
                        && account.Type != QBAccountType.CurrentLiability && account.Type != QBAccountType.LongtermLiability)
                    {
                        // Every type except income, equity and the two liability types has its
                        // sign flipped. For example, an expense of 500 is written as -500, while
                        // an income of 500 stays 500.
                        amount *= -1;
                    }
                    xmlWriter.WriteString(amount.ToString());
                    xmlWriter.WriteEndElement();

                    // TaxLine
                    int taxlineId = account.TaxLine != null ? account.TaxLine.ID : 0;
                    xmlWriter.WriteStartElement("TaxLineID");
                    xmlWriter.WriteString(taxlineId.ToString());
                    xmlWriter.WriteEndElement();

                    // Account Type
                    xmlWriter.WriteStartElement("Type");
                    xmlWriter.WriteString(account.Type.ToString());
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteEndElement(); // end account
                }
            }
            xmlWriter.WriteEndElement(); // end accounts

            xmlWriter.Close();

            Logger.Instance().Info(string.Format("[QBImport]: AccountXML given to QB Format Parser:\n.......................................\n{0}\n.......................................\n", accountXMLBuilder));

            return accountXMLBuilder.ToString();
        }

        /// <summary>
        /// Determine if the Maintainance mode was available or not.
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <returns>Response Codes
        ///  Yes--if the source is isInMaintainance.
        ///  No--if the source is not isInMaintainance.
        /// </returns>
        public static string Maintainance(string param1, string param2, string param3)
        {
            string result = "kEPRC_False";

            try
            {
                IImportService importService = Ioc.Resolve<IImportService>();
                
                /* Gets the Broker-Source Details Registry Response.
                 * Parse to get SystemAvailability details, if available 
                 * Determine the systemAvailability.
                 */
                XmlDocument registryResponse = new XmlDocument();
                // Setting the resolver to null stops external entities from being resolved while
                // the registry response loads.
                registryResponse.XmlResolver = null;
                registryResponse.LoadXml(ImportRegistryManager.GetFIResgistryDetailResponse(importService.ImportContext.SelectedSourceID));
                foreach (XmlNode node in registryResponse.GetElementsByTagName("systemAvailability"))
                {
                    // Source is in maintenance while downtime <= now < uptime. A parse failure is
                    // logged and counts as not in maintenance.
                    if (DateTime.Parse(node["expectedDowntime"].InnerText) <= System.DateTime.Now && DateTime.Parse(node["expectedUptime"].InnerText) > System.DateTime.Now)
                    {
                        result = "kEPRC_True";
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
            }

            return result;
        }

        /// <summary>
        /// The method initializes the Fuego import.
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <returns>Response Codes
        ///  Unknown -&gt; if the intialization failed.
        ///  True -&gt; if the intialization succeeded.
        ///</returns>
        public static string InitilizeFuegoW2Import(string param1, string param2, string param3)
        {
            try
            {
                IImportService importService = Ioc.TryResolve<IImportService>();
                if (importService == null)
                {
                    return "kEPRC_Unknown";
                }

                ITaxDataModelService tdmService = Ioc.TryResolve<ITaxDataModelService>();

                if (tdmService == null)
                {
                    return "kEPRC_Unknown";
                }

                IImportInterop importInterop = Ioc.Resolve<IImportInterop>();
                if (importInterop == null)
                {
                    return "kEPRC_Unknown";
                }

                if (importService.ImportContext == null)
                {
                    return "kEPRC_Unknown";
                }

                //Reset the import start type.
                importService.ImportStartingType = ImportStartType.None;

                //Set the source from the tax data model.
                importService.ImportContext.SelectedSourceID = tdmService.GetFormFieldValue("FONLINE", "SOURCEID", 0);
                importService.ImportContext.ImportToTarget = true;
                importService.ImportContext.SessionCookie = string.Empty;
                // Mint is the only source ID given the Mint type. Every other source ID is treated
                // as payroll.
                if (importService.ImportContext.SelectedSourceID == "Mint")
                 {
                    importService.ImportContext.ImportType = ImportSourceType.Mint;
                 }
                 else
                 {
                    importService.ImportContext.ImportType = ImportSourceType.Payroll;
                 }

                importService.ImportContext.FromInterview = true;
                importService.ImportContext.InterviewHideDataReconciliationScreen = true;
                importService.ImportContext.InterviewHideDataAquisitionScreen = false;
                 
                 // Only MyTaxFolder sources skip the acquisition screen. They get the taxpayer's
                 // or spouse's details filled in automatically.
                 if (importInterop.IsMyTaxFolder(importService.ImportContext.SelectedSourceID))
                 {
                     SetAutoImportData();
                 }

                return "kEPRC_True";
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
            }

            return "kEPRC_Unknown";
        }

        private static void SetAutoImportData()
        {
            IImportService importService = Ioc.TryResolve<IImportService>();
            if (importService == null)
            {
                return;
            }

            if (importService.ImportContext != null)
            {
                importService.ImportContext.InterviewHideDataAquisitionScreen = true;
            }

            ITaxDataModelService tdmService = Ioc.TryResolve<ITaxDataModelService>();
            if (tdmService == null)
            {
                return;
            }

            string tpAccountInfo = string.Empty;
            string tpFirstName = string.Empty;
            string tpLastName = string.Empty;

            // For W2MF we have SPOUSERENAME in the function WebPlayerContainerVM.isSpouseCopy, so we need to check if the import is for SPOUSE or not.
            bool isSpouseEnteringCreds = false;
            // isSpouseCopy is compared with "true" case-sensitively. A null result means the
            // taxpayer's fields are used.
            if (WebPlayerContainerVM.isSpouseCopy() != null)
            {
                isSpouseEnteringCreds = WebPlayerContainerVM.isSpouseCopy().Equals("true");
            }

            // Based on SPOUSERENAME the taxpayer role needs to changed.
            if (isSpouseEnteringCreds)
            {
                tpAccountInfo = tdmService.GetFormFieldValue("FINFOWKS", "SSSN", 0);
                tpFirstName = tdmService.GetFormFieldValue("FINFOWKS", "SFN", 0);
                tpLastName = tdmService.GetFormFieldValue("FINFOWKS", "SLN", 0);
            }
            else
            {
                tpAccountInfo = tdmService.GetFormFieldValue("FINFOWKS", "TSSN", 0);
                tpFirstName = tdmService.GetFormFieldValue("FINFOWKS", "TFN", 0);
                tpLastName = tdmService.GetFormFieldValue("FINFOWKS", "TLN", 0);
            }

            string ein = importService.EINFromInterview;
            string wages = tdmService.GetFormFieldValue("FONLINE", "WAGES", 0);

            IImportInterop importInterop = Ioc.Resolve<IImportInterop>();
            if (importInterop == null)
            {
                return;
            }

            importInterop.SetAutoImportData(tpAccountInfo, tpFirstName, tpLastName, ein, wages);
        }

        /// <summary>
        /// To determine if the current import is W2
        /// </summary>
        /// <param name="param1">Not used</param>
        /// <param name="param2">Not used</param>
        /// <param name="param3">Not used</param>
        /// <returns>Response Codes
        /// True -&gt; if the source is Payroll Source.
        /// False -&gt; if the source is not Payroll source.
        ///</returns>
        public static string IsAutoW2Import(string param1, string param2, string param3)
        {
            ITaxDataModelService tdmService = Ioc.TryResolve<ITaxDataModelService>();
            if (tdmService == null)
            {
                return "kEPRC_Unknown";
            }

            string selectedSourceId = tdmService.GetFormFieldValue("FONLINE", "SOURCEID", 0);
                        
            //This method is from deep link flow and the user should have already created their return and selected banner, So PayrollId would be valid
            if (!string.IsNullOrWhiteSpace(selectedSourceId))
            {
                IImportInterop importInterop = Ioc.Resolve<IImportInterop>();
                if (importInterop == null)
                {
                    return "kEPRC_Unknown";
                }
                
                //Set the Get Buy IDO flag to true if its a MyTaxFolder or IDO.
                //This will help us determine to check for Maintenance Mode or a MyTaxFolder is Re-Directing to W2 Source.
                //For MyTaxFolder post import maintenance checks
                if (importInterop.IsMyTaxFolder(selectedSourceId))
                {
                    return "kEPRC_True";
                }
            }

            IImportService importService = Ioc.TryResolve<IImportService>();
            if (importService == null)
            {
                return "kEPRC_Unknown";
            }

            // Every source that is not MyTaxFolder, including an empty source ID, is marked as a
            // Fuego import.
            importService.IsFuegoImport = true;
            return "kEPRC_False";
        }
        #endregion
    }
}
