using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Map.Base;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Delivery;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.EasyStep.FormsAvailable;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Outline;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase;
using System.Text;
using EasyStepReturnCode = Intuit.Dalvevik.Wte.Service.Entitlement.Constant;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.States
{
    /// <summary>
    /// Represents EasyStep Delegate implementation for the Form 1040 EasyStep menu.
    /// </summary>
    public static class States
    {
        private const string kSupportsStateInterview = "1";
        private const string kNotSupportStateInterview = "2";
        private const string kSupportsStateInterviewAndIsCity = "3";
        private const string kUnknown = "unknown";
        private const string kTrue = "true";
        private const string kFalse = "false";

        # region EasyStep Headers

        // Entry Header
        // Direction: Entry
        public static void EnterMap()
        {
            IEasyStepInterop easyStepInterop = Map.Factory.Ioc.TryResolve<IEasyStepInterop>();
            if (easyStepInterop != null)
            {
                // AutoSave is switched on for the time the user is inside this map, and LeaveMap
                // switches it off again.
                easyStepInterop.AutoSave(true);
            }

            // Cache this value so that we can determine whether or not to show info 
            // loading animation on the maps that appear before the State Interview.
            //
            ITaxDataModelService taxDataModelService = Map.Factory.Ioc.Resolve<ITaxDataModelService>();
            // The list is reused and cleared, not replaced, so a formset added by
            // shouldShowProgressAnimation during an earlier visit is forgotten on re-entry.
            if (StatesInReturn == null)
            {
                StatesInReturn = new List<string>();
            }
            else
            {
                StatesInReturn.Clear();
            }            

            // Each level is checked because any of them may be absent. In that case StatesInReturn
            // stays empty and every formset is new to shouldShowProgressAnimation.
            if (taxDataModelService != null && taxDataModelService.States != null && taxDataModelService.States.PartOfReturnStates != null)
            {
                foreach (IState state in taxDataModelService.States.PartOfReturnStates)
                {
                    StatesInReturn.Add(state.FormsetId);
                }
            }            
        }

        // Exit Header
        // Direction: Exit
        public static void LeaveMap()
        {
            IEasyStepInterop easyStepInterop = Map.Factory.Ioc.TryResolve<IEasyStepInterop>();
            if (easyStepInterop != null)
            {
                easyStepInterop.AutoSave(false);
            }
        }

        #endregion EasyStep Headers

        # region EasyStep Functions

        public static string HasInternetConnection(string param1, string param2, string param3)
        {
            string result = EasyStepReturnCode.kEPRC_True;
            IDeliveryService ds = Map.Factory.Ioc.TryResolve<IDeliveryService>();
            // Only a preference value of 2 reports no connection. A missing delivery service
            // counts as connected.
            if (ds != null && ds.PreferenceLookup() == 2)
            {
                result = EasyStepReturnCode.kEPRC_False;
            }
            return result;
        }

        public static string AllRecommendedStatesAreFreeOrEntitled(string param1, string param2, string param3)
        {
            string result = EasyStepReturnCode.kEPRC_False;

            IElectronicFilingInterop efilingInterop = Map.Factory.Ioc.TryResolve<IElectronicFilingInterop>();
            if (efilingInterop == null)
            {
                return result;
            }
                      
            List<StateInfo> installedStates = efilingInterop.InstalledStatesList;

            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return result;
            }            

            List<StateInfo> predictedStates = FilterForIncomeTaxStates(statesInterop.UserSpecifiedStates);

            IEntitlementService es = Map.Factory.Ioc.TryResolve<IEntitlementService>();
            ITaxDataModelService dataModel = Map.Factory.Ioc.TryResolve<ITaxDataModelService>();

            if (es == null || dataModel == null)
            {
                return result;
            }

            int availableStateFreeCount = es.GetAvailableFreeStates();
            int numberOfEntitledStates  = 0;

            foreach (StateInfo state in predictedStates)
            {
                string tpsFormsetId = dataModel.GetFormsetInfoMapValue("mct", state.MctCode, "tpsFormsetId");
                if (es.IsStateEntitled(tpsFormsetId))
                {
                    numberOfEntitledStates += 1;
                }    
            }           

            // True only when at least one income tax state was chosen and the unentitled ones fit
            // in the free allowance. Example: 3 predicted, 1 entitled, 2 free left gives 3 - 1 = 2
            // <= 2, so true; with 1 free left it is false. No predicted states always gives false.
            result = predictedStates.Count > 0 && predictedStates.Count - numberOfEntitledStates <= availableStateFreeCount ? EasyStepReturnCode.kEPRC_True : EasyStepReturnCode.kEPRC_False;

            return result;
        }

        public static string AnyStatesInstalledOrPredicted(string param1, string param2, string param3)
        {
            return StatesInstalledOrPredicted() ? EasyStepReturnCode.kEPRC_True : EasyStepReturnCode.kEPRC_False;
        }

        public static string DownloadState(string param1, string param2, string param3)
        {
            string result = EasyStepReturnCode.kEPRC_Unknown;
            string trueResult = EasyStepReturnCode.kEPRC_Unknown;
            // param1 "0" means done. param1 "1", with both param2 and param3 present, supplies the
            // return codes: param2 when the purchase entitles, param3 when it does not or cannot
            // run. Any other input returns Unknown for both.
            if (!string.IsNullOrEmpty(param1) && param1.Equals("0"))
            { result = EasyStepReturnCode.kEPRC_Done; }

            if (!string.IsNullOrEmpty(param1) && param1.Equals("1") && !string.IsNullOrEmpty(param2) && !string.IsNullOrEmpty(param3))
            {
                result = param2;
                trueResult = param3;
            }


            // Ensure that we own IEntitlementPurchase.
            // The first instance of this interface that is resolved owns this contract for the current desktop session.
            // Use EntitlementInterop.EntitlementImpl.Implementor in the Current Taxreturn Client or the Purchase Demon
            // to ensure that this is true.
            //
            IEntitlementPurchase ep = Map.Factory.Ioc.TryResolve<IEntitlementPurchase>();
            if (ep == null)
            {
                return trueResult;
            }
            List<ICommerceItem> items = new List<ICommerceItem>();

            var unentitledStates = EntitlementInterop.EntitlementImpl.Instance().UnentitledRecommendedStates();
            // With no unentitled recommended states, one empty StateItem is sent so that the
            // purchase dialog still opens with a generic state item.
            if (unentitledStates != null && unentitledStates.Count > 0)
            {
                foreach (var unentitledState in unentitledStates)
                {
                    items.Add(new StateItem() { StateId = unentitledState });
                }
            }
            else
            {
                items.Add(new StateItem());
            }

            EntitlementResponse response = ep.InvokePurchaseDialog(items);
            // A cancelled dialog, a null response or a purchase that does not entitle all give the
            // "not bought" code from param3.
            if (response == null || !response.Entitled)
            {
                return trueResult;
            }

            return result;
        }

        /// <summary>
        /// Returns true if any states are installed or predicted to need to be installed.
        /// </summary>
        /// <returns>True if states need to be installed.</returns>
        public static string AnyStatesInstalledOrPredicted()
        {
            // Unlike the three-parameter overload, this returns "true" or an empty string, not an
            // EasyStep return code.
            return StatesInstalledOrPredicted() ? States.kTrue : string.Empty;
        }
        /// <summary>
        /// Returns true if the user has mixed income states.
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsMixedIncomeStates()
        {
            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return false;
            }
            List<StateInfo> specifiedStates = statesInterop.UserSpecifiedStates;

            // Gather up states that have tax and those that don't.
            List<StateInfo> incomeStates    = new List<StateInfo>();
            List<StateInfo> nonIncomeStates = new List<StateInfo>();

            foreach (StateInfo state in specifiedStates)
            {
                // An empty MctCode counts as non-income here, but in IsAllIncomeTaxStates the same
                // state does not make the answer false.
                if (state.MctCode.Length > 0 && IsIncomeTaxState(state.MctCode))
                {
                    incomeStates.Add(state);
                }
                else
                {
                    nonIncomeStates.Add(state);
                }
            }
            
            // If the user has at least one of each then we return true.
            return incomeStates.Count > 0 && nonIncomeStates.Count > 0;
        }
        /// <summary>
        /// Returns true if the user has specified more than one state, otherwise returns false;
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsMultipleSpecifiedState()
        {
            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return false;
            }
            int numberOfSpecifiedStates = statesInterop.UserSpecifiedStates.Count;

            return numberOfSpecifiedStates > 1;
        }
        /// <summary>
        /// Returns true if the user has no specified states, otherwise returns false;
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsNoSpecifiedState()
        {
            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return false;
            }
            return statesInterop.UserSpecifiedStates.Count == 0;
        }
        /// <summary>
        /// Returns true if the user has specified at least one state and none of the specified states has an income tax.
        /// We don't make a distinction about whether the state is a true jelf state.
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsAllNonIncomeTaxStates()
        {
            bool result = true;                     // Assume that this state has a non income tax

            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return false;
            }

            List<StateInfo> specifiedStates = statesInterop.UserSpecifiedStates;
            foreach (StateInfo state in specifiedStates)
            {
                if (state.MctCode.Length > 0 && IsIncomeTaxState(state.MctCode))
                {
                    result = false;
                    break;
                }
            }
            // With no chosen states the answer is false, even though the loop leaves result at
            // true.
            return result && specifiedStates.Count > 0;
        }
        /// <summary>
        /// Returns true if the user has only specified a single state. Otherwise returns false;
        /// We don't make a distinction about state having an income tax or not. Also we don't care if the state is
        /// a true jelf state if they selected one.
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsSingleSpecifiedState()
        {
            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return false;
            }
            int numberOfSpecifiedStates = statesInterop.UserSpecifiedStates.Count;

            return numberOfSpecifiedStates == 1;
        }
        /// <summary>
        /// Returns true if the user has only specified a single state that has a tax. Otherwise returns false;
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsSingleSpecifiedTaxState()
        {
            return GetStatesByStateTaxStatus(StateTaxStatus.RequireIncomeTax).Count == 1;
        }
        /// <summary>
        /// Returns true if the user has specified at least one state and all specified states have an income tax. Otherwise returns false;
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsAllIncomeTaxStates()
        {
            bool result = true;                     // Assume that this state is an income tax state

            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return false;
            }

            List<StateInfo> specifiedStates = statesInterop.UserSpecifiedStates;

            foreach (StateInfo state in specifiedStates)
            {

                // A state with an empty MctCode is skipped, so it does not stop the answer from
                // being true.
                if (state.MctCode.Length > 0 && !IsIncomeTaxState(state.MctCode))
                {
                    result = false;
                    break;
                }

            }
            return result && specifiedStates.Count > 0;
        }
        /// <summary>
        /// Returns true if the user has only specified a single state AND that state has an income tax AND that
        /// state is not entitled. Otherwise returns false.
        /// </summary>
        /// <returns>bool</returns>
        public static bool SingleSpecifiedTaxStateNotEntitled()
        {
            bool result = false;

            if (IsSingleSpecifiedState())
            {
                IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
                if (statesInterop == null)
                {
                    return false;
                }

                List<StateInfo> specifiedStates = statesInterop.UserSpecifiedStates;
                bool stateIsIncomeTaxState  = false;
                string tpsFormSetId = "";

                foreach (StateInfo state in specifiedStates)
                {
                    // Only the first income tax state is used. A single state with no income tax
                    // leaves stateIsIncomeTaxState false, so the answer is false.
                    if (state.MctCode.Length > 0 && IsIncomeTaxState(state.MctCode))
                    {
                        tpsFormSetId = GetFormsetAttributeValueFromMct(state.MctCode, "tpsFormsetId");
                        stateIsIncomeTaxState = true;
                        break;
                    }
                }

                // Check Entitlement.
                var entitlementService = Map.Factory.Ioc.TryResolve<IEntitlementService>();
                if (entitlementService == null)
                {
                    return false;
                }
                // An empty tpsFormsetId counts as entitled, so the answer is false in that case.
                bool stateIsEntitled = true;

                if (!string.IsNullOrEmpty(tpsFormSetId))
                {
                    stateIsEntitled = entitlementService.IsStateEntitled(tpsFormSetId);
                }

                // Determine final value.
                result = (stateIsIncomeTaxState && !stateIsEntitled) ? true : false;

            }
            return result;
        }
        /// <summary>
        /// Returns true if no free states are available. Otherwise returns false;
        /// </summary>
        /// <returns>bool</returns>
        public static bool NoFreeStatesAvailable()
        {
            IEntitlementService es = Map.Factory.Ioc.TryResolve<IEntitlementService>();
            if (es == null)
            {
                return false;
            }
            // A negative count is treated the same as zero.
            if (es.GetAvailableFreeStates() <= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Whether all states are get-by-mail only.
        /// </summary>
        /// <returns></returns>
        public static string IsPrintToMailOnly()
        {
            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return string.Empty;
            }
            return statesInterop.IsPrintToMailOnly ? kTrue : string.Empty;
        }
        
        /// <summary>
        /// Returns boolean result for print-to-mail-only jelf state.
        /// </summary>
        /// <returns></returns>
        public static string IsTrueJelfState()
        {
            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return string.Empty;
            }
            return statesInterop.IsTrueJelfState ? kTrue : string.Empty;
        }

        /// <summary>
        /// Is the user in single state return situation that the state has income tax, but the state
        /// doesn't get a free state state in bundle.
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="param3"></param>
        /// <returns></returns>
        public static string IsSingleIncomeTaxStateNotFree(string param1, string param2, string param3)
        {
            string result = EasyStepReturnCode.kEPRC_False;
            
            // The one chosen state must have income tax or an empty MctCode, and no free states
            // may be left. A missing entitlement service makes NoFreeStatesAvailable false.
            if (IsSingleSpecifiedState() && IsAllIncomeTaxStates() && NoFreeStatesAvailable())
            {
                result = EasyStepReturnCode.kEPRC_True;
            }

            return result;
        }

        /// <summary>
        /// Return true if the user wants to skip one or more states and we can jump to there.
        /// Return false if the user touch the regular tree menu command
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="param3"></param>
        /// <returns></returns>
        public static string CanJumpToThisInterviewTopic(string param1, string param2, string param3)
        {
            // param2 is read before the null and empty checks below; a null param2 is not "jumpnow".
            bool fromEasyStep = ("jumpnow".Equals(param2)) ? true : false;

            string result = (fromEasyStep) ? EasyStepReturnCode.kEPRC_Unknown : EasyStepReturnCode.kEPRC_False;

            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null || string.IsNullOrEmpty(param1) || string.IsNullOrEmpty(param2) || string.IsNullOrEmpty(param3))
            {
                return result;
            }

            // From the menu tree (not "jumpnow"), the interop's answer is returned. From EasyStep,
            // the call runs only for what it does, and the result stays Unknown.
            if (!fromEasyStep)
            {
                result = statesInterop.CanJumpToThisInterviewTopic(fromEasyStep, param1, param3)
                    ? EasyStepReturnCode.kEPRC_True
                    : EasyStepReturnCode.kEPRC_False;
            }
            else
            {
                statesInterop.CanJumpToThisInterviewTopic(fromEasyStep, param1, param3);
            }

            return result;
        }

        /// <summary>
        /// Called during the interview to set up the user context for a specific state return when the
        /// state return has been bought.
        /// 
        /// Is the state form set install required? 
        /// Set the form set context so interview from anywhere work.
        /// The formset being installed can be for any state now.
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="param3"></param>
        /// <returns></returns>
        public static string InstallOneStateFormSetContext(string param1, string param2, string param3)
        {
            // param1 must not be null. "0" asks for the single-state context; any other value does
            // not.
            bool useSingleState = (param1.Equals("0")) ? true : false;

            string result = EasyStepReturnCode.kEPRC_False;

            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return result;
            }

            result = statesInterop.InstallOneStateFormSetContext(useSingleState) ? EasyStepReturnCode.kEPRC_True : EasyStepReturnCode.kEPRC_False;
            return result;
        }

        /// <summary>
        /// Called during the interview to set up the user context for the Federal formset.  Normally,
        /// this only installs the formset context such that fields may be read from the user interviews.
        /// However, if we are in the EasyStep and the Federal formset is not yet installed, then this 
        /// code will install the formset and convert the Federal return to that formset.  The EasyStep
        /// state is also updated to reflect that we are now using the Federal EasyStep.
        /// </summary>
        /// <returns></returns>
        public static string EstablishFederalFormSetContext(string param1, string param2, string param3)
        {
            string result = EasyStepReturnCode.kEPRC_False;
            // When the Federal formset is already active, Button1 is returned at once, and no
            // context switch or EasyStep status change happens.
            if (FormStatus.IsFederalFormset("", "", "").Equals(EasyStepReturnCode.kEPRC_True))
            {   // Special case. This is used because if the user cancels his federal return (and a state return exists)
                // only the first map group is displayed for that user.
                return EasyStepReturnCode.kEPRC_Button1;
            }
            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return result;
            }

            bool establishedFed = statesInterop.EstablishFederalFormSetContext();

            // InFederalEasyStep is set even if establishing the Federal context failed, and the
            // result is still False in that case.
            IEasyStepInterop easyStepInterop = Map.Factory.Ioc.TryResolve<IEasyStepInterop>();
            if (easyStepInterop != null)
            {   // Ensure mixed states are EF verified as Federal.
                IEasyStepStatus easyStepStatus = easyStepInterop.EasyStepStatus;
                if (easyStepStatus != null)
                {
                    easyStepStatus.InFederalEasyStep = true;
                }
            }
            if (establishedFed)
            {
                result = EasyStepReturnCode.kEPRC_Button1;
            }
            return result;
        }

        /// <summary>
        /// Determines if any state return contains errors.
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="param3"></param>
        /// <returns>kEPRC_True if this particular state return is not complete. When the state return is done, 
        /// the formstatus service will change the value and redisplay the map. Otherwise, this state item will
        /// be press and we would press the first unanswer map group to display interview map.
        /// </returns>
        public static string StateReturnHasErrors(string param1, string param2, string param3)
        {
            string result = EasyStepReturnCode.kEPRC_False;


            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return result;
            }

            // The result comes only from the interop. The error count below only feeds the
            // "StateReview" metrics event and does not change the return value.
            result = statesInterop.StateReturnHasErrors(param1, param2) ? EasyStepReturnCode.kEPRC_True : EasyStepReturnCode.kEPRC_False;

            int errorCount = 0;
            // Add in state errors
            IReviewInterop reviewInterop = Map.Factory.Ioc.TryResolve<IReviewInterop>();
            if (reviewInterop != null)
            {
                // The count stays 0 when the review interop cannot be resolved, and the event is
                // still published.
                errorCount += reviewInterop.CountAllStateErrors(true);
            }

            IDictionary<string, string> mVals = new Dictionary<string, string>();
            mVals["NumberOfError"] = errorCount.ToString();

            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new Map.MetricsAggregatorEventArgs("StateReview", mVals));

            return result;
        }

        /// <summary>
        /// Determines if a state return contains completed actions.
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="param3"></param>
        /// <returns>kEPRC_True if this particular state return is not complete. When the state return is done, 
        /// the formstatus service will change the value and redisplay the map. Otherwise, this state item will
        /// be press and we would press the first unanswer map group to display interview map.
        /// </returns>
        public static string StateReturnHasActions(string param1, string param2, string param3)
        {
            string result = EasyStepReturnCode.kEPRC_False;

            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return result;
            }

            result = statesInterop.StateReturnHasActions(param1, param2) ? EasyStepReturnCode.kEPRC_True : EasyStepReturnCode.kEPRC_False;

            return result;
        }

        /// <summary>
        /// Return true if all recommend states are free or entitled. Otherwise return False.
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="param3"></param>
        /// <returns></returns>
        public static string AllRecommendedStatesEntitled(string param1, string param2, string param3)
        {
            // A missing service of any kind makes this answer True, unlike
            // AllRecommendedStatesAreFreeOrEntitled, which answers False in the same case.
            string result = EasyStepReturnCode.kEPRC_True;

            IElectronicFilingInterop efilingInterop = Map.Factory.Ioc.TryResolve<IElectronicFilingInterop>();
            if (efilingInterop == null)
            {
                return result;
            }
            List<StateInfo> installedStates = efilingInterop.InstalledStatesList;

            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return result;
            }
            List<StateInfo> predictedStates = FilterForIncomeTaxStates(statesInterop.UserSpecifiedStates);

            IEntitlementService es = Map.Factory.Ioc.TryResolve<IEntitlementService>();
            if (es == null)
            {
                return EasyStepReturnCode.kEPRC_True;
            }
            bool freeOrEntiledSpecifiedStates = true;
            bool mergedFreeOrEntiledStates = true;
            string tpsFormsetId = "";

            foreach (StateInfo state in predictedStates)
            {
                if (state.MctCode.Length > 0)
                {

                    tpsFormsetId = "";
                    tpsFormsetId = GetFormsetAttributeValueFromMct(state.MctCode, "tpsFormsetId");

                    // The predicted list already holds only income tax states, so this check
                    // passes for them. A state with an empty MctCode is skipped and counts as
                    // entitled.
                    freeOrEntiledSpecifiedStates = IsIncomeTaxState(state.MctCode) ? true : false;
                    if (!freeOrEntiledSpecifiedStates)
                    {
                        break;
                    }
                    // States with no tpsFormsetId are not checked and count as entitled. The loop
                    // stops at the first state that is not entitled.
                    if (!string.IsNullOrEmpty(tpsFormsetId))
                    {
                        mergedFreeOrEntiledStates = es.IsStateEntitled(tpsFormsetId) ? true : false;

                        if (!mergedFreeOrEntiledStates)
                        {
                            break;
                        }
                    }


                }
            }

            if (!(freeOrEntiledSpecifiedStates && mergedFreeOrEntiledStates))
            {
                return EasyStepReturnCode.kEPRC_False;
            }

            return EasyStepReturnCode.kEPRC_True;
        }

        /// <summary>
        /// Determine whether or not we should show the state interview.
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="param3"></param>
        /// <returns>kEPRC_Button1 if the state supports interview and is not city.
        /// kEPRC_Button3 if the state supports interview and is also city.
        /// Otherwise return kEPRC_Button2</returns>
        public static string StateSupportsInterview(string param1, string param2, string param3)
        {
            string result = EasyStepReturnCode.kEPRC_Button2;

            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return result;
            }

            string supportsInterview = statesInterop.StateSupportsInterview();

            // "1" maps to Button1, "3" to Button3, and every other value, including "2" and
            // "unknown", falls through to Button2.
            if (supportsInterview.Equals(States.kSupportsStateInterview))
            {
                result = EasyStepReturnCode.kEPRC_Button1;
            }
            else if (supportsInterview.Equals(States.kSupportsStateInterviewAndIsCity))
            {
                result = EasyStepReturnCode.kEPRC_Button3;
            }


            return result;
        }

        /// <summary>
        /// Determines whether or not to show the progress animation.
        /// 
        /// We will show the progress animation ONLY once if the user has one or more states.
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="param3"></param>
        /// <returns>kEPRC_True if the user has not yet seen the animation. Otherwise kEPRC_False.</returns>
        public static string shouldShowProgressAnimation(string param1, string param2, string param3)
        {
            string result = EasyStepReturnCode.kEPRC_False;

            // Resolve is used here, and ActiveFormsetId is read with no null check on the service.
            ITaxDataModelService taxDataModelService = Map.Factory.Ioc.Resolve<ITaxDataModelService>();

            // If this return contains one or more states, then this value must have been cached
            // in cache in the enterMap(). In Treepage, StatesInReturn may contain some states that
            // wasn't resolved in the interview.            
            if (StatesInReturn != null)
            {
                // The first call for a formset adds it to StatesInReturn and returns true, and
                // later calls return false, so the animation shows only once per formset. Formsets
                // already in the return when EnterMap ran never show it. Before EnterMap has run,
                // the list is null and the answer is always false.
                if (StatesInReturn.Contains(taxDataModelService.ActiveFormsetId))
                {
                    result = EasyStepReturnCode.kEPRC_False;
                }
                else
                {
                    StatesInReturn.Add(taxDataModelService.ActiveFormsetId);
                    result = EasyStepReturnCode.kEPRC_True;
                }
            }
            else
            {
                result = EasyStepReturnCode.kEPRC_False;
            }

            return result;
        }

        /// <summary>
        /// This function tells us if the user has gone thru all state returns before the city, then
        /// we need to display the city EasyStep menu.
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="param3"></param>
        /// <returns></returns>
        public static string StateReturnCompletedBeforeCity(string param1, string param2, string param3)
        {
            string result = EasyStepReturnCode.kEPRC_Unknown;
            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return result;
            }
            string triggerCityEasyStep = statesInterop.StateReturnCompletedBeforeCity();

            // Only exactly "true" or "false" give a definite answer; any other string leaves the
            // result Unknown.
            if (triggerCityEasyStep.Equals(States.kTrue))
            {
                result = EasyStepReturnCode.kEPRC_True;
            }
            else if (triggerCityEasyStep.Equals(States.kFalse))
            {
                result = EasyStepReturnCode.kEPRC_False;
            }

            return result;
        }

        /// <summary>
        /// Return the last visit state return display name.
        /// If BFTD, the back formset ID is used.  If not, the active formset ID is used.
        /// </summary>
        /// <returns></returns>
        public static string GetLastStateVisitedDisplayName()
        {
            string result = string.Empty;

            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return result;
            }

            result = statesInterop.GetLastStateVisitedDisplayName();

            return result;
        }

        /// <summary>
        /// Gets the state price for the spoecified state.  Will get the first state price if multipe states are 
        /// entitled.
        /// </summary>
        /// <returns>Returns the price, or NA to indicate this state in not in the states list.  
        /// Returns Free if this state entitled is free.</returns>
        public static string GetStatePrice()
        {
            string result = string.Empty;

            EntitlementPurchaseDetails details = EntitlementPriceState(string.Empty);
            if (details != null)
            {
                result = details.Price;
            }

            return result;
        }

        public static string GetUserSpecifiedStates()
        {
            return BuildStatesForDisplay(StateTaxStatus.Regardless);
        }

        public static string GetUserSpecifiedStatesThatHaveTax()
        {
            return BuildStatesForDisplay(StateTaxStatus.RequireIncomeTax);
        }

        /// <summary>
        /// Gets the postal code of the user specified single state with tax.
        /// </summary>
        public static string GetUserSpecifiedSingleStatePostalcodeThatHaveTax()
        {
            // The first income tax state in the chosen order is used, so with several such states
            // only the first one's abbreviation comes back.
            StateInfo state = GetStatesByStateTaxStatus(StateTaxStatus.RequireIncomeTax).FirstOrDefault();
            string result = string.Empty;
            if (state != null)
            {
                result = GetFormsetAttributeValueFromMct(state.MctCode, "abbreviation");
            }
            return result;
        }

        public static string GetUserSpecifiedStatesThatHaveNoTax()
        {
            string result = BuildStatesForDisplay(StateTaxStatus.NotRequireIncomeTax);

            // The verb agrees with the list from BuildStatesForDisplay: a comma or " and" means
            // more than one name, so "do"; one name, or an empty list, gets "does".
            if (result.Contains(",") || result.Contains(" and"))
            {
                result += " do";
            }
            else
            {
                result += " does";
            }

            return result;
        }

        public static List<string> GetNonResidentStates()
        {
            return GetStateListBasedOnResidency(StateResidency.NonResident);
        }
        public static List<string> GetResidentStates()
        {
            return GetStateListBasedOnResidency(StateResidency.Resident);
        }
        public static List<string> GetPartYearResidentStates()
        {
            return GetStateListBasedOnResidency(StateResidency.PartYearResident);
        }

        /// <summary>
        /// After user came back from the purchase demon, we will enable one / two state immediately.
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="param3"></param>
        /// <returns></returns>
        public static string PurchaseStateForceSelection(string param1, string param2, string param3)
        {
            string result = EasyStepReturnCode.kEPRC_Unknown;
            if (!string.IsNullOrEmpty(param1) && param1.Equals("0"))
            {
                result = EasyStepReturnCode.kEPRC_Done;
            }
            else
            {
                result = EasyStepReturnCode.kEPRC_Unknown;
            }

            // Ensure that we own IEntitlementPurchase.
            // The first instance of this interface that is resolved owns this contract for the current desktop session.
            // Use EntitlementInterop.EntitlementImpl.Implementor in the Current Taxreturn Client or the Purchase Demon
            // to ensure that this is true.
            //
            IEntitlementPurchase ep = Map.Factory.Ioc.TryResolve<IEntitlementPurchase>();
            if (ep != null)
            {
                try
                {
                    IList<StateItem> noStates = null;
                    // A null list with true asks the purchase flow to pick the states itself. An
                    // ApplicationException is shown as an error alert and does not change the
                    // result.
                    ep.PurchaseStates(noStates, true);
                }
                catch (ApplicationException e)
                {
                    AlertEventArgs alertArgs = new AlertEventArgs(e.Message);
                    alertArgs.Caption = "TurboTax";
                    alertArgs.Icon = System.Windows.Forms.MessageBoxIcon.Error;
                    alertArgs.Buttons = System.Windows.Forms.MessageBoxButtons.OK;
                    alertArgs.LegacyError = 10522;
                    IDialogPrompt alert = new WpfDialogPromptProxy(new AlertDialog(alertArgs));
                    UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.AlertPrompt", alert, alertArgs);
                }
            }

            return result;
        }


        /// <summary>
        /// Returns true ONLY once per return unless the user gets it via the mixed states infos.
        /// </summary>
        /// <returns></returns>
        public static string DisplayWarnStateReturn(string param1, string param2, string param3)
        {
            string result   = EasyStepReturnCode.kEPRC_Unknown;
            string namedVal = string.Empty;

            ITaxDataModelService taxDataModelService = Map.Factory.Ioc.TryResolve<ITaxDataModelService>();
            if (taxDataModelService != null)
            {
                // A null named value means the warning has never been shown for this return. The
                // value is then set to "X" on every call, so later calls return False. When a data
                // model service is available, the warning can therefore show only once.
                namedVal = taxDataModelService.NamedValue(FieldAddressType.User, "ShowSkippedStateReturnWarning");
            }

            if (namedVal == null)
            {
                // The warning is shown only when the return has no part-of-return states yet.
                List<IState> partOfReturnStates = TaxReturnStates.Instance.PartOfReturnStates;

                if (partOfReturnStates == null)
                {
                    result = EasyStepReturnCode.kEPRC_True;
                }
                else if (partOfReturnStates.Count <= 0)
                {
                    result = EasyStepReturnCode.kEPRC_True;
                }
                else
                {
                    result = EasyStepReturnCode.kEPRC_False;
                }
            }
            else
            {
                result = EasyStepReturnCode.kEPRC_False;
            }

            if (taxDataModelService != null)
            {
                taxDataModelService.SetNamedAttributeValue("ShowSkippedStateReturnWarning", "X", true);
            }

            return result;
        }

        /// <summary>
        /// Decide if we need to navigate the MAP to the user selected states to answer interior Map questions.
        /// Return group1 --> Interview Map 
        /// Return group2 --> State select Map, followed by the interview map for not supported states.
        /// Return group3 --> State recommended Map, followed by the interview map for not supported states.
        /// Return group4 --> State recommended Map, followed by the interview map for NoEFile states.
        /// Else Return group0 --> Interview map 
        /// </summary>
        /// <returns></returns>
        public static string DecideOnStateScreen(string param1, string param2, string param3)
        {
            var statesObj = Map.Factory.Ioc.Resolve<ITaxDataModelService>().States;
            if (statesObj == null)
            {
                return EasyStepReturnCode.kEPRC_Button1;
            }

            // Refresh runs before reading the collections, so the lists below reflect the current
            // return.
            statesObj.Refresh();

            List<IState> userSpecifiedStates = (from state in statesObj.AllStates
                                                where state.IsPartOfReturn || state.IsUserSpecified
                                                select state).ToList<IState>();

            List<IState> notSupportedStates = statesObj.NotSupportedStates.ToList<IState>();

            List<IState> noEFileRequiredStates = statesObj.NoEFilingRequiredStates.ToList<IState>();

            // Display recommendation page if user hasn't seen it before showing some unanswer questions or notSupported or NoEFile state map.
            if (userSpecifiedStates.Count == 0)
            {
                if (notSupportedStates.Count > 0 && noEFileRequiredStates.Count > 0)
                {
                    return EasyStepReturnCode.kEPRC_Button2;
                }
                if (notSupportedStates.Count > 0)
                {
                    return EasyStepReturnCode.kEPRC_Button3;
                }
                if (noEFileRequiredStates.Count > 0)
                {
                    return EasyStepReturnCode.kEPRC_Button4;
                }
            }

            List<IState> installedStatesReturn = (from state in statesObj.AllStates
                                                  where state.IsInstalled &&
                                                       !state.IsUserSpecified
                                                  select state).ToList<IState>();

            //Known bug! The code below is not right since only US states return are actually InstalledStates...
            if (userSpecifiedStates.Count == 0 && installedStatesReturn.Count > 0)
            {
                return EasyStepReturnCode.kEPRC_Button2;
            }

            //This is the right thing to do. If we were honest then state return would also be InstalledStates...
            if ((from state in statesObj.AllStates
                 where (state.IsPartOfReturn || state.IsUserSpecified) && state.IsInstalled
                 select state).ToList<IState>().Count > 0)
            {
                return EasyStepReturnCode.kEPRC_Button2;
            }

            return EasyStepReturnCode.kEPRC_Button1;
        }

        public static string RunInterviewOnRestartAfterDownload(string param1, string param2, string param3)
        {
            // This method returns the literal code names as strings, not the EasyStepReturnCode
            // constants used elsewhere.
            string result = "kEPRC_False";

            IEasyStepInterop easyStepInterop = Map.Factory.Ioc.TryResolve<IEasyStepInterop>();
            // Without an EasyStep interop, nothing runs and the answer is False.
            if (easyStepInterop != null)
            {
                try
                {
                    string stateFormset = "";

                    const string kon = "Intuit.Dalvevik.Wte.Service.EasyStep.States.StateInterviewToStartOnRestartAfterDownloadPreference";

                    var preferences = Map.ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                    stateFormset = ((IBaseImmutableConfiguration)preferences).GetString(kon, string.Empty);

                    // An empty preference means no state interview was set to run after the
                    // download restart.
                    if (string.IsNullOrEmpty(stateFormset))
                    {
                        return "kEPRC_False";
                    }

                    IStatesInterop statesInterop = null;
                    statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();

                    if (statesInterop == null)
                    {
                        return "kEPRC_False";
                    }

                    result = statesInterop.InstallStateFormSetContext(stateFormset) ? "kEPRC_True" : "kEPRC_False";


                    Map.Logger.Instance().Info(string.Format("RunInterviewOnRestartAfterDownload: Fromset={0}, InstallStateFormSetContext Retval={1}",
                        stateFormset, result));
                }
                catch (Exception)
                {
                    Map.Logger.Instance().Info("RunInterviewOnRestartAfterDownload: Exception raised.");
                    result = "kEPRC_False";
                }
            }

            return result;
        }

        private static List<string> GetStateListBasedOnResidency(StateResidency residentStatus)
        {
            List<string> stateList = new List<string>();

            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return stateList;
            }

            IElectronicFilingInterop electronicFilingInterop = Map.Factory.Ioc.TryResolve<IElectronicFilingInterop>();
            if (electronicFilingInterop == null)
            {
                return stateList;
            }

            List<StateInfo> allUserStates = statesInterop.UserSpecifiedStates;
            // Only installed states are listed. Each one is matched by MctCode to a state the user
            // chose, and the chosen state's residency decides whether it is included. The result
            // keeps the installed list's order.
            foreach (StateInfo state in electronicFilingInterop.InstalledStatesList)
            {
                try
                {
                    if (!string.IsNullOrEmpty(state.MctCode))
                    {
                        StateInfo thisState = allUserStates.Find(delegate(StateInfo item)
                        {
                            return item.MctCode == state.MctCode;
                        });
                        if (thisState != null)
                        {
                            if (thisState.ResidentStatus == residentStatus)
                            {
                                stateList.Add(GetFormsetAttributeValueFromMct(thisState.MctCode, "displayName"));
                            }
                        }
                    }
                }
                catch (ArgumentNullException ex)
                {
                    Map.Logger.Instance().Error("GetStateListBasedOnResidency(): Lookup into installed states list failure");
                    Map.Logger.Instance().Error(ex);
                }
            }
            return stateList;
        }

        private static List<StateInfo> GetStatesByStateTaxStatus(StateTaxStatus status)
        {
            List<StateInfo> dest = new List<StateInfo>();
            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return dest;
            }

            foreach (StateInfo state in statesInterop.UserSpecifiedStates)
            {
                // States with an empty MctCode are always left out, whatever the status.
                if (string.IsNullOrEmpty(state.MctCode))
                {
                    continue;
                }

                if (status == States.StateTaxStatus.Regardless)
                {
                    dest.Add(state);
                }
                else if (status == States.StateTaxStatus.RequireIncomeTax && IsIncomeTaxState(state.MctCode))
                {
                    dest.Add(state);
                }
                else if (status == States.StateTaxStatus.NotRequireIncomeTax && !IsIncomeTaxState(state.MctCode))
                {
                    dest.Add(state);
                }
            }

            return dest;
        }

        private static string BuildStatesForDisplay(StateTaxStatus status)
        {
            StringBuilder returnStates = new StringBuilder();
            returnStates.Append(string.Empty);
            var states = GetStatesByStateTaxStatus(status);

            int cnt = 1;

            foreach (StateInfo state in states)
            {
                if (string.IsNullOrEmpty(state.MctCode))
                {
                    continue;
                }
                returnStates.Append(GetFormsetAttributeValueFromMct(state.MctCode, "displayName"));
                // Puts " and " before the last name and ", " between the others. For three states
                // A, B, C, cnt runs 1..3: A gets ", " (1 < 3), B gets " and " (2 == 3 - 1), C gets
                // nothing, giving "A, B and C". For two states, cnt 1 equals Count - 1, giving "A
                // and B".
                if (cnt == states.Count - 1)
                {
                    returnStates.Append(" and ");
                }
                else if (cnt < states.Count)
                {
                    returnStates.Append(", ");
                }
                cnt++;
            }
            return returnStates.ToString();
        }

        private static bool StatesInstalledOrPredicted()
        {
            bool stateExists = false;

            IElectronicFilingInterop electronicFilingInterop = Map.Factory.Ioc.TryResolve<IElectronicFilingInterop>();
            if (electronicFilingInterop == null)
            {
                return stateExists;
            }

            List<StateInfo> alreadyInstalled = electronicFilingInterop.InstalledStatesList;

            IStatesInterop statesInterop = Map.Factory.Ioc.TryResolve<IStatesInterop>();
            if (statesInterop == null)
            {
                return stateExists;
            }
            List<StateInfo> predicted = FilterForIncomeTaxStates(statesInterop.UserSpecifiedStates);

            return alreadyInstalled.Count > 0 || predicted.Count > 0;
        }

        private static List<StateInfo> FilterForIncomeTaxStates(List<StateInfo> predictedStates)
        {
            List<StateInfo> incomeStates = new List<StateInfo>();
            foreach (StateInfo state in predictedStates)
            {
                if (state.MctCode.Length > 0 && IsIncomeTaxState(state.MctCode))
                {
                    incomeStates.Add(state);
                }
            }

            return incomeStates;
        }

        private static bool IsIncomeTaxState(string mct)
        {
            bool returnValue = true;                // We will treat true as the default

            try
            {
                ITaxDataModelService taxDataModelService = Map.Factory.Ioc.TryResolve<ITaxDataModelService>();
                if (taxDataModelService == null)
                {
                    return returnValue;
                }

                // Only an explicit "false" for showInMonitor marks a state as having no income
                // tax; any other value, including empty or missing, counts as income tax. On an
                // XmlException the default true is kept, so a bad mct code is treated as an income
                // tax state.
                returnValue = taxDataModelService.GetFormsetInfoMapValue("mct", mct, "showInMonitor") == States.kFalse ? false : true;
            }
            catch (System.Xml.XmlException e)
            {
                Map.Logger.Instance().Error(e); // Likely that something is wrong with the passed in mct code
            }
            return returnValue;
        }

        /// <summary>
        /// Returns empty strings if something happens.
        /// </summary>
        /// <param name="mct"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        private static string GetFormsetAttributeValueFromMct(string mct, string attributeName)
        {
            // Any XmlException, or a missing data model service, returns an empty string. Callers
            // treat an empty value as "no formset id".
            string returnValue = "";
            try
            {
                ITaxDataModelService taxDataModelService = Map.Factory.Ioc.TryResolve<ITaxDataModelService>();
                if (taxDataModelService == null)
                {
                    return returnValue;
                }

                returnValue = taxDataModelService.GetFormsetInfoMapValue("mct", mct, attributeName);
            }
            catch (System.Xml.XmlException e)
            {
                Map.Logger.Instance().Error(e); // Likely that something is wrong with the passed in mct code
            }
            return returnValue;
        }

        private static EntitlementPurchaseDetails EntitlementPriceState(string stateFormsetId)
        {
            // Two items go into the request, the requested state and a generic one with an empty
            // StateId, so a price can come back even if the specific state has none. GetStatePrice
            // passes an empty id, so both items are the same.
            StateItem item = new StateItem();
            item.StateId = stateFormsetId;

            // Use generic to get price
            StateItem itemGeneric = new StateItem();
            itemGeneric.StateId = string.Empty;

            IList<ICommerceItem> temp = new List<ICommerceItem>();
            temp.Add(item);
            temp.Add(itemGeneric);

            // Entitled starts false, so a null response reports not entitled.
            EntitlementPurchaseDetails result = new EntitlementPurchaseDetails();
            result.Entitled = false;
            // Resolve, not TryResolve, is used here, and the service and context are used with no
            // null checks.
            IEntitlementService service = Map.Factory.Ioc.Resolve<IEntitlementService>();
            CommerceContext context = service.GetGenericContextForCurrentTaxReturn();
            context.Items = temp;
            context.Request = TransactionType.PurchaseStatePrice;

            EntitlementResponse response = service.GetSpecificPrices(context);

            if (response != null)
            {
                result.Entitled = response.Entitled;
                // "-1" marks a response that came back with no matching state price. When the
                // response is null, Price is left unset.
                result.Price = "-1";
                if (response.ResponseItems != null && response.ResponseItems.Count > 0)
                {
                    // The price for the requested StateId wins; if it is absent, the entry with an
                    // empty StateId (the generic item) supplies the price. If neither matches,
                    // Price stays "-1".
                    EntitlementItem stateItem = response.ResponseItems.FirstOrDefault(o => o.State && o.StateId.Equals(item.StateId));
                    if (stateItem != null)
                    {
                        result.Price = stateItem.Price;
                    }
                    else
                    {
                        EntitlementItem stateItemGeneric = response.ResponseItems.FirstOrDefault(o => o.State && o.StateId.Equals(itemGeneric.StateId));
                        if (stateItemGeneric != null)
                        {
                            result.Price = stateItemGeneric.Price;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Null until EnterMap runs. A null value stops shouldShowProgressAnimation from adding
        /// entries.
        /// </summary>
        private static List<string> StatesInReturn { get; set; }
        # region Helper Class
        private enum StateTaxStatus
        {
            RequireIncomeTax,
            NotRequireIncomeTax,
            Regardless
        } 
        #endregion
        # endregion EasyStep Functions
    }
}
