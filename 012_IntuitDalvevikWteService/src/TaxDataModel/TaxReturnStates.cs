using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Delivery;
using Intuit.Dalvevik.Wte.Service.Interview;

using Intuit.Dalvevik.Wte.Kernel;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// This class exposes several various state lists for Add/Remove return interview and summary screens.
    /// This class acts as the interface between the UI and TaxDataModel.
    /// </summary>
    public class TaxReturnStates : ITaxReturnStates
    {
        #region Private Properties
        /// <summary>
        /// Singleton instance
        /// </summary>
        private static TaxReturnStates myInstance;
        /// <summary>
        /// Primary states collection
        /// </summary>
        private List<IState> myStates;
        /// <summary>
        /// Collection of states that don't support eFiling
        /// </summary>
        private List<IState> notSupportedStates;
        /// <summary>
        /// Collection of states that eFiling is not required
        /// </summary>
        private List<IState> noEFilingRequiredStates;

        #endregion

        #region Instance
        /// <summary>
        /// Static instance
        /// </summary>
        public static TaxReturnStates Instance
        {
            // Every read of Instance rebuilds all state lists through Refresh, so each access
            // re-queries the services; read it once and keep the reference when several lists are
            // needed together.
            get
            {
                if (myInstance == null)
                {
                    myInstance = new TaxReturnStates();
                }

                // Refresh runs on every access, not only when the instance is first created, so
                // the lists always reflect the return as it is now.
                myInstance.Refresh();
                return myInstance;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Create state filing item details from group templates.
        /// </summary>
        /// <param name="predictedStates"></param> predicted states.
        /// <param name="groupTemplates"></param> group templates.
        private void Refresh_NFR_NSS_RFF_States(List<StateInfo> predictedStates, IList<GroupTemplate> groupTemplates)
        {
            #region Add Predicted states to combine - NFR,NormalState & NotSupported States
            foreach (var state in predictedStates)
            {
                StateDetails details = StateDetails.CreateInstanceWithMctCode(state.MctCode);

                var agencyData = from gp in groupTemplates.Distinct()
                                 where (gp.AgencyScope == GroupTemplate.AgencyScopeType.StateIndividual ||
                                        gp.AgencyScope == GroupTemplate.AgencyScopeType.StateReturn)
                                       && gp.Id == details.FormsetId
                                 select gp;

                // These values must be set before UpdateStateFilingRequirement, which reads the
                // details it is given.
                details.Residency = state.ResidentStatus;
                details.IsUserSpecified = true;
                details.FileRequirement = state.FileReq;
                details.IsPartOfReturn = CopyExistsByMCTCode(state.MctCode);
                StateDetails.UpdateStateFilingRequirement(details);

                // A state counts as installed only when exactly one state-scoped template matches
                // its formset. Zero matches, or more than one, leaves it not installed.
                if (agencyData != null && agencyData.Count() == 1)
                {
                    details.TemplateTitle = agencyData.First().Title;
                    details.IsInstalled = true;
                }
                else
                {
                    details.IsInstalled = false;
                }

                // The file requirement decides which one list receives the state. A requirement
                // other than NFR, NSS or RFF drops the state from every list.
                switch (details.FileRequirement)
                {
                    case StateFileRequirement.NFR:
                        noEFilingRequiredStates.Add(details);
                        break;
                    case StateFileRequirement.NSS:
                        notSupportedStates.Add(details);
                        break;
                    case StateFileRequirement.RFF:
                        myStates.Add(details);
                        break;
                    default:
                        break;
                }
            }
            #endregion
        }

        /// <summary>
        /// Method to refresh list of package available and unpackaged states which are not part of return.
        /// </summary>
        /// <param name="groupTemplates"></param>
        private void RefreshInstalledStatesNotPartOfReturn(IList<GroupTemplate> groupTemplates)
        {
            //  Add all other states which are installed, MCT not part of return
            var otherInstalledStatesByFormsetID = from gt in groupTemplates
                                                  where gt.AgencyScope == GroupTemplate.AgencyScopeType.StateIndividual ||
                                                  gt.AgencyScope == GroupTemplate.AgencyScopeType.StateReturn
                                                  select gt.Id;

            // Only myStates is used here, so installed formsets of NFR or NSS states are not
            // excluded and can also appear in myStates as non-user-specified entries.
            otherInstalledStatesByFormsetID = otherInstalledStatesByFormsetID.Except(myStates.Select(m => m.FormsetId));

            // The query is deferred, so each Contains call sees the current myStates. A template
            // id repeated in groupTemplates is therefore added only once, because its first copy
            // is already in myStates by the second check.
            var otherInstalledStatesByFormsetIDData = from gt in groupTemplates
                                                      where otherInstalledStatesByFormsetID.Contains(gt.Id)
                                                      select gt;

            if (otherInstalledStatesByFormsetIDData != null && otherInstalledStatesByFormsetIDData.Count() > 0)
            {

                foreach (var gt in otherInstalledStatesByFormsetIDData)
                {
                    // States found here are installed but not predicted, so IsUserSpecified and
                    // Residency keep their defaults.
                    StateDetails details = StateDetails.CreateInstanceWithFormsetId(gt.Id);
                    details.IsInstalled = true;
                    details.TemplateTitle = gt.Title;
                    details.IsPartOfReturn = CopyExistsByFormsetId(gt.Id);
                    StateDetails.UpdateStateFilingRequirement(details);

                    myStates.Add(details);
                }
            }
        }
        
        /// <summary>
        /// Refresh states lists
        /// </summary>
        public void Refresh()
        {
            //  Clear lists to prevent duplicate states.
            if (myStates != null && myStates.Count() > 0)
            {
                // Clearing before dropping the reference also empties any list a caller got
                // earlier from AllStates, so old references do not keep stale states.
                myStates.Clear();
                myStates = null;
            }
            if (notSupportedStates != null && notSupportedStates.Count() > 0)
            {
                notSupportedStates.Clear();
                notSupportedStates = null;
            }

            if (noEFilingRequiredStates != null && noEFilingRequiredStates.Count() > 0)
            {
                noEFilingRequiredStates.Clear();
                noEFilingRequiredStates = null;
            }

            // Fresh lists are always created, even when no templates are found, so the list
            // properties return empty lists rather than null after a refresh.
            myStates = new List<IState>();
            notSupportedStates = new List<IState>();
            noEFilingRequiredStates = new List<IState>();

            //  Get predicted states based on user info
            List<StateInfo> predictedStates = Factory.Ioc.TryResolve<IStatesInterop>().UserSpecifiedStates;

            //  Get the list of FormsetID's for all available states (i.e.: Contains StateIndividual or StateReturn)
            ITaxDataModelService tdmService = Factory.Ioc.Resolve<ITaxDataModelService>();
            IList<GroupTemplate> groupTemplates = null;

            // Without an active runtime and return project, groupTemplates stays null and both
            // list builders are skipped, leaving all three lists empty.
            if (tdmService != null && tdmService.ActiveRuntime != null && tdmService.ActiveTaxReturnProject != null)
            {
                EnumerateGroupTemplatesContext groupTemplateContext = new EnumerateGroupTemplatesContext(tdmService.ActiveRuntime.Id);
                groupTemplateContext.TaxReturnProjectId = tdmService.ActiveTaxReturnProject.Id;
                groupTemplates = tdmService.EnumerateGroupTemplates(groupTemplateContext);
            }

            // The predicted states are added first so that RefreshInstalledStatesNotPartOfReturn
            // can leave out formsets already held in myStates.
            if (groupTemplates != null)
            {
                //  Create state list from group templates data - NFR, NSS, RFF 
                Refresh_NFR_NSS_RFF_States(predictedStates, groupTemplates);

                //  Get other installed states which are not part of return.
                RefreshInstalledStatesNotPartOfReturn(groupTemplates);
            }
        }

        /// <summary>
        /// Checks whether a group copy exists on the return for the given MCT code
        /// </summary>
        /// <param name="mctCode"></param>
        /// <returns></returns>
        internal bool CopyExistsByMCTCode(string mctCode)
        {
            ITaxDataModelService service = Factory.Ioc.TryResolve<ITaxDataModelService>();
            if (service != null)
            {
                // The MCT code is mapped to a formset id through the formset info map, and the
                // check is then done by formset id.
                string formsetId = service.GetFormsetInfoMapValue("mct", mctCode, "tpsFormsetId");
                return CopyExistsByFormsetId(formsetId);
            }
            return false;
        }

        /// <summary>
        /// Checks whether a group copy exists on the return for the given formset ID
        /// </summary>
        /// <param name="formsetId"></param>
        /// <returns></returns>
        internal bool CopyExistsByFormsetId(string formsetId)
        {
            bool copyExists = false;
            ITaxDataModelService tdmService = Factory.Ioc.TryResolve<ITaxDataModelService>();
            if (tdmService != null)
            {
                EnumerateGroupCopiesContext copyContext = new EnumerateGroupCopiesContext(tdmService.ActiveTaxReturnProject);
                IList<GroupCopy> groupCopies = tdmService.EnumerateGroupCopies(copyContext);
                if (groupCopies != null)
                {
                    // A copy exists when any group copy on the active return uses this formset as
                    // its template. If the service returns no copies, the result is false.
                    copyExists = groupCopies.Any(o => o.Template.Id.Equals(formsetId));
                }
                return copyExists;
            }
            return false;
        }

        #endregion

        #region Fields

        public List<IState> AllStates
        {
            get { return myStates; }
        }

        public List<IState> NotSupportedStates
        {
            get { return notSupportedStates; }
        }

        public IList<IState> NoEFilingRequiredStates
        {
            get { return noEFilingRequiredStates; }
        }

        /// <summary>
        /// Contains installed states.
        /// </summary>
        public List<IState> InstalledStates
        {
            get
            {
                List<IState> states = null;
                // This getter and the three after it return null, not an empty list, when myStates
                // is empty or nothing matches, so callers must check for null.
                if (myStates != null && myStates.Count() > 0)
                {
                    var installedstates = from state in myStates
                                          where state.IsInstalled == true
                                          select state;

                    if (installedstates != null && installedstates.Count() > 0)
                    {
                        states = new List<IState>(installedstates);
                    }
                }
                return states;
            }
        }

        /// <summary>
        /// Contains states that are currently part of the return
        /// </summary>
        public List<IState> PartOfReturnStates
        {
            get
            {
                #region Part of Return

                List<IState> states = null;
                if (myStates != null && myStates.Count() > 0)
                {
                    var copyState = from state in myStates
                                          where state.IsPartOfReturn == true
                                          select state;

                    if (copyState != null && copyState.Count() > 0)
                    {
                        states = new List<IState>(copyState);
                    }
                }
                return states;

                #endregion
            }
        }

        /// <summary>
        /// Contains states with income tax
        /// </summary>
        public List<IState> IncomeTaxStates
        {
            get
            {
                List<IState> states = null;
                if (myStates != null && myStates.Count() > 0)
                {
                    var incomeTaxStates = from state in myStates
                                          where state.HasIncomeTax == true
                                          select state;

                    if (incomeTaxStates != null && incomeTaxStates.Count() > 0)
                    {
                        states = new List<IState>(incomeTaxStates);
                    }
                }
                return states;
            }
        }

        /// <summary>
        /// Returns set of user specified states
        /// Assimilated from the predictive engine
        /// </summary>
        public List<IState> UserSpecifiedStates
        {
            get
            {
                List<IState> states = null;
                if (myStates != null && myStates.Count() > 0)
                {
                    var cStates = from state in myStates
                                  where state.IsUserSpecified == true
                                  select state;

                    if (cStates != null && cStates.Count() > 0)
                    {
                        states = new List<IState>(cStates);
                    }
                }
                return states;
            }
        }

        #endregion

        #region Public Methods Add/Edit State
        /// <summary>
        /// Method to show purchase dialog
        /// </summary>
        /// <param name="formsetId"></param>
        /// <returns></returns>
        public bool ShowPurchaseWindowByFormsetId(string formsetId)
        {
            IDeliveryService deliveryService = Factory.Ioc.Resolve<IDeliveryService>();
            IEntitlementService entitlementService = Factory.Ioc.Resolve<IEntitlementService>();

            ITaxDataModelService service = Factory.Ioc.TryResolve<ITaxDataModelService>();

            List<ICommerceItem> commerceItems = new List<ICommerceItem>();

            // Adding/Editing state checks resident states and states already part of the return
            var residentOrReturnStates = from state in myStates
                          where state.Residency == StateResidency.FullTime ||
                          state.Residency == StateResidency.PartTime ||
                          state.IsPartOfReturn == true
                          select state;

            foreach (IState state in residentOrReturnStates)
            {
                StateItem si = new StateItem();
                si.StateId = state.MctCode;

                bool isEntitled = entitlementService.IsStateEntitled(state.FormsetId);
                // Check if this state is enabled
                bool stateEnabled = false;
                // When no delivery service resolves, stateEnabled stays false, so every candidate
                // state is offered for purchase.
                if (deliveryService != null)
                {
                    stateEnabled = deliveryService.IsStateAvailable(state.FormsetId);
                }

                // A state goes to the dialog when it is not entitled or when its package is not
                // available, even if it is already paid for.
                if (!isEntitled || !stateEnabled)
                {
                    commerceItems.Add(si);
                }
            }

            // Editing state: add the requested state when it is not in the list above.
            if (!string.IsNullOrEmpty(formsetId) && !residentOrReturnStates.Any(item=> item.FormsetId.Equals(formsetId)))
            {
                StateItem si = new StateItem();
                string mctCode = null;

                //It is not part of returns states, List(myStates) will not have this state instance.
                IState state = myStates.Find(o=>o.FormsetId.Equals(formsetId));
                if (state != null)
                {
                    mctCode = state.MctCode;
                }
                else
                {  // When MCT is not part of the return locate the state in formsetinfomap.xml
                    // A formset that is not in myStates has no MCT code on hand, so the code comes
                    // from the formset info map. If no code is found, the state is left out of the
                    // dialog.
                    mctCode = service.GetFormsetInfoMapValue("tpsFormsetId", formsetId, "mct");
                }

                if (!string.IsNullOrEmpty(mctCode))
                {
                    si.StateId = mctCode;
                    commerceItems.Add(si);
                }
            }

            IEntitlementPurchase purchase = Factory.Ioc.Resolve<IEntitlementPurchase>();
            // The return value is the Entitled flag from the dialog result, not a check of any
            // particular state.
            return purchase.InvokePurchaseDialog(commerceItems).Entitled;
        }

        /// <summary>
        /// Method to add another state of residence to the return
        /// </summary>
        /// <param name="postalCode"></param>
        /// <returns></returns>
        public virtual bool AddStateToReturnByPostalCode(string postalCode)
        {
            ITaxDataModelService service = Factory.Ioc.TryResolve<ITaxDataModelService>();
            // If the service is missing, the empty formset id is still passed on. It will not
            // match any state and will fail the entitlement checks.
            string formsetId = "";
            if (service != null)
            {
                formsetId = service.GetFormsetInfoMapValue("abbreviation", postalCode, "tpsFormsetId");
            }
            return AddStateToReturnByFormsetId(formsetId);
        }

        /// <summary>
        /// Method to add a state to the return using MCT code
        /// </summary>
        /// <param name="mctCode"></param>
        /// <returns></returns>
        public virtual bool AddStateToReturnByMCTCode(string mctCode)
        {
            ITaxDataModelService service = Factory.Ioc.TryResolve<ITaxDataModelService>();
            string formsetId = "";
            if (service != null)
            {
                formsetId = service.GetFormsetInfoMapValue("mct", mctCode, "tpsFormsetId");
            }
            return AddStateToReturnByFormsetId(formsetId);
        }

        /// <summary>
        /// Method to add a state to the return using formset ID
        /// </summary>
        /// <param name="formsetId"></param>
        /// <returns></returns>
        public virtual bool AddStateToReturnByFormsetId(string formsetId)
        {
            bool bResult = false;
            try
            {
                IEntitlementService entitlementService = Factory.Ioc.Resolve<IEntitlementService>();
                // This is read once, before any dialog, so a free state used later in this call is
                // not reflected here.
                bool isFree = entitlementService.GetAvailableFreeStates() > 0;
                bool isEntitled = entitlementService.IsStateEntitled(formsetId);
                IState sd = myStates.Find(state => state.FormsetId.Equals(formsetId));

                //Agency installs are no longer added to <StateList>
                //Here we will confirm the state is installed but not part of the return, and add it to the return
                bool isInstalled = false;
                bool isPartOfReturn = false;
                if (sd != null)
                {
                    isInstalled = sd.IsInstalled;
                    isPartOfReturn = sd.IsPartOfReturn;
                }

                // The log records the four flags that choose the path below.
                Logger.Instance().Info("TaxReturnStates::AddStateToReturnByFormsetId- Start/Edit formset " + formsetId + ": PartOfReturn=" + isPartOfReturn + " InstalledStatesList=" + isInstalled + " FreeState=" + isFree + " Entitled=" + isEntitled);

                //If were editing an existing state, we know the user was already entitled to that state, so simply return true.
                if (isInstalled && isEntitled && isPartOfReturn)
                {
                    // Editing a state already installed, entitled and on the return needs no
                    // purchase or copy step. Returning here also skips the StateAddedToReturn
                    // event.
                    return true;
                }

                // Need to install the state?
                if (!isInstalled)
                {
                    //for Self Run users State fulfill is needed to enable state in case if the user was not licesned for the state.
                    if (isEntitled)
                    {
                        // Get our Delivery service
                        IDeliveryService deliveryService = Factory.Ioc.Resolve<IDeliveryService>();

                        // Check if this state is enabled
                        bool stateEnabled = deliveryService.IsStateAvailable(formsetId);

                        if (!stateEnabled)
                        {
                            Logger.Instance().Debug("TaxReturnStates.AddStateToReturn: Could not download formset " + formsetId + ", because it is not available. Sending user to e-store for availability messaging and offer for e-mail notification");

                            // The purchase window is opened even though the user is entitled,
                            // because it also handles the unavailable-package messaging.
                            // Entitlement is then checked again, since the dialog can grant the
                            // state.
                            ShowPurchaseWindowByFormsetId(formsetId);

                            // We might have canceled, but we could still have just acquired this state for free since it's the first time or year. Let's see 
                            if (entitlementService.IsStateEntitled(formsetId))
                            {
                                if (FindOrCreateGroupCopy(formsetId) != null)
                                {
                                    bResult = true;
                                    // Flag this as a new state being added
                                    ServiceMediator.EventMediator.Publish(TaxReturnStatesConsts.StateAddedToReturn, this, new EventArgs());
                                }
                            }
                            // This path returns here and publishes the event only when a copy was
                            // found or created. The shared ending below is not reached.
                            return bResult;
                        }
                        else // Ok.  Let's install this state so we can use it for the return
                        {
                            StateFulfillEventArgs stateFulfillEventArgs = new StateFulfillEventArgs();
                            stateFulfillEventArgs.StateList.Add(formsetId);
                            // Passing true tells StateFulfill that the user already owns the
                            // state, so no purchase window opens during the download.
                            bool bIsStateAlreadyEntitled = true;  // Do NOT present purchase window, the user is already entitled
                            if (deliveryService.StateFulfill(stateFulfillEventArgs, bIsStateAlreadyEntitled, false))
                            {
                                // The cached entry is marked installed only when the download
                                // succeeds. A state not in myStates has no entry to update.
                                if (sd != null)
                                {
                                    ((StateDetails)sd).IsInstalled = true;
                                }
                            }
                        }
                    }
                    else //Need to purchase state
                    {
                        // After the purchase window, the method falls through to the shared
                        // entitlement check, so a completed purchase still adds the state.
                        ShowPurchaseWindowByFormsetId(formsetId);
                    }
                } // Check if FREE state
                else if (!isEntitled)
                {
                    if (isFree)
                    {
                        //If we are FREE and this state doesn't have a formset yet, ask to use our free state
                        //  If they don't use their Free state, they can manually purchase it using the drop down
                        if (!UseFreeState(formsetId))
                        {
                            return bResult;
                        }
                    }
                    else
                    {
                        ShowPurchaseWindowByFormsetId(formsetId);
                    }
                }

                //All checks have passed; ok to create the group copy on the return.
                if (entitlementService.IsStateEntitled(formsetId))
                {
                    if (FindOrCreateGroupCopy(formsetId) != null)
                    {
                        bResult = true;
                    }
                }

                // StateAddedToReturn is published on every path that reaches here, even when no
                // group copy was created.
                ServiceMediator.EventMediator.Publish(TaxReturnStatesConsts.StateAddedToReturn, this, new EventArgs());
            }
            catch (CalcShutdownException cse)
            {
                CalcShutdownEventArgs calcShutdownArgs = new CalcShutdownEventArgs();
                calcShutdownArgs.Exception = cse;

                // A calc shutdown is passed on as an event instead of being logged. The method
                // then returns false.
                ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Service.TaxDataModelEvents.CalcShutdownException", this, calcShutdownArgs);
            }
            catch (Exception caughtException)
            {
                // Other exceptions are logged and swallowed, so callers only see a false result.
                Logger.Instance().Error("TaxReturnStates::AddStateToReturn threw exception starting/editing " + formsetId);
                Logger.Instance().Error(caughtException.Message);
                Logger.Instance().Error(caughtException);
            }

            return bResult;
        }

        /// <summary>
        /// Internal method to display UseFreeState alert prompt
        /// </summary>
        /// <param name="formsetId"></param>
        /// <returns></returns>
        internal bool UseFreeState(string formsetId)
        {
            bool useFreeState = false;
            IEntitlementService entitlementService = Factory.Ioc.Resolve<IEntitlementService>();
            // The prompt goes through the command mediator. A null or non-alert result is treated
            // the same as No.
            AlertEventArgs alertArgs = ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", this, new AlertEventArgs(EntitlementPrompts.ActivateState, MessageBoxButtons.YesNo, MessageBoxIcon.Question)) as AlertEventArgs;
            if (alertArgs != null)
            {
                if (alertArgs.Result == System.Windows.Forms.DialogResult.Yes)
                {
                    // The free entitlement is granted only on an explicit Yes.
                    entitlementService.GrantFreeStateEntitlement(formsetId);
                    useFreeState = true;
                }
            }

            return useFreeState;
        }

        /// <summary>
        /// Internal method to find or create group copy
        /// </summary>
        /// <param name="formsetId"></param>
        /// <returns></returns>
        internal GroupCopy FindOrCreateGroupCopy(string formsetId)
        {
            GroupCopy activeGroupCopy = null;
            ITaxDataModelService tdmService = Factory.Ioc.Resolve<ITaxDataModelService>();
            EnumerateGroupCopiesContext copyContext = new EnumerateGroupCopiesContext(tdmService.ActiveTaxReturnProject);
            IList<GroupCopy> groupCopies = tdmService.EnumerateGroupCopies(copyContext);
            if (groupCopies != null)
            {
                // First check if this group copy already exists
                activeGroupCopy = groupCopies.DefaultIfEmpty(null).FirstOrDefault(o => o != null && o.Address.Equals(formsetId));
                // If the group copy does already exist, we don't need to do anything more.
                if (activeGroupCopy != null)
                {
                    return activeGroupCopy;
                }
            }

            // Create a new copy object
            CreateGroupCopyContext context = new CreateGroupCopyContext(tdmService.ActiveTaxReturnProject);
            context.TemplateId = formsetId;
            // If creation returns null, the method returns null, and the callers treat this as a
            // failed add.
            GroupCopy groupCopy = tdmService.CreateGroupCopy(context);
            if (groupCopy != null)
            {
                activeGroupCopy = groupCopy;
            }

            return activeGroupCopy;
        }

        #endregion
    }
}
