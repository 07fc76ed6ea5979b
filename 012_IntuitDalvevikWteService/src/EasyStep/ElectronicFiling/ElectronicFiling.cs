/*
 * Answers the yes/no and branching questions of the electronic-filing interview. Each question is
 * a static method that takes three string parameters and returns one of the Constant.kEPRC codes,
 * and that code picks the next step. Most methods resolve IElectronicFilingInterop, and sometimes
 * the forms-availability, entitlement, print or tax-data services, from Factory.Ioc on each call,
 * and return a default code when the service cannot be resolved. Calls share state through static
 * members: the transmit flag, the fee-population flag, the temporary e-file folder path, lazily
 * created metrics, and the StatesErrorManager error list that RunReview fills and the two
 * SetState...FormSetActive methods read. The later members decide whether e-filing uses the REST
 * flow. They weigh product edition, contingency and experiment flags, a local preference, and
 * which federal, state and estimated-payment filings are selected or already filed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Base.Config;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Activation;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Experimentation;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Forms;
using Intuit.Dalvevik.Wte.Service.ProductConfiguration;
using Intuit.Dalvevik.Wte.Service.Experimentation.Experiments;
using Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.Contingency;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Wte.Service.EasyStep;
using static Intuit.Dalvevik.Wte.Service.Entitlement.EntitlementService;
using Constant = Intuit.Dalvevik.Wte.Service.Entitlement.Constant;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.Print;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling
{
    /// <summary>
    /// Because the class is static, its fields (metrics, transmit flag, price flag, temp path) last
    /// for the whole process and are shared by every caller; they change only when one of the
    /// members below sets them.
    /// </summary>
    public static class ElectronicFiling
    {
        //
        // ActionExit Values
        //
        private const string kKeyActionName = "action";
        /// <summary>
        /// Action values and keys read from the key/value string in ActiveInterviewExitCode by
        /// PostAckNextStep and its two helpers; matching uses ==, so it is exact and
        /// case-sensitive.
        /// </summary>
        private const string kValRunState = "runstate";
        private const string kValDone = "done";
        private const string kValTransmit = "transmit";
        private const string kKeyID = "id";
        private const string kValStatus = "status";
        private const string kValStatePostAckDone = "statepostackdone";
        /// <summary>
        /// Read by ProcessStatePostAckDone, where a value of exactly "1" becomes "X" and any other
        /// value, including a missing key, becomes an empty string.
        /// </summary>
        private const string kKeyRequiresPrinting = "requiresprinting";
        private const string kKeyIsComplete = "iscomplete";
        private const string kDelimiter = ";";
        private const string kValPrintToMail = "printtomail";

        /// <summary>
        /// XPath into the WntaConfiguration settings; EFOptOutConfig counts the opt-out as on only
        /// when this attribute reads exactly "1", and a missing attribute falls back to "0".
        /// </summary>
        private const string kStrEFOptout = "//Item[@Section='Options']/@EFOptout";

        /// <summary>
        /// Preference key behind SaveTemporaryEFFiles; while it is true, RemoveTemporaryFiles
        /// leaves the e-file temp folder in place.
        /// </summary>
        private const string kSaveEFFiles = "Intuit.Dalvevik.Wte.Service.Interview.SaveEFFiles";

        /// <summary>
        /// Key prefix for the survey preference; IsSurveyCompleted appends "." and the active tax
        /// return id to build a key for each return.
        /// </summary>
        private const string WhichSurvey = "Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Finish.WhichSurvey";

        /// <summary>
        /// Each error number is paired with the message that follows it and is written into that
        /// message's {0} slot by ShowAlert.
        /// </summary>
        private const int kEEFPostAckBadStateFormsetid = 25358;
        private const string kPostAckBadFSID = "Error {0}:  We cannot complete the electronic filing status process because the current federal formset is failing to define the state formset  ID.  Please contact technical support for assistance.";
        private const int kEEFPostAckUnknownAction = 25359;
        private const string kUnknownActionError = "Error {0}: We cannot complete the electronic filing status process because the next step is not defined properly in the current federal formset.  Please contact technical support for assistance.";

        /// <summary>
        /// Preference key that backs the isLocalEFileContingencyEnabled property.
        /// </summary>
        private const string localEFileContingencyKey = "LocalEFileContingencyKey";

        //
        // ElectronicFiling related
        //

        private static FilingMetrics myFilingMetrics;

        /// <summary>
        /// Created on first read, so EnterMap and LeaveMap start and stop capture on the same
        /// metrics instance for as long as the process runs.
        /// </summary>
        private static FilingMetrics FilingMetrics
        {
            get
            {
                if (myFilingMetrics == null)
                {
                    myFilingMetrics = new FilingMetrics();
                }
                return myFilingMetrics;
            }
        }

        /// <summary>
        /// EnterMap clears JustTransmitted so that a transmit flag left from an earlier pass does
        /// not reach WasJustTransmitted, then starts metrics capture; LeaveMap stops the capture
        /// that EnterMap started.
        /// </summary>
        public    static void    EnterMap()    { JustTransmitted = false; FilingMetrics.StartCapturing(); }
        public    static void    LeaveMap()    { FilingMetrics.StopCapturing(); }

        /// <summary>
        /// Returns kEPRC_False when a service is missing or either initialization step fails. It
        /// returns kEPRC_Button1 when at least federal e-filing is available, and kEPRC_Button2
        /// when federal has not been filed and no states are installed.
        /// </summary>
        public static  string     Initialize (string param1, string param2, string param3) {
            string  rv    = Constant.kEPRC_False;
            IElectronicFilingInterop iefi =  Factory.Ioc.TryResolve  <IElectronicFilingInterop>();
            IFormsAvailability       fa   =  Factory.Ioc.TryResolve  <IFormsAvailability     >();
            if  ( (null == iefi)  ||  (null == fa) )
                return   rv  ;
            // Whether any federal form is still non-final is passed to the exception-code setup.
            bool    isNonFinalFormsAvailable   = fa.AnyNonFinalFormsOfType (FormsTest.FedForm);
            // The && short-circuits, so InitializeState runs only after InitializeExceptionCode
            // reports success.
            if  ( iefi.InitializeExceptionCode (isNonFinalFormsAvailable)  &&  iefi.InitializeState () ) {
                rv    = Constant.kEPRC_Button1;       // At least federal EF option available
                if ( !ElectronicFilingStatus.FederalFiled  &&  !ElectronicFilingStates.AnyInstalledStates )
                    rv    = Constant.kEPRC_Button2;       // No EF options available
            }
            // Fees are written into the formset at most once per process, as long as nothing
            // resets the flag. This also happens when initialization failed, but not when a
            // service was missing, because that case returns before reaching here.
            if (!LatestEFPricesPopulated)
            {
              EntitlementInterop.EntitlementImpl.Instance().PopulateFeesInFormset();
              LatestEFPricesPopulated = true;
            }
            
            return rv;
        }

        /// <summary>
        /// Returns kEPRC_True on every path; the call matters for its side effect, which is
        /// recording the current filing choice on the interop.
        /// </summary>
        public static  string    PostFedInterview (string param1, string param2, string param3) {
            string  rv    = Constant.kEPRC_True;
            // We don't always have to come through Init (which also calls Initialize internally)
            // to reach here, we may go from Form Availability straight into EF Interview.  We
            // must ensure that the ElectronicFilingStates object has been properly initialized.
            ElectronicFilingStates.Initialize ();       // Idempotent call
            IElectronicFilingInterop iefi =  Factory.Ioc.TryResolve  <IElectronicFilingInterop>();
            if (null == iefi)
                return  rv;
            // Stored so that later steps can read LatestFilingChoice instead of recomputing it;
            // FileFederalOnly writes the same property directly.
            iefi.LatestFilingChoice  = GetFilingChoice (iefi);
            return     rv;
        }

        /// <summary>
        /// A federal return takes precedence over a federal extension. Example: both are selected
        /// and a state is chosen, which gives FederalPlusSomeStates. With neither selected and no
        /// states, the result is NothingChosen.
        /// </summary>
        public static FilingChoice GetFilingChoice(IElectronicFilingInterop interop, bool excludeAdditionalFiling = false)
        {
            bool    anyStatesChosen    = ElectronicFilingStates.AnySelectedEFStates;
            // With excludeAdditionalFiling set, states chosen only as additional filings do not
            // count. So a federal return plus only additional-filing states yields FederalOnly
            // instead of FederalPlusSomeStates.
            if (excludeAdditionalFiling)
                anyStatesChosen = ElectronicFilingStates.AnySelectedEFStatesExcludingAdditionalFiling;
            bool    isFed              = interop.IsFederalSelectedForEF;
            bool    isFedExt           = interop.IsFederalExtensionSelectedForEF;
            FilingChoice rval  = FilingChoice.NothingChosen;
            if ( isFed ) {
                if ( anyStatesChosen )
                    rval  = FilingChoice.FederalPlusSomeStates;
                else
                    rval  = FilingChoice.FederalOnly;
            }
            else if ( isFedExt ) {
                if ( anyStatesChosen )
                    rval  = FilingChoice.FederalExtPlusSomeStates;
                else
                    rval  = FilingChoice.FederalExtOnly;
            }
            else {
                if ( anyStatesChosen )
                    rval  = FilingChoice.SomeStatesOnly;
            }
            return  rval;
        }

        /// <summary>
        /// Outcomes: if states remain to run, kEPRC_True when the next state interview starts and
        /// kEPRC_False when none does. With no states but a federal, extension or print-to-file
        /// choice, kEPRC_False. Otherwise the federal interview's exit code decides.
        /// </summary>
        public static  string StateInterviewTest (string param1, string param2, string param3) {
            // Get Latest EF choice.  (StateInterviewTest is run before PostFedInterview so we must get the choice again)
            string  rval  = Constant.kEPRC_Unknown;
            IElectronicFilingInterop iefi =  Factory.Ioc.TryResolve  <IElectronicFilingInterop>();
            if (null == iefi)
                return  rval;
            bool    isFed    = iefi.IsFederalSelectedForEF;
            bool    isFedExt = iefi.IsFederalExtensionSelectedForEF;
            bool    isPrintToFileSelected = iefi.IsFedPrintToFile;
            // Read before StartNextInterview is called, so the branch below uses the value from
            // before that call.
            bool    hasStatesToRun = ElectronicFilingStates.HasStatesToRun;
            // Evaluated on every call that gets past the null check, whatever branch follows, so
            // its side effects happen even when hasStatesToRun is false.
            bool    readyToTransmit   = ElectronicFilingStates.StartNextInterview ();       // Returns 'false' when there are no more states to run.
            if ( hasStatesToRun  ) {
                if ( readyToTransmit )
                    rval  = Constant.kEPRC_True;
                else
                    rval  = Constant.kEPRC_False;
            }
            else if ( isFed  ||  isFedExt  ||  isPrintToFileSelected ) {
                rval  = Constant.kEPRC_False;
            }
            else {
                // Reached only when no state is left to run and neither federal, extension nor
                // print-to-file is selected.
                rval  = ProcessInterviewExitCode (iefi.FedInterviewExitCode);
            }
            return  rval;
        }

        // recognize the strings coming out of the Exiting event from the Federal interview
        private const int kEFInterviewExitGotoPrintForRecords        = 0;
        private const int kEFInterviewExitGotoState                  = 1;
        private const int kEFInterviewExitGotoStartEFInterview       = 2;
        private const int kEFInterviewExitGotoFormsAvailability      = 3;
        /// <summary>
        /// Values 4 to 8, and any other number, have no constant here; ProcessInterviewExitCode
        /// logs them as unhandled and falls back to kEPRC_Button2.
        /// </summary>
        private const int kEFInterviewExitGotoFinish                 = 9;

        /// <summary>
        /// Maps the federal interview's numeric exit code to a return code. Examples: "1" gives
        /// kEPRC_Button1, "2" gives kEPRC_Button3, "3" gives kEPRC_Button4, and "0" or "9" give
        /// kEPRC_Button2. "abc" is logged and also gives kEPRC_Button2.
        /// </summary>
        private static string ProcessInterviewExitCode(string exitCode) 
        {
            // the value coming into this function is an integer in base 10, as
            // defined by the above constants.

            // the return value is determined by which INNER screen is being exited, so in
            // order to fully understand this, you have to understand the complex interview
            // path of the EF interview.

            int value = -1;
            string rval = Constant.kEPRC_Button2; // the default is "Previous"
        
            // if we fail low, we're close to "Previous" screen
            if (!int.TryParse(exitCode, out value)) 
            {
                Logger.Instance().Error("ProcessInterviewExitCode - Couldn't convert exit code: " + exitCode);
                return rval;
            }

            switch (value)
            {
                case kEFInterviewExitGotoState:
                    // exit of "Transmitting to State x"
                    rval = Constant.kEPRC_Button1;
                    break;
                case kEFInterviewExitGotoPrintForRecords:
                case kEFInterviewExitGotoFinish:
                    // exit of Printing for Records or Finish.
                    // note that this exit is only possible if the
                    // INITIAL state was determined to be printing.
                    // also note that "not clicking ok" on this screen
                    // returns you to the finish screen, which we must
                    // treat as a "Previous" click.
                    rval = Constant.kEPRC_Button2;
                    break;
                case kEFInterviewExitGotoStartEFInterview:
                    // exit of "Transmitting to Federal" (probably, when prior to this
                    // a state returned to it, signifying we have transmitted the fed too.
                    rval = Constant.kEPRC_Button3;
                    break;
                case kEFInterviewExitGotoFormsAvailability:
                    // this screen exit is only possible while states are installing or
                    // downloading.  In this case, the constant returned signifies that
                    // the recursive loop of download/install that happens between
                    // formsavail and efinterview should continue.
                    rval = Constant.kEPRC_Button4;
                    break;
                default:
                    Logger.Instance().Error("ProcessInterviewExitCode - Unhandled exit code: " + exitCode);
                    break;
            }
            return rval;
        }

        /// <summary>
        /// When a state formset is recorded in error, it becomes the active formset (second
        /// argument false) and kEPRC_True is returned. Otherwise the federal formset is restored
        /// and kEPRC_False is returned. A missing interop gives kEPRC_Unknown.
        /// </summary>
        public static string SetStatePendingFormSetActive(string param1, string param2, string param3) 
        {
            string rval = Constant.kEPRC_Unknown;
            IElectronicFilingInterop iefi = Factory.Ioc.TryResolve<IElectronicFilingInterop>();
            if (null == iefi)
            return rval;
            // The error list read here is filled by RunReview, so the answer reflects the most
            // recent review.
            if (StatesErrorManager.HasFormSetsInError)
            {
                StateInfo stateInfo = StatesErrorManager.FormSetInError;
                rval = Constant.kEPRC_True;
                iefi.SetStateFormset(stateInfo.FormsetId, false);
            }
            else
            {
                rval = Constant.kEPRC_False;
                iefi.RestoreFederalFormset();
            }
            return rval;
        }

        /// <summary>
        /// kEPRC_True when federal, federal extension or at least one state is selected for
        /// e-filing in the current selection.
        /// </summary>
        public static  string AnyReturnsToEFileForThisSession (string param1, string param2, string param3) {
            string  rval  = Constant.kEPRC_False;
            IElectronicFilingInterop iefi =  Factory.Ioc.TryResolve  <IElectronicFilingInterop>();
            if (null == iefi)
                return  rval;
            bool    isFed                = iefi.IsFederalSelectedForEF;
            bool    isFedExt             = iefi.IsFederalExtensionSelectedForEF;
            bool    someStatesChosen = ElectronicFilingStates.AnySelectedEFStates;
            if ( isFed  ||  isFedExt  ||  someStatesChosen )
                rval  = Constant.kEPRC_True;
            return  rval;
        }

        /// <summary>
        /// Returns kEPRC_True whenever the interop resolves, after making the federal formset
        /// active again.
        /// </summary>
        public static  string SetActiveFederalFormSet (string param1, string param2, string param3) {
            string  rval  = Constant.kEPRC_Unknown;
            IElectronicFilingInterop iefi =  Factory.Ioc.TryResolve  <IElectronicFilingInterop>();
            if (null == iefi)
                return  rval;
            iefi.RestoreFederalFormset ();
            rval  = Constant.kEPRC_True;
            return  rval;
        }

        /// <summary>
        /// Sets LatestFilingChoice without reading the interop's selection flags. A later
        /// PostFedInterview recomputes the choice from those flags and overwrites it.
        /// </summary>
        public static  string FileFederalOnly (string param1, string param2, string param3) {
            string  rval  = Constant.kEPRC_Unknown;
            IElectronicFilingInterop iefi =  Factory.Ioc.TryResolve  <IElectronicFilingInterop>();
            if (null == iefi)
                return  rval;
            // Simulate user's choice of Filing Option "Federal Only" in screen "Choose Electronic Filing Options".
            iefi.LatestFilingChoice  = FilingChoice.FederalOnly;
            rval  = Constant.kEPRC_True;
            return  rval;
        }

        /// <summary>
        /// This property and the three after it resolve the interop on each read and report false
        /// when it is missing, so false does not tell "not selected" apart from "service
        /// unavailable".
        /// </summary>
        public static bool IsFilingFed
        {
            get
            {
                IElectronicFilingInterop iefi = Factory.Ioc.TryResolve<IElectronicFilingInterop>();
                if (null == iefi)
                {
                    return false;
                }

                // True for either a federal return or a federal extension selected for e-filing.
                return iefi.IsFederalSelectedForEF || iefi.IsFederalExtensionSelectedForEF;
            }
        }

        public static bool IsFederalSelectedForEF
        {
            get
            {
                IElectronicFilingInterop iefi = Factory.Ioc.TryResolve<IElectronicFilingInterop>();
                if (null == iefi)
                {
                    return false;
                }

                return iefi.IsFederalSelectedForEF;
            }
        }

        public static bool IsFederalExtensionSelectedForEF
        {
            get
            {
                IElectronicFilingInterop iefi = Factory.Ioc.TryResolve<IElectronicFilingInterop>();
                if (null == iefi)
                {
                    return false;
                }

                return iefi.IsFederalExtensionSelectedForEF;
            }
        }

        public static bool IsFederalAmendSelectedForEF
        {
            get
            {
                IElectronicFilingInterop iefi = Factory.Ioc.TryResolve<IElectronicFilingInterop>();
                if (null == iefi)
                {
                    return false;
                }

                return iefi.IsFederalAmendSelectedForEF;
            }
        }

        public static bool IsAnyStateSelectedForAmendOrExtensionEF
        {
            get
            {
                IElectronicFilingInterop iefi = Factory.Ioc.TryResolve<IElectronicFilingInterop>();
                if (null == iefi)
                {
                    return false;
                }

                return iefi.IsAnyStateSelectedForAmendOrExtensionEF;
            }
        }

        /// <summary>
        /// kEPRC_False when a state is not installed, so the next page deals with it. Otherwise the
        /// status check is forced and kEPRC_Done is returned. A missing interop also yields
        /// kEPRC_Done, with no flag set.
        /// </summary>
        public static  string ForceGetStatus (string param1, string param2, string param3) {
            string rval = Constant.kEPRC_Done;
            IElectronicFilingInterop iefi =  Factory.Ioc.TryResolve  <IElectronicFilingInterop>();
            if (null == iefi)
                return  rval;
            if ( iefi.HasStateNotInstalled ) {
                rval  = Constant.kEPRC_False;       // Allow next page (GettingStartedEF) to handle this case.
            }
            else {
                // Sets a flag owned by EasyStepActions; only the installed-states path sets it.
                EasyStepActions.ForceEFStatusCheck = true;
            }
            return     rval;
        }
        
        /// <summary>
        /// Converts the interop's OnlyStateEFSupported flag into kEPRC_True or kEPRC_False, with
        /// kEPRC_False when the interop is missing.
        /// </summary>
        public static  string OnlyStateEFSupported(string param1, string param2, string param3)
        {
            string  rval   = Constant.kEPRC_False;
            IElectronicFilingInterop iefi = Factory.Ioc.TryResolve  <IElectronicFilingInterop>();
                  
            if (null == iefi)
            {
                return rval;
            }
            if (iefi.OnlyStateEFSupported)
            {
                rval = Constant.kEPRC_True;
            }
            return  rval;
        }

        /// <summary>
        /// Cleared by EnterMap and by WasJustTransmitted; it is not set anywhere in this class.
        /// </summary>
        public static bool JustTransmitted { get; set; }

        /// <summary>
        /// Read-and-clear: the first call after the flag is set returns kEPRC_True and resets it,
        /// and later calls return kEPRC_False until it is set again.
        /// </summary>
        public static string WasJustTransmitted (string param1, string param2, string param3) {
            string rval = Constant.kEPRC_False;
            if (JustTransmitted) {
                rval = Constant.kEPRC_True;
                JustTransmitted = false;
            }
            return rval;
        }

        public   static    string     AnyUninstalledStates(string param1, string param2, string param3)
        {
            string  rval   = Constant.kEPRC_False;
            IElectronicFilingInterop iefi = Factory.Ioc.TryResolve  <IElectronicFilingInterop>();
            if  ( null == iefi )
                      
                return rval;
            // kEPRC_True when at least one required state is reported as not installed.
            if  ( iefi.HasStateNotInstalled )
                rval  = Constant.kEPRC_True;
            
            return  rval;
        }

        /// <summary>
        /// kEPRC_True only when the opt-out setting is on, the user has opted out, and all returns
        /// have been accepted; any other combination gives kEPRC_False.
        /// </summary>
        public static string SkipPrintRecordsTest(string param1, string param2, string param3)
        {
            string rval = Constant.kEPRC_False;
            IElectronicFilingInterop iefi = Factory.Ioc.TryResolve<IElectronicFilingInterop>();
            if (null == iefi)
            {
                return rval;
            }
           // With the opt-out setting off, the method returns before any return status is read.
           if (EFOptOutConfig)
            {
                if (!iefi.IsUserOptOut)
                {
                    return rval;
                }
            }
            else
            {
                return rval;
            }
            if (iefi.AllReturnsAccepted)
            {
                rval = Constant.kEPRC_True;
            }
            return rval;
        }

        public static string IsHold(string param1, string param2, string param3)
        {
            string rval = Constant.kEPRC_False;
            IElectronicFilingInterop iefi = Factory.Ioc.TryResolve<IElectronicFilingInterop>();
            if (null == iefi)
            {
                return rval;
            }

            // The && short-circuits, so IsHeldReturn is read only while the opt-out setting is on.
            if (EFOptOutConfig && iefi.IsHeldReturn)
            {
                rval = Constant.kEPRC_True;
            }
            return rval;
        }
        
        /// <summary>
        /// kEPRC_True when the opt-out setting is on and the last update came strictly before the
        /// go-live date; equal times give kEPRC_False.
        /// </summary>
        public static string IsEarlyEF(string param1, string param2, string param3) 
        {
            string rval   = Constant.kEPRC_False;
            IElectronicFilingInterop iefi = Factory.Ioc.TryResolve  <IElectronicFilingInterop>();
            if (null == iefi)
            {
                return rval;
            }
            if (EFOptOutConfig)
            {
                DateTime lastUpdate = iefi.LastUpdate;
                DateTime date = iefi.IRSEfileGoLiveDate;
                // Both values are converted the same way before comparing, so their order is
                // judged in local time.
                DateTime lastUpdateLocal = lastUpdate.ToLocalTime();
                DateTime dateLocal = date.ToLocalTime();
                if (lastUpdateLocal < dateLocal)
                {
                    rval = Constant.kEPRC_True;
                }
            }
            return rval;
        }

        /// <summary>
        /// Restores the federal formset and returns kEPRC_Done, including when the interop is
        /// missing; in that case nothing is restored.
        /// </summary>
        public static string LoadFederalFormsetForStatus (string param1, string param2, string param3) {
            string rval = Constant.kEPRC_Done;
            IElectronicFilingInterop iefi =  Factory.Ioc.TryResolve  <IElectronicFilingInterop>();
            if (null == iefi)
                return  rval;
            iefi.RestoreFederalFormset ();
            return     rval;
        }

        private const int kEFProUpSellPrintCount = 10;
        /// <summary>
        /// param1 gives the interval, and the default is 10. The method returns kEPRC_True when the
        /// combined print and e-file count is a whole multiple of that interval.
        /// </summary>
        public static string IsProUpsell(string param1, string param2, string param3)
        {
            string rval = Constant.kEPRC_False;
            int proUpSellCount = kEFProUpSellPrintCount;   
            // A failed parse writes 0 into proUpSellCount, so the default of 10 is restored.
            if (!int.TryParse(param1, out proUpSellCount))
                proUpSellCount = kEFProUpSellPrintCount;
            // Zero when no print manager can be resolved.
            int printReturnCount = GetPrintFlagCount();
            int efilingCount = 0;
            IFilingStatusInterop filingStatus = Factory.Ioc.TryResolve<IFilingStatusInterop>();
            if (null != filingStatus)
            {
                efilingCount = filingStatus.FilingCount();
            }
            // Example: 4 printed returns plus 6 filings gives 10. With the default interval, 10 %
            // 10 is 0, so kEPRC_True; 11 would give kEPRC_False.
            int proUpSellAttributeCount = printReturnCount + efilingCount;
            // The != 0 test stops a count of zero from matching, since 0 % n is 0 for any
            // interval.
            if (proUpSellAttributeCount != 0 && proUpSellAttributeCount % proUpSellCount == 0)
            {
                rval = Constant.kEPRC_True;
            }
            return rval;
        }

        /// <summary>
        /// Outcomes: if the federal review fails, kEPRC_Button3 for states only and kEPRC_Button1
        /// otherwise. FederalOnly or FederalExtOnly with no errors gives kEPRC_True. Any other
        /// choice reviews each selected state and gives kEPRC_Button2 if any state has errors, else
        /// kEPRC_True.
        /// </summary>
        public static string RunReview()
        {
            string rval = Constant.kEPRC_False;
            IElectronicFilingInterop iefiInterop = Factory.Ioc.TryResolve <IElectronicFilingInterop>();
            if (null == iefiInterop)
                return rval;
            FilingChoice filingChoice = GetFilingChoice(iefiInterop);
            // Starts as true, so NothingChosen skips the federal review and still reaches the
            // per-state loop below.
            bool noErrors = true;
            if (filingChoice != FilingChoice.NothingChosen)
            {
                // Any status other than NoErrors counts as a federal failure here.
                noErrors = (iefiInterop.RunReview("", true) == ReviewStatus.NoErrors);
            }

            if (noErrors)
            {
                if (filingChoice == FilingChoice.FederalOnly || filingChoice == FilingChoice.FederalExtOnly)
                {
                    rval = Constant.kEPRC_True;
                }
                else
                {
                    // Cleared first so that states flagged by an earlier review do not stay active
                    // for the SetState...FormSetActive methods.
                    StatesErrorManager.ClearErrors();
                    foreach (StateInfo state in iefiInterop.SelectedEFilingList)
                    {
                        Intuit.Dalvevik.Wte.Service.Filing.ReviewStatus stateError = iefiInterop.RunReview(state.FormsetId, false);
                        // Only HasErrors marks a state; any other status leaves it off the error
                        // list.
                        if (stateError == ReviewStatus.HasErrors)
                        {
                            StatesErrorManager.AddFormSetInError(state);
                        }
                    }
                    rval = StatesErrorManager.HasFormSetsInError ? Constant.kEPRC_Button2 : Constant.kEPRC_True;
                }
            }
            else
            {
                rval = (filingChoice == FilingChoice.SomeStatesOnly) ? Constant.kEPRC_Button3 : Constant.kEPRC_Button1;
            }
            return rval;
        }

        /// <summary>
        /// Same choice as SetStatePendingFormSetActive, but it tests FormSetInError for null rather
        /// than HasFormSetsInError, and it returns kEPRC_False instead of kEPRC_Unknown when the
        /// interop is missing.
        /// </summary>
        public static string StateSetPendingFormSetActive(string param1, string param2, string param3)
        {
            string rval = Constant.kEPRC_False;
            IElectronicFilingInterop iefi = Factory.Ioc.TryResolve<IElectronicFilingInterop>();
            if (null == iefi)
                return rval;
            StateInfo formInError =
                StatesErrorManager.FormSetInError;
            if (formInError != null)
            {
                // Makes the errored state's formset active with the same second argument, false,
                // that SetStatePendingFormSetActive uses.
                iefi.SetStateFormset(formInError.FormsetId, false);
                rval = Constant.kEPRC_True;
            }
            else
            {
                iefi.RestoreFederalFormset();
            }
            return rval;
        }
        
        public static string IsTTACustomer(string param1, string param2, string param3)
        {
            string rval = Constant.kEPRC_False;
            // Read from the singleton rather than resolved from Factory.Ioc, so there is no
            // missing-service fallback here.
            IProductConfigurationService pcs = ProductConfigurationService.Instance;
            IProductConfigurationProperties props = pcs.GetProductConfigProperties();
            if (props.isTTA)
            {
                rval = Constant.kEPRC_True;
            }
            return rval;

        }

        /// <summary>
        /// An exception from the experiment lookup is logged and treated as kEPRC_False.
        /// </summary>
        public static string ShowIAF(string param1, string param2, string param3)
        {
            string rval = Constant.kEPRC_False;
            try
            {

                if (PostEFileSurveyExperiment.Instance.ShowIAF())
                {
                    rval = Constant.kEPRC_True;
                }
                return rval;
            }
            catch (Exception e)
            {
                Logger.Instance().Error("error while reading the AB Experiment bucket for survey. ", e);
                return rval;
            }
        }
        public static string IsSurveyCompleted(string param1, string param2, string param3)
        {
            string rval = Constant.kEPRC_False;
            try
            {
                IBaseImmutableConfiguration wntaPrefsConfig = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);

                // A stored value of -1 counts as completed. A missing key reads as 0, so a return
                // with no record gives kEPRC_False. When no return is active the id is empty and
                // the key ends with a bare dot.
                if (wntaPrefsConfig.GetInteger(WhichSurvey + "." + GetTaxReturnID(), 0) == -1)
                {
                    rval = Constant.kEPRC_True;
                }
                return rval;
            }
            catch (Exception e)
            {
                Logger.Instance().Error("error while reading the survey config from wnta configuration", e);
                return rval;
            }
        }
        public static string IsAmendSKU (string param1, string param2, string param3) {
            string  rval  = Constant.kEPRC_False;
            IBaseImmutableConfiguration entitlementConfig = ConfigManager.GetConfiguration( ConfigConst.ProductEntitlementAttributes );
            // Reads the boolean entitlement attribute, treating a missing attribute as false.
            bool    isAmend    = entitlementConfig.GetBoolean( "Attributes.Amend", false );
            if  ( isAmend )
                rval  = Constant.kEPRC_True;
            return  rval;
        }

        /// <summary>
        /// Opens the purchase dialog only for a trial, then checks the trial status again.
        /// kEPRC_True means the user left trial during the dialog. Every other case, including a
        /// missing service or an unchanged trial, gives kEPRC_Unknown.
        /// </summary>
        public static string RunTrialVersionUpgrade (string param1, string param2, string param3) {
            string  rval  = Constant.kEPRC_Unknown;
            IEntitlementService        es   = Factory.Ioc.TryResolve  <IEntitlementService>();
            IEntitlementPurchase       epd  = Factory.Ioc.TryResolve <IEntitlementPurchase>();
            if  ( null != es  &&  es.IsTrial ()  &&  null != epd ) {
                epd  . InvokePurchaseDialog (new TrialItem ());
                // The second IsTrial call observes any change the purchase dialog made.
                if  ( !es.IsTrial () )
                    rval  = Constant.kEPRC_True;
            }
            return  rval;
        }

        public static string IsTrialVersion (string param1, string param2, string param3) {
            string  rval  = Constant.kEPRC_False;
            IEntitlementService        es   = Factory.Ioc.TryResolve  <IEntitlementService>();
            // kEPRC_True only when the entitlement service resolves and reports a trial.
            if  ( null != es  &&  es.IsTrial () )
                rval  = Constant.kEPRC_True;
            return  rval;
        }

        public static string IsReturnEligible (string param1, string param2, string param3) {
            string  rval  = Constant.kEPRC_True;
            // Inverts EasyStepActions.Is1099W2: a return for which that check answers kEPRC_True
            // is not eligible.
            if  ( EasyStepActions.Is1099W2 ("", "", "") == Constant.kEPRC_True )
                rval  = Constant.kEPRC_False;
            return  rval;
        }

        /// <summary>
        /// Routes by non-final forms. Federal ones give kEPRC_Button1. State ones only give
        /// kEPRC_Button3 with federal errors, else kEPRC_Button2. No non-final forms gives
        /// kEPRC_Button3. Any other case, including missing services, stays kEPRC_Unknown.
        /// </summary>
        public static string NonFinalFormsOrReview(string param1, string param2, string param3)
        {
            string rval = Constant.kEPRC_Unknown;
            IFormsAvailability fa = Factory.Ioc.TryResolve<IFormsAvailability>();
            if (null != fa)
            {
                if (fa.AnyNonFinalFormsOfType(FormsTest.All))
                {
                    if (fa.AnyNonFinalFormsOfType(FormsTest.FedForm))
                    {
                        rval = Constant.kEPRC_Button1; // Go to Forms Availability
                    }
                    else
                    {
                        // Reached when some non-final form exists but none is federal; if it is
                        // not a state form either, rval stays kEPRC_Unknown.
                        if (fa.AnyNonFinalFormsOfType(FormsTest.State))
                        {
                            IReviewInterop review = Factory.Ioc.TryResolve<IReviewInterop>();
                            if (null != review)
                            {
                                if (review.CountFederalErrors(true) > 0)
                                    rval = Constant.kEPRC_Button3; // If we have federal errors, go to ReviewErrors
                                else
                                    rval = Constant.kEPRC_Button2; // Go to Review
                            }
                        }
                    }
                }
                else
                {
                    rval = Constant.kEPRC_Button3; // Go to ReviewErrors
                }
            }
            return rval;
        }

        /// <summary>
        /// param1 decides only the return code: exactly "0" gives kEPRC_Done, and anything else,
        /// including null, gives kEPRC_Unknown. The purchase dialog opens in either case once both
        /// services resolve.
        /// </summary>
        public static string DownloadState(string param1, string param2, string param3)
        {

            string rval = Constant.kEPRC_Unknown;
            if (!string.IsNullOrEmpty(param1) && (param1.Equals("0")))
            {
                rval = Constant.kEPRC_Done;
            }
            IElectronicFilingInterop iefi = Factory.Ioc.TryResolve<IElectronicFilingInterop>();

            IEntitlementPurchase epd = Factory.Ioc.TryResolve<IEntitlementPurchase>();
            if (null == iefi || null == epd)
                return rval;
            List<string> stateIds = iefi.UninstalledRequiredStates;

            List<ICommerceItem> commerceItems = new List<ICommerceItem>();
            // One StateItem per uninstalled required state. With none, a single StateItem without
            // a StateId is passed so the dialog still has an item.
            if (stateIds.Count > 0)
            {
                foreach (string stateId in stateIds)
                {
                    commerceItems.Add(new StateItem { StateId = stateId });
                }
            }
            else
            {
                commerceItems.Add(new StateItem());
            }
            epd.InvokePurchaseDialog(commerceItems);
            return rval;
        }

        //
        // PostAck Related.
        //

        public static string PostAckNextStep(string param1, string param2, string param3)
        {
            // Dispatch on the "action" value: done gives kEPRC_True, transmit or printtomail give
            // kEPRC_False, status gives kEPRC_Button2, and statepostackdone or runstate go to the
            // helpers, which return kEPRC_Button1. A missing or unrecognized action shows an alert
            // and keeps kEPRC_Button1.
            string  rval  = Constant.kEPRC_Button1;
            IElectronicFilingInterop iefi =  Factory.Ioc.TryResolve  <IElectronicFilingInterop>();
            if  ( null == iefi )
                return  rval;
            // The exit code of the active interview carries the key/value pairs; an absent key
            // makes Find's result match none of the known actions.
            KeyValueParser  kvp  = new KeyValueParser (iefi.ActiveInterviewExitCode);
            string  action = kvp.Find (kKeyActionName);
            if ( action == kValDone )
                rval  = Constant.kEPRC_True;            // Go to Finish
            else if ( action == kValTransmit  ||  action == kValPrintToMail )     // printtomail is for print to file of a state return
                rval  = Constant.kEPRC_False;           // Fall into "Start New Interview", assume "Transmit" -> EFile New.
            else if ( action == kValStatus ) 
                rval  = Constant.kEPRC_Button2;        //  Run EFStatus again
            else if ( action == kValStatePostAckDone )  
                rval  = ProcessStatePostAckDone (kvp);
            else if ( action == kValRunState )
                rval  = ProcessPostAckRunState (kvp);
            else
                ShowAlert (kUnknownActionError, kEEFPostAckUnknownAction);
            return     rval;
        }


        /// <summary>
        /// Holds the folder created by SetTempFilePath. The two-argument GetTemporaryFile combines
        /// names with it, so SetTempFilePath has to run first; Path.Combine rejects a null path.
        /// </summary>
        public static string TempEFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Backed by the WntaPreferences configuration with a default of false, so temp files are
        /// removed unless someone has turned this on.
        /// </summary>
        public static bool SaveTemporaryEFFiles
        {
            get
            {
                return ConfigManager.GetBoolean(ConfigConst.WntaPreferences, kSaveEFFiles, false);
            }
            set
            {
                ConfigManager.SetBoolean(ConfigConst.WntaPreferences, kSaveEFFiles, value);
            }
        }

        /// <summary>
        /// Deletes the folder and everything in it only when saving is off, a path is set, the path
        /// contains "EFile_", and the folder exists.
        /// </summary>
        public static void RemoveTemporaryFiles()
        {
            // The "EFile_" test limits deletion to folders named the way SetTempFilePath names
            // them.
            if (!SaveTemporaryEFFiles && !string.IsNullOrEmpty(TempEFilePath) && TempEFilePath.Contains("EFile_") && System.IO.Directory.Exists(TempEFilePath))
            {
                System.IO.Directory.Delete(TempEFilePath,true);
            }
        }

        /// <summary>
        /// Get a temp file name with a unique id in the given folder; the file itself is not created.
        /// </summary>
        public static string GetTemporaryFile(string path,string preFix, string @extension)
        {
            // Example: folder C:\t, prefix "ret", extension "xml" gives C:\t\ret followed by a
            // hyphenated GUID and ".xml". The dot is added only when the extension does not
            // already start with one.
            if (!@extension.StartsWith("."))
            {
                @extension = "." + @extension;
            }
            return System.IO.Path.Combine(path, preFix + Guid.NewGuid().ToString() + @extension);
        }
        /// <summary>
        /// Same naming as the overload above, but rooted at TempEFilePath.
        /// </summary>
        public static string GetTemporaryFile(string preFix, string @extension)
        {
            if (!@extension.StartsWith("."))
            {
                @extension = "." + @extension;
            }
            return System.IO.Path.Combine(TempEFilePath, preFix + Guid.NewGuid().ToString() + @extension);
        }

        /// <summary>
        /// Builds a folder under the system temp directory named "EFile_" plus the time in the "u"
        /// sortable pattern, with colons replaced by underscores so the name is a valid path
        /// segment. Two calls in the same second reuse one folder because of the Exists check.
        /// </summary>
        public static void SetTempFilePath()
        {
            string path = System.IO.Path.GetTempPath();
            DateTime dt = DateTime.Now;
            string efile = "EFile_" + string.Format("{0:u}",dt);
            efile = efile.Replace(':', '_');
            path = System.IO.Path.Combine(path, efile);
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }

            TempEFilePath = path;
        }

        /// <summary>
        /// Returns the active project's id with leading and trailing braces removed, for example
        /// "{1234}" becomes "1234"; without the service or an active project it returns an empty
        /// string.
        /// </summary>
        public static string GetTaxReturnID()
        {
            string taxReturnID = string.Empty;
            ITaxDataModelService tdmservice = Factory.Ioc.TryResolve<ITaxDataModelService>();
            if (null != tdmservice)
            {
                if (null != tdmservice.ActiveTaxReturnProject)
                {
                    taxReturnID = tdmservice.ActiveTaxReturnProject.Id.Trim('{', '}');
                }
            }
            return taxReturnID;
        }

        private static string ProcessStatePostAckDone (KeyValueParser kvp)
        {
            string  rval  = Constant.kEPRC_Button1;
            IElectronicFilingInterop iefi =  Factory.Ioc.TryResolve  <IElectronicFilingInterop>();
            if  ( null == iefi )
                return  rval;
            // Flags arrive as "1" in the key/value string and are handed on as "X" or an empty
            // string.
            string  id                = kvp . Find (kKeyID);
            string  requiresPrinting  = "";
            if ( kvp . Find (kKeyRequiresPrinting)  == "1" )
                requiresPrinting  = "X";
            string  isComplete        = "";
            if ( kvp . Find (kKeyIsComplete)        == "1" )
                isComplete        = "X";
            //  Reset formsets to permit calculation.  Otherwise spousal references fail.
            iefi.RestoreFederalFormset ();
            // A missing id skips the table update silently; unlike the runstate action, no alert
            // is shown.
            if  ( !string.IsNullOrEmpty (id) )
                iefi.SetStateAssignmentTable (id, requiresPrinting, isComplete);
            return  rval;
        }

        /// <summary>
        /// Makes the named state formset active with true as the second argument, where the
        /// review-error paths pass false. A missing id raises the bad-formset alert instead. Both
        /// paths return kEPRC_Button1.
        /// </summary>
        private static string ProcessPostAckRunState (KeyValueParser kvp) 
        {
            string  rval  = Constant.kEPRC_Button1;
            IElectronicFilingInterop iefi =  Factory.Ioc.TryResolve  <IElectronicFilingInterop>();
            if  ( null == iefi )
                return  rval;
            string  id                = kvp . Find (kKeyID);
            if  ( !string.IsNullOrEmpty (id) )
                iefi.SetStateFormset (id, true);
            else
                ShowAlert (kPostAckBadFSID, kEEFPostAckBadStateFormsetid);
            return  rval;
        }

        /// <summary>
        /// Writes the error number into the message, publishes it as an OK/warning alert through
        /// the command mediator, and logs it. Example: number 25359 with the unknown-action text
        /// gives a message starting "Error 25359: We cannot".
        /// </summary>
        private static void ShowAlert (string message, int id) {
            string  finalMessage  = string.Format (message, id);
            AlertEventArgs  alert = new AlertEventArgs (finalMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            CommandMediator.Publish ("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", null, alert);
            Logger.Instance ().Error ( "Electronic Filing Action Handling" );
            Logger.Instance ().Error ( finalMessage );
        }

        #region Filing Choice Private helpers

        /// <summary>
        /// A string comparison with "1": any other stored value, such as "true", leaves the opt-out
        /// setting off.
        /// </summary>
        private static bool EFOptOutConfig
        {
            get
            {
                if (ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, ConfigManager.ConfigSettingsKey, kStrEFOptout, "0") == "1")
                {
                    return true;
                }
                return false;
            }
        }


        #endregion

        /// <summary>
        /// Zero when no print manager resolves, so IsProUpsell then counts e-filings only.
        /// </summary>
        private static int GetPrintFlagCount()
        {
            IPrintManager print = Factory.Ioc.TryResolve<IPrintManager>();
            if (null != print)
            {
                return print.PrintReturnFlagCount;
            }
            return 0;
        }

        /// <summary>
        /// Splits on spaces and joins the first character of each word; for example "Pacific
        /// Standard Time" gives "PST".
        /// </summary>
        public static string TimeZoneAbbrev(string timeZoneName)
        {
           string[] words = timeZoneName.Split(" ".ToCharArray());
           string abbrev = "";
           foreach(string word in words)
           {
                 abbrev += word [0];
           }
           return abbrev;
        }

      /// <summary>
      /// Set by Initialize after fees are written into the formset. The public setter lets callers
      /// clear it so that the next Initialize writes the fees again.
      /// </summary>
      private static bool myLatestEFPricesPopulated = false;
      public static bool LatestEFPricesPopulated
      {
        get { return myLatestEFPricesPopulated; }
        set { myLatestEFPricesPopulated = value; }
      }
      
        /// <summary>
        /// True when any selected state is an additional filing, or when any estimated payment is
        /// selected at all, whatever its state. Exceptions are logged locally and to the cloud log
        /// and count as false.
        /// </summary>
        public static bool AnyStatesSelectedForAdditionalFiling
        {
            get
            {
                try
                {
                    IElectronicFilingInterop interop = Factory.Ioc.TryResolve<IElectronicFilingInterop>();
                    if (null == interop)
                    {
                        return false;
                    }

                    foreach (StateInfo stateInfo in interop.SelectedEFilingList)
                    {
                        if (stateInfo.IsAdditionalStateFiling)
                        {
                            return true;
                        }
                    }

                    List<StateEstimatedPaymentInfo> estimatedFilings = interop.SelectedEstimatedPaymentList;

                    if (estimatedFilings.Count > 0)
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance().Error("Error in AnyStatesSelectedForAdditionalFiling() ", e);
                    LoggerUtil.CloudLoggingError(ADDITIONAL_FILING_TAG, "Error in AnyStatesSelectedForAdditionalFiling(). Exception : " + e.Message);
                }

                return false;
            }
        }


        /// <summary>
        /// False for the Online SKU. Otherwise true when a selected additional state filing, or any
        /// selected estimated payment, has a FormsetId ending in strictEfeRestFormsetId. The
        /// additional-filing flag is not checked for estimated payments.
        /// </summary>
        public static bool AnyStrictEfeRestStatesSelectedForAdditionalFiling
        {
            get
            {
                IProductConfigurationService pcs = Factory.Ioc.TryResolve<IProductConfigurationService>();
                if (null == pcs)
                {
                    return false;
                }

                try
                {

                    // The SKU is read inside the try, so a failure to get configuration properties
                    // is logged and returns false.
                    string productSKU = pcs.GetProductConfigProperties().productSKU;
                    if (productSKU.Equals(VariantConst.EditionNames.Online.ToString())) {
                        return false;
                    }

                    IElectronicFilingInterop interop = Factory.Ioc.TryResolve<IElectronicFilingInterop>();
                    if (null == interop)
                    {
                        return false;
                    }

                    foreach (StateInfo stateInfo in interop.SelectedEFilingList)
                    {
                        if (stateInfo.IsAdditionalStateFiling && stateInfo.FormsetId.EndsWith(strictEfeRestFormsetId))
                        {
                            return true;
                        }
                    }

                    List<StateEstimatedPaymentInfo> estimatedFilings = interop.SelectedEstimatedPaymentList;

                    if (estimatedFilings.Count > 0)
                    {
                        foreach (var estimatedPaymentInfo in estimatedFilings)
                        {
                            if (estimatedPaymentInfo.FormsetId.EndsWith(strictEfeRestFormsetId))
                            {
                                return true;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance().Error("Error in AnyStrictEfeRestStatesSelectedForAdditionalFiling() ", e);
                    LoggerUtil.CloudLoggingError(ADDITIONAL_FILING_TAG, "Error in AnyStrictEfeRestStatesSelectedForAdditionalFiling(). Exception : " + e.Message);
                }

                return false;
            }
        }

        /// <summary>
        /// Builds a list of formset suffixes that must go through the other bridge. The base list
        /// has one entry; three are added when special filings are disabled and one when REST
        /// estimates are disabled. It returns true for the first selected or already transmitted
        /// estimated payment whose FormsetId ends with any listed suffix.
        /// </summary>
        public static bool AnyStrictETXStatesSelectedForAdditionalFiling
        {
            get
            {
                try
                {
                    IElectronicFilingInterop interop = Factory.Ioc.TryResolve<IElectronicFilingInterop>();
                    if (null == interop)
                    {
                        return false;
                    }

                    // Example: special filings off and REST estimates on gives four suffixes; an
                    // estimated payment ending in any of the three added ones makes the property
                    // true.
                    List<string> etxEstimatedFilings = new List<string>() { "ZCA" };
                    if (!EFERestAdditionalFilingsContingencyController.Instance.isSpecialFilingsEnabled())
                    {
                        List<string> additionalEstimatedFilings = new List<string>() { "MAF", "MAP", "MAS"};
                        etxEstimatedFilings.AddRange(additionalEstimatedFilings);
                    }

                    if (!EFERestContingencyController.Instance.isEFileRestEstimateEnabled())
                    {
                        etxEstimatedFilings.Add("ZNY");
                    }

                    // Selected estimated payments are checked first, so when both lists match, the
                    // "selected" message is the one logged.
                    List<StateEstimatedPaymentInfo> estimatedFilings = interop.SelectedEstimatedPaymentList;

                    if (estimatedFilings.Count > 0)
                    {
                        foreach (var estimatedPaymentInfo in estimatedFilings)
                        {
                            foreach (var state in etxEstimatedFilings)
                            {
                                if (estimatedPaymentInfo.FormsetId.EndsWith(state))
                                {
                                    LoggerUtil.CloudLoggingError(ADDITIONAL_FILING_TAG, "Falling back to ETX as estimated filings are selected for E-File. State = " + state);
                                    return true;
                                }
                            }
                        }
                    }

                    // Check for returned estimates that cannot go in the REST flow even if in this session we do not support filing.
                    List<StateEstimatedPaymentInfo> transmittedEstimatedFilings = interop.TransmittedEstimatedPaymentList;
                    if (transmittedEstimatedFilings.Count > 0)
                    {
                        foreach (var estimatedPaymentInfo in transmittedEstimatedFilings)
                        {
                            foreach (var state in etxEstimatedFilings)
                            {
                                if (estimatedPaymentInfo.FormsetId.EndsWith(state))
                                {
                                    LoggerUtil.CloudLoggingError(ADDITIONAL_FILING_TAG, "Falling back to ETX as estimated filings are already E-Filed. State = " + state);
                                    return true;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance().Error("Error in AnyStrictETXStatesSelectedForAdditionalFiling() ", e);
                    LoggerUtil.CloudLoggingError(ADDITIONAL_FILING_TAG, "Error in AnyStrictETXStatesSelectedForAdditionalFiling(). Exception : " + e.Message);
                }

                return false;
            }
        }

        /// <summary>
        /// Any edition: the REST flow is vetoed when the amend flag is off and a federal amend or
        /// state amend/extension is selected. SmallBusiness also vetoes, while biz states are
        /// disabled, when a state was already e-filed or the choice is anything but FederalOnly or
        /// NothingChosen.
        /// </summary>
        public static bool isCurrentEFileFlowValidForRestService()
        {
            // Edition comes from ProductEntitlementAttributes, and "Deluxe" is used when the
            // attribute is missing.
            string productEdition = ConfigManager.GetConfiguration(ConfigConst.ProductEntitlementAttributes).GetString("Edition", "Deluxe");
            EFERestContingencyController efeRestContingencyController = EFERestContingencyController.Instance;
            IFilingStatusInterop fsi = Factory.Ioc.TryResolve<IFilingStatusInterop>();
            // Get the current EF Choice
            IElectronicFilingInterop interop = Factory.Ioc.TryResolve<IElectronicFilingInterop>();
            if (null == interop)
            {
                LoggerUtil.CloudLoggingInfo("EFile_Rest_info", "ElectronicFiling::isCurrentEFileFlowValidForRestService() Unable to instantiate IElectronicFilingInterop , Efiling will go through etx bridge");
                return false;
            }
            if (productEdition == "SmallBusiness")
            {
                if (!efeRestContingencyController.isEFileRestBizStatesEnabled())
                {
                    // A missing filing-status service counts as no states having been e-filed, so
                    // this veto is skipped.
                    if (fsi != null && fsi.HasAnyStatesBeenEfiled())
                    {
                        LoggerUtil.CloudLoggingInfo("EFile_Rest_info", "ElectronicFiling::isCurrentEFileFlowValidForRestService() EFE Rest Flow is disabled as states have been already efiled");
                        return false;
                    }
                    // Check for non-compatible EF choices, for Business we want EFE Rest UI only for Federal and removed for States
                    // (Business not Supported for States yet)
                    if (GetFilingChoice(interop) != FilingChoice.FederalOnly && GetFilingChoice(interop) != FilingChoice.NothingChosen)
                    {
                        LoggerUtil.CloudLoggingInfo("EFile_Rest_info", "ElectronicFiling::isCurrentEFileFlowValidForRestService() EFE Rest Flow is disabled as the current Selected return contains SmallBusiness and  State, Efiling will go through etx bridge");
                        return false;
                    }
                }
                if (!efeRestContingencyController.isEFileRestAmendEnabled())
                {
                    LoggerUtil.CloudLoggingInfo("EFile_Rest_info", "ElectronicFiling::isCurrentEFileFlowValidForRestService() EFE Rest Amend flag is turned off and the current selected return contains Amend, Efiling will go through ETX-Bridge");

                    // Check for non-compatible EF choices for amend
                    if (IsFederalAmendSelectedForEF || IsAnyStateSelectedForAmendOrExtensionEF)
                    {
                        return false;
                    }
                }
                // SmallBusiness returns here, so the generic amend check below runs only for other
                // editions.
                return true;
            }
            
            if (!efeRestContingencyController.isEFileRestAmendEnabled())
            {
                LoggerUtil.CloudLoggingInfo("EFile_Rest_info", "ElectronicFiling::isCurrentEFileFlowValidForRestService() EFE Rest Amend flag is turned off and the current selected return contains Amend, Efiling will go through ETX-Bridge");

                // Check for non-compatible EF choices
                if (IsFederalAmendSelectedForEF || IsAnyStateSelectedForAmendOrExtensionEF)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when an additional filing is selected now or the filing-status service reports one
        /// was already e-filed; a missing service leaves only the current selection to decide.
        /// </summary>
        public static bool isAdditionalFilingSelectedForEFile()
        {
            IFilingStatusInterop fsi = Factory.Ioc.TryResolve<IFilingStatusInterop>();
            if (AnyStatesSelectedForAdditionalFiling || (null != fsi && fsi.HasAdditionalFilingBeenEfiled()))
            {
                LoggerUtil.CloudLoggingInfo(ADDITIONAL_FILING_TAG, "EFE REST flow is enabled as additional filing is selected for EFile or already E-Filed for the current tax return");
                return true;
            }
            return false;
        }
        /// <summary>
        /// False for the Online SKU or a missing configuration service. Otherwise true when a
        /// strict-suffix additional filing is selected now or was already e-filed. Exceptions are
        /// logged as info and yield false.
        /// </summary>
        public static bool isStrictEfeRestAdditionalFilingSelectedForEFile()
        {
            try
            {
                IProductConfigurationService pcs = Factory.Ioc.TryResolve<IProductConfigurationService>();
                if (null == pcs)
                {
                    return false;
                }
                string productSKU = pcs.GetProductConfigProperties().productSKU;
                if (productSKU.Equals(VariantConst.EditionNames.Online.ToString())) {
                    return false;
                }

                IFilingStatusInterop fsi = Factory.Ioc.TryResolve<IFilingStatusInterop>();

                if (AnyStrictEfeRestStatesSelectedForAdditionalFiling || (null != fsi && fsi.HasStrictEfeRestAdditionalFilingBeenEfiled()))
                {
                    LoggerUtil.CloudLoggingInfo(ADDITIONAL_FILING_TAG, "EFE REST flow is enabled as Strict EFE REST additional filing is selected for EFile or already E-Filed for the current tax return");
                    return true;
                }
            }
            catch (Exception e)
            {
                LoggerUtil.CloudLoggingInfo("EFile_Rest_Info", "Exception in isStrictEfeRestAdditionalFilingSelectedForEFile. Error : " + e.Message);
            }
            
            return false;
        }

        /// <summary>
        /// True when the federal form field read here holds any non-empty value; otherwise the
        /// strict additional-filing test decides. If the tax data service does not resolve, the
        /// resulting exception is caught and logged, and false is returned.
        /// </summary>
        public static bool isStrictEfeRestFlow()
        {
            try
            {
                ITaxDataModelService tdm = Factory.Ioc.TryResolve<ITaxDataModelService>();
                string isPdfAttachEFilingFlow = tdm.GetFormFieldValue("FEFHDSUM", "FORMNUM", 1);
                if (!string.IsNullOrEmpty(isPdfAttachEFilingFlow))
                {
                    LoggerUtil.CloudLoggingInfo("EFile_Rest_Info", "Fed PDF Attach Filing flow");
                    return true;
                }
                return isStrictEfeRestAdditionalFilingSelectedForEFile();
            }
            catch (Exception e)
            {
                Logger.Instance().Error("Error in isStrictEfeRestFlow() ", e);
                LoggerUtil.CloudLoggingError("EFile_Rest_Error", "Error in isStrictEfeRestFlow(). Exception : " + e.Message);
            }
            
            return false;
        }

        /// <summary>
        /// The getter defaults to false when the key is absent. The setter writes the value and
        /// then stores the whole WntaPreferences configuration so that the change persists.
        /// </summary>
        public static bool isLocalEFileContingencyEnabled
        {
            get
            {
                return ConfigManager.GetConfiguration(ConfigConst.WntaPreferences).GetBoolean(ElectronicFiling.localEFileContingencyKey, false);
            }
            set
            {
                IBaseConfiguration preferencesConfig = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                preferencesConfig.SetBoolean(ElectronicFiling.localEFileContingencyKey, value);

                ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, preferencesConfig);
            }
        }

        /// <summary>
        /// Reads Edition from ProductAttributes, while isCurrentEFileFlowValidForRestService reads
        /// it from ProductEntitlementAttributes. SmallBusiness uses the business REST flag and
        /// every other edition uses the general REST flag.
        /// </summary>
        public static bool isEFileRestFlowExperimentEnabled()
        {
            string productEdition = ConfigManager.GetConfiguration(ConfigConst.ProductAttributes).GetString("Edition", "Deluxe");
            EFERestContingencyController efeRestContingencyController = EFERestContingencyController.Instance;
            if (productEdition == "SmallBusiness")
            {
                LoggerUtil.CloudLoggingInfo("EFile_Rest_Info", "isEFileRestFlowExperimentenabled experiment enabled for small business");
                return efeRestContingencyController.isEFileRestBizEnabled();
            }
            return efeRestContingencyController.isEFileRestEnabled();
        }

        #region EFileRestFlowValidations

        /// <summary>
        /// Compared with EndsWith against FormsetId in the strict-REST checks above.
        /// </summary>
        private const string strictEfeRestFormsetId = "MOI";

        /// <summary>
        /// Tag for the cloud log entries written by the additional-filing checks.
        /// </summary>
        public const string ADDITIONAL_FILING_TAG = "AdditionalTTDFiling";

        /// <summary>
        /// Order of decision: a strict-bridge estimate gives false, a veto from
        /// isCurrentEFileFlowValidForRestService gives false, and otherwise the strict-REST flow or
        /// an enabled experiment with the local contingency off gives true.
        /// </summary>
        public static bool isEFRestValidForCurrentEFSelection()
        {
            // Both strict tests are evaluated up front so their values can go into the log line
            // before any decision.
            bool isStrictETXFiling = AnyStrictETXStatesSelectedForAdditionalFiling;
            bool isStrictEfeRestFlow = ElectronicFiling.isStrictEfeRestFlow();

            // The log line calls the contingency, experiment and flow-validity checks once just
            // for logging; the decision below calls the flow-validity and experiment checks again,
            // so those run and log twice.
            LoggerUtil.CloudLoggingInfo("EFile_Rest_Info", "isEFERestValidForCurrentSelection( Determines whether the rest flow is valid/invalid), isStrictETXFiling: "+ isStrictETXFiling + "  LocalContingecyFlag: " + isLocalEFileContingencyEnabled
                +" RestExperimentFlag: "+ isEFileRestFlowExperimentEnabled() + " isCurrentEFileFlowValidForRestService: " + isCurrentEFileFlowValidForRestService()
                + "isStrictEfeRestFlow:" + isStrictEfeRestFlow);

            // Determines whether the rest flow is valid/invalid
            if (isStrictETXFiling)
            {
                return false;
            }
            
            //evaluates the valid case to remove ETX bridge and run EFILE REST flow, valid conditions for the following check are
            // If the feature flag, local contingency flag(Preferences.Config) and experiment controller flags are turned ON(checked in the same order)
            // && Current efile flow is valid as per the entitlement controller (not returning any veto)
            if (!isCurrentEFileFlowValidForRestService())
            {
                // check for any type of veto returned
                return false;
            }
            
            // UI fork for regular or Strict efe rest flow
            return isStrictEfeRestFlow || (isEFileRestFlowExperimentEnabled() && !isLocalEFileContingencyEnabled);
        }

        #endregion
    }
}
