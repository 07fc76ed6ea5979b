/*
 * Builds the state lists for a WPF state-picking step and carries a chosen state into the return.
 * Every lookup goes through ServiceMediator.CommandMediator.Publish: entitlement map queries
 * translate between postal codes, formset ids, mct codes, display names and topic names, and the
 * tax data model service lists installed group templates and the group copies in the active
 * return. PredictedStates merges the states the user named in the interview with the states
 * already in the return, and the two list properties turn formset ids into StateItem rows through
 * NewStateItems. InvokeStateAction runs EntitleAndAddStateToReturn first and activates the state's
 * topic only when that returns true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Delivery;
using Intuit.Dalvevik.Wte.Service.Outline;


namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.States
{
    /// <summary>
    /// The class keeps no instance fields, so every property is rebuilt on each read by querying
    /// services again. A binding that reads a list property therefore triggers a fresh round of
    /// mediator calls each time.
    /// </summary>
    public class PickStateViewModel : CommandViewModelBase
    {

        /// <summary>
        /// The first four keys are passed to GetEasyStepValue to read interview values. The
        /// user-specified value is split on commas, and the three residency values are split on
        /// spaces.
        /// </summary>
        internal const string kGetUserSpecifiedStates = "States.GetUserSpecifiedStates";
        internal const string kGetNonResidentStates = "States.GetNonResidentStates";
        internal const string kGetResidentStates = "States.GetResidentStates";
        internal const string kGetPartYearResidentStates = "States.GetPartYearResidentStates";
        /// <summary>
        /// These are the labels written to StateItem.Residency. The empty label is used both for a
        /// lone state and for a state that appears in none of the residency lists.
        /// </summary>
        internal const string kResidentStatusNonresident = "Nonresident";
        internal const string kResidentStatusResident = "Resident";
        internal const string kResidentStatusPartYear = "Part-Year Resident";
        internal const string kResidentStatusUnspecified = "";

        #region Public methods

        /// <summary>
        /// A null or empty id does nothing. The interview starts only when
        /// EntitleAndAddStateToReturn reports true, and that includes the case where the state is
        /// already part of the return.
        /// </summary>
        public virtual void InvokeStateAction(string formsetId)
        {
            if (string.IsNullOrEmpty(formsetId)) { return; }
            bool fulfilled = EntitleAndAddStateToReturn(formsetId);
            if (fulfilled)
            {
                StartStateInterview(formsetId); 
            }
        }

        // Looks up the formset id for the postal code and calls
        // EntitleAndAddStateToReturn with it.
        // @param postalCode the postal code for the State.
        public virtual bool EntitleAndAddStateToReturnByPostalCode(string postalCode)
        {
            string formsetId = "";
            EntitlementEventArgs eventArgs = new EntitlementEventArgs();
            // Each map lookup in this class adds a single KeyValueMap holding a source key, a
            // value and the wanted key. The answer is then read from TargetKeyValue of entry 0 of
            // the args that Publish returns.
            eventArgs.StateMapList.Add(new KeyValueMap("abbreviation", postalCode, "tpsFormsetId"));

            eventArgs = ServiceMediator.CommandMediator.Publish
                (
                "Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementServiceGetMapValue",
                this,
                eventArgs) as EntitlementEventArgs;

            // The result comes from the returned args, not from the instance built above. Whatever
            // string the lookup yields is passed on unchanged as the formset id.
            formsetId = eventArgs.StateMapList[0].TargetKeyValue;
            return EntitleAndAddStateToReturn(formsetId);
        }

        // @param formsetId a String associated with a ST.
        // @return boolean indicating whether or not the specified ST was added.
        public virtual bool EntitleAndAddStateToReturn(string formsetId)
        {
            // This flag stays false unless a group copy is found or created. The early returns and
            // the catch return it as it stands at that point.
            bool entitledAndAdded = false; 
            try
            {
                // A state that already has a copy in the return yields true with no entitlement
                // check or prompt, so editing an existing state never reaches the purchase or
                // activation paths.
                bool exists = StatePartOfReturn(formsetId);
                if (exists)
                {
                    return true; // Return true in this case so that the state interview continues.
                }

                // All three checks are evaluated before branching so the debug line can record
                // them. Note that entitled reflects the state before any grant or purchase made
                // below.
                bool groupTemplateExists = StateGroupTemplateExists(formsetId);
                bool freeStateAvailable = FreeStateAvailable;
                bool entitled = StateEntitled(formsetId);
                Logger.Instance().Debug("PickStateViewModel- Start/Edit formset " + formsetId + ": PartOfReturn=" + exists.ToString() + " InstalledStatesList=" + groupTemplateExists.ToString() + " FreeState=" + freeStateAvailable.ToString() + " Entitled=" + entitled.ToString());
                // There are three paths: the state's template is installed, it is not installed
                // but free or entitled, or it is neither.
                if (groupTemplateExists)
                {
                    if (entitled)
                    {
                        // An installed and entitled state is added at once by finding or creating
                        // its group copy.
                        FindOrCreateGroupCopy(formsetId);
                        entitledAndAdded = true;
                    }
                    else if (freeStateAvailable)
                    {
                        // Prompt the user to activate the free state;
                        // If the user says Yes, then activate it and add the state to the return.
                        AlertEventArgs activateStateResponse = ServiceMediator.CommandMediator.Publish(
                            "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt",
                            this,
                            new AlertEventArgs(EntitlementPrompts.ActivateState, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question)) as AlertEventArgs;
                        // A null response, for example when nothing handles the prompt, is treated
                        // the same as No, so the state is not added.
                        if (activateStateResponse != null && activateStateResponse.Result == System.Windows.Forms.DialogResult.Yes)
                        {
                            // The free entitlement is granted before the copy is created, so the
                            // copy is added only after the user agreed.
                            GrantFreeStateEntitlement(formsetId);
                            FindOrCreateGroupCopy(formsetId);
                            entitledAndAdded = true;
                        }
                    }
                    else
                    {
                        // After the purchase dialog, entitlement is queried again because the
                        // earlier entitled value was read before the dialog and may be stale.
                        InvokePurchaseDialog(formsetId);
                        if (StateEntitled(formsetId))
                        {
                            FindOrCreateGroupCopy(formsetId);
                            entitledAndAdded = true;
                        }
                    }
                }
                else if (freeStateAvailable || entitled)
                {
                    // When a free state is available, the user is prompted even if the state is
                    // already entitled. Declining returns false before any delivery is attempted.
                    if (freeStateAvailable)
                    {
                        // Prompt the user to activate the free state;
                        // If the user says Yes, then activate it.
                        AlertEventArgs activateStateResponse = ServiceMediator.CommandMediator.Publish(
                            "Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt",
                            this,
                            new AlertEventArgs(EntitlementPrompts.ActivateState, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question)) as AlertEventArgs;
                        if (activateStateResponse != null && activateStateResponse.Result == System.Windows.Forms.DialogResult.Yes)
                        {
                            GrantFreeStateEntitlement(formsetId);
                        }
                        else
                        {
                            return entitledAndAdded;
                        }
                    }
                    // Now we have a state that the user is entitled to that is not yet downloaded.
                    IDeliveryService iDeliveryService = ServiceMediator.CommandMediator.Publish(
                        "Intuit.Dalvevik.Wte.Service.Delivery.IDeliveryServiceInstance",
                        this, new System.EventArgs()) as IDeliveryService;
                    // With no delivery service, nothing is fulfilled and the method falls through
                    // to return false.
                    if (iDeliveryService != null)
                    {
                        bool stateIsAvailable = iDeliveryService.IsStateAvailable(formsetId);
                        if (stateIsAvailable)
                        {
                            StateFulfillEventArgs statePackage = new StateFulfillEventArgs();
                            statePackage.StateList.Add(formsetId);
                            // A one-element package asks the delivery service to fulfill just this
                            // formset from the local repository.
                            iDeliveryService.StateFulfill(statePackage, true);
                        }
                        else
                        {
                            // State is not in the local repository, try online download
                            InvokePurchaseDialog(formsetId);
                        }
                    }
                }
                else
                {
                    // When the state is neither free nor entitled, the purchase dialog is shown
                    // and false is returned without checking entitlement again, unlike the
                    // installed-template path.
                    InvokePurchaseDialog(formsetId);
                    return entitledAndAdded;
                }
            }
            catch (Exception e)
            {
                // Any exception is logged three ways and the current flag is returned. For
                // example, if FindOrCreateGroupCopy throws, the flag is still false because it is
                // only set after that call.
                Logger.Instance().Error("PickStateViewModel threw exception starting/editing " + formsetId);
                Logger.Instance().Error(e.Message);
                Logger.Instance().Error(e);
                return entitledAndAdded;
            }

            return entitledAndAdded;
        }

        public virtual Visibility PredictedStatesListVisibility
        {
            get
            {
                // Count() builds the whole list, with all its mediator lookups, just to decide
                // visibility. An empty list collapses the section.
                if (PredictedStatesList.Count() <= 0)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public virtual Visibility InstalledStatesListVisibility
        {
            get
            {
                // Follows the same rule as the predicted list: no installed extra states means the
                // section is collapsed.
                if (InstalledStatesList.Count() <= 0)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public virtual ObservableCollection<StateItem> PredictedStatesList
        {
            get
            {
                // A new collection is returned on each read, so a bound view gets a new instance
                // rather than change notifications on an existing one.
                ObservableCollection<StateItem> list = new ObservableCollection<StateItem>();
                IList<string> predictedStates = PredictedStates;
                IList<StateItem> newStateItems = NewStateItems(predictedStates);
                foreach (StateItem item in newStateItems)
                {
                    list.Add(item);
                }
                return list;
            }
        }

        public virtual ObservableCollection<StateItem> InstalledStatesList
        {
            get
            {
                ObservableCollection<StateItem> list = new ObservableCollection<StateItem>();
                // PredictedStates is read once here and used to exclude states, so a state appears
                // in at most one of the two lists.
                IList<string> predictedStates = PredictedStates;
                ITaxDataModelService tdms = ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", this, new System.EventArgs()) as ITaxDataModelService;
                if (tdms != null)
                {
                    List<string> installedStatesList = new List<string>();
                    EnumerateGroupTemplatesContext etc = new EnumerateGroupTemplatesContext(tdms.ActiveRuntime);
                    IList<GroupTemplate> collection = tdms.EnumerateGroupTemplates(etc);
                    foreach (GroupTemplate group in collection)
                    {
                        // Only state-scope templates with a non-blank trimmed Id that is not
                        // predicted are kept. For example, predicted {A, B} and state templates
                        // {A, C} give the installed list {C}.
                        if (group.AgencyScope == GroupTemplate.AgencyScopeType.State
                            && !string.IsNullOrEmpty(group.Id.Trim())
                            && !predictedStates.Contains(group.Id.Trim()))
                        {
                            installedStatesList.Add(group.Id.Trim());
                        }
                    }

                    IList<StateItem> newStateItems = NewStateItems(installedStatesList);
                    foreach (StateItem item in newStateItems)
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
        }
        #endregion

        #region Working methods
        #region InvokePurchaseDialog

        internal void InvokePurchaseDialog()  
        {
            // Passing null lists only the predicted states in the purchase dialog.
            InvokePurchaseDialog(null);
        }

        internal void InvokePurchaseDialog(string formsetId)
        {
            // The entitlement service is only checked for presence here. The dialog itself is
            // opened through EntitlementPresenter with the list built below.
            IEntitlementService iEntitlementService = ServiceMediator.CommandMediator.Publish(
                "Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementService", this, new System.EventArgs()) as IEntitlementService;
            if (iEntitlementService != null)
            {
                List<ICommerceItem> ciList = new List<ICommerceItem>();
                // Each predicted formset becomes a commerce item keyed by its postal code.
                // Formsets whose abbreviation lookup comes back empty are skipped.
                foreach (string formset in PredictedStates)
                {
                    Intuit.Dalvevik.Wte.Service.Entitlement.StateItem state = new Intuit.Dalvevik.Wte.Service.Entitlement.StateItem();
                    string pc = StatePostalCode(formset);
                    if (!string.IsNullOrEmpty(pc))
                    {
                        state.StateId = pc;
                        ciList.Add(state);
                    }
                }

                // The requested formset is added only if it is not already among the predicted
                // states, which keeps it from being listed twice. For example, with predicted {A}
                // and formsetId B, the list holds A's code and then B's code.
                if (formsetId != null && !PredictedStates.Contains(formsetId))
                {
                    Intuit.Dalvevik.Wte.Service.Entitlement.StateItem state = new Intuit.Dalvevik.Wte.Service.Entitlement.StateItem();
                    string pc = StatePostalCode(formsetId);
                    if (!string.IsNullOrEmpty(pc))
                    {
                        state.StateId = pc;
                        ciList.Add(state);
                    }
                }

                EntitlementPresenter.InvokePurchaseDialog(ciList);
            }
        }
        #endregion

        #region GrantFreeStateEntitlement
        internal bool GrantFreeStateEntitlement(string formsetId)
        {
            bool success = false;
            // The grant is attempted only while a free state remains. True means the grant call
            // was made, not that its outcome was checked.
            if (FreeStateAvailable)
            {
                IEntitlementService iEntitlementService = ServiceMediator.CommandMediator.Publish(
                    "Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementService", this, new System.EventArgs()) as IEntitlementService;
                if (iEntitlementService != null && !string.IsNullOrEmpty(formsetId))
                {
                    iEntitlementService.GrantFreeStateEntitlement(formsetId);
                    success = true;
                }
            }

            return success;
        }
        #endregion

        #region StartStateInterview
        internal void StartStateInterview(string formsetId)
        {
            // An empty id passes this check and simply goes on to the topic lookup.
            if (formsetId == null)
            {
                throw new ArgumentNullException("formsetId");
            }
            string topicName = "";
            EntitlementEventArgs eventArgs = new EntitlementEventArgs();
            eventArgs.StateMapList.Add(new KeyValueMap("tpsFormsetId", formsetId, "topicName"));

            eventArgs = ServiceMediator.CommandMediator.Publish
                (
                "Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementServiceGetMapValue",
                this,
                eventArgs) as EntitlementEventArgs;

            // The formset id is mapped to a topic name, and that topic is activated in the current
            // outline.
            topicName = eventArgs.StateMapList[0].TargetKeyValue;
            IOutline outline = NavigationMaster.Instance.CurrentOutline;
            outline.ActivateTopic(topicName, false);
        }
        #endregion
        #region PredictedStates
        internal IList<string> PredictedStates
        {
            get
            {
                List<string> states = new List<string>();
                // This reads the comma-separated mct codes the user specified. Each trimmed code
                // is mapped to a formset id, and codes with no mapping are dropped.
                string predictedStatesValue = NavigationMaster.Instance.CurrentInterview.GetEasyStepValue(kGetUserSpecifiedStates);
                string[] mctStates = predictedStatesValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string mct in mctStates)
                {
                    EntitlementEventArgs eventArgs = new EntitlementEventArgs();
                    eventArgs.StateMapList.Add(new KeyValueMap("mct", mct.Trim(), "tpsFormsetId"));
                    eventArgs = ServiceMediator.CommandMediator.Publish
                        (
                        "Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementServiceGetMapValue",
                        this,
                        eventArgs) as EntitlementEventArgs;
                    string formSetValue = eventArgs.StateMapList[0].TargetKeyValue;
                    // Duplicates within the user's list are not filtered here. Only the
                    // part-of-return merge below checks Contains.
                    if (!string.IsNullOrEmpty(formSetValue))
                    {
                        states.Add(formSetValue);
                    }
                }

                IList<string> partOfReturnStates = PartOfReturnStates;
                // States already in the return are appended after the user-specified ones,
                // skipping any already listed. For example, user codes mapping to {A} plus return
                // states {B, A} give {A, B}.
                foreach (string state in partOfReturnStates)
                {
                    if (!states.Contains(state))
                    {
                        states.Add(state);
                    }
                }

                return states;
            }

        }
        #endregion

        #region NonResidentStates
        internal IList<string> NonResidentStates
        {
            get
            {
                List<string> states = new List<string>();
                string nonResidentStateValue = NavigationMaster.Instance.CurrentInterview.GetEasyStepValue(kGetNonResidentStates);
                // Unlike PredictedStates, this value is space-separated. Entries are later
                // compared by exact string against formset ids in NewStateItems.
                string[] currentPredictedStates = nonResidentStateValue.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string state in currentPredictedStates)
                {
                    states.Add(state.Trim());
                }
                return states;
            }
        }
        #endregion

        #region ResidentStates
        internal IList<string> ResidentStates
        {
            get
            {
                IList<string> states = new List<string>();
                string residentStateValue = NavigationMaster.Instance.CurrentInterview.GetEasyStepValue(kGetResidentStates);
                string[] currentPredictedStates = residentStateValue.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string state in currentPredictedStates)
                {
                    states.Add(state.Trim());
                }
                return states;
            }
        }
        #endregion

        #region PartYearResidentStates
        internal IList<string> PartYearResidentStates
        {
            get
            {
                IList<string> states = new List<string>();
                string partYearResidentValue = NavigationMaster.Instance.CurrentInterview.GetEasyStepValue(kGetPartYearResidentStates);
                string[] currentPartYearStates = partYearResidentValue.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string state in currentPartYearStates)
                {
                    states.Add(state.Trim());
                }
                return states;
            }
        }
        #endregion

        #region NewStateItems
        internal IList<StateItem> NewStateItems(IList<string> formsetIdList)
        {
            // A null list throws. An empty list returns an empty result.
            if (formsetIdList == null) { throw new ArgumentNullException("formsetIdList"); }
            List<StateItem> stateItems = new List<StateItem>();
            foreach (string formsetIdItem in formsetIdList)
            {
                StateItem item = new StateItem();
                // The id is trimmed before every lookup and comparison, so the stored FormsetId is
                // the trimmed form.
                string formsetId = formsetIdItem.Trim();

                EntitlementEventArgs eventArgs = new EntitlementEventArgs();
                eventArgs.StateMapList.Add(new KeyValueMap("tpsFormsetId", formsetId, "displayName"));

                eventArgs = ServiceMediator.CommandMediator.Publish
                    (
                    "Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementServiceGetMapValue",
                    this,
                    eventArgs) as EntitlementEventArgs;

                string name = eventArgs.StateMapList[0].TargetKeyValue;
                // A fixed prefix is placed before the mapped display name. An unmapped name leaves
                // just the prefix.
                item.DisplayName = "2009 " + name;
                item.FormsetId = formsetId;

                EntitlementEventArgs eventArgs2 = new EntitlementEventArgs();
                eventArgs2.StateMapList.Add(new KeyValueMap("tpsFormsetId", formsetId, "mct"));

                eventArgs2 = ServiceMediator.CommandMediator.Publish
                    (
                    "Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementServiceGetMapValue",
                    this,
                    eventArgs2) as EntitlementEventArgs;

                string imageFile = eventArgs2.StateMapList[0].TargetKeyValue;
                FindImageConverter converter = new FindImageConverter();
                // The image name comes from the first two characters of the mapped mct value; for
                // example, "AB12" gives intgfx_state_gate_AB.png. The mapped value must have at
                // least two characters, or Substring throws.
                item.ImageSource = converter.FindImage("intgfx_state_gate_" + imageFile.Substring(0, 2) + ".png");

                // Predicted states show Edit when already in the return and Start otherwise. Any
                // other state shows Add. PredictedStates is recomputed for every item.
                if (PredictedStates.Contains(formsetId))
                {
                    item.ButtonContent = StatePartOfReturn(formsetId) ? "Edit" : "Start";
                }
                else
                {
                    item.ButtonContent = "Add";
                }

                // A single-item list is always labelled unspecified. Otherwise part-year is
                // checked before resident, and resident before nonresident, so a state found in
                // several lists takes the first match. Each residency property is re-read per
                // item.
                if (formsetIdList.Count == 1)
                {
                    // Treat it as if there is only one state
                    item.Residency = kResidentStatusUnspecified;
                }
                else if (PartYearResidentStates.Contains(formsetId))
                {
                    item.Residency = kResidentStatusPartYear;
                }
                else if (ResidentStates.Contains(formsetId))
                {
                    item.Residency = kResidentStatusResident;
                }
                else if (NonResidentStates.Contains(formsetId))
                {
                    item.Residency = kResidentStatusNonresident;
                }
                else
                {
                    item.Residency = kResidentStatusUnspecified;
                }

                stateItems.Add(item);
            }

            return stateItems;
        }
        #endregion
        #region StatePostalCode
        internal string StatePostalCode(string formsetId)
        {
            string postalCode = "";
            EntitlementEventArgs eventArgs = new EntitlementEventArgs();
            eventArgs.StateMapList.Add(new KeyValueMap("tpsFormsetId", formsetId, "abbreviation"));

            eventArgs = ServiceMediator.CommandMediator.Publish
                (
                "Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementServiceGetMapValue",
                this,
                eventArgs) as EntitlementEventArgs;

            // This returns the abbreviation mapped to the formset id, which callers treat as the
            // postal code. Callers test it for empty before use.
            postalCode = eventArgs.StateMapList[0].TargetKeyValue;
            return postalCode;
        }
        #endregion

        #region FreeStateAvailable
        internal bool FreeStateAvailable
        {
            get
            {
                // The value defaults to true, so with no entitlement service the code behaves as
                // if a free state were available.
                bool freeStateAvailable = true; 
                IEntitlementService iEntitlementService = ServiceMediator.CommandMediator.Publish(
                    "Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementService", this, new System.EventArgs()) as IEntitlementService;
                if (iEntitlementService != null)
                {
                    freeStateAvailable = iEntitlementService.GetAvailableFreeStates() > 0;
                }
                return freeStateAvailable;
            }
        }
        #endregion

        #region StateEntitled
        // @param formsetId - the key identifying the StateGroupTemplate.
        // @return boolean indicating whether or not the state is entitled.
        // @throws ArgumentNullException if formsetId is null.
        internal bool StateEntitled(string formsetId)
        {
            if (formsetId == null)
            {
                throw new ArgumentNullException("formsetId");
            }

            // The value defaults to true when no entitlement service answers. Entitlement is asked
            // by postal code, not by formset id.
            bool entitled = true;
            IEntitlementService iEntitlementService = ServiceMediator.CommandMediator.Publish(
                "Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementService", this, new System.EventArgs()) as IEntitlementService;
            if (iEntitlementService != null)
            {
                Intuit.Dalvevik.Wte.Service.Entitlement.StateItem state = new Intuit.Dalvevik.Wte.Service.Entitlement.StateItem();
                string postalCode = StatePostalCode(formsetId);
                state.StateId = postalCode;
                entitled = iEntitlementService.IsEntitled(state);
            }

            return entitled;
        }
        #endregion
        #region StateGroupTemplateExists
        // @param formsetId - the key identifying the StateGroupTemplate.
        // @return boolean indicating whether or not the StateGroupTemplate exists.
        // @throws ArgumentNullException if formsetId is null.
        internal bool StateGroupTemplateExists(string formsetId)
        {
            if (formsetId == null) 
            {
                throw new ArgumentNullException("formsetId");
            }

            bool exists = false;
            ITaxDataModelService iService = ServiceMediator.CommandMediator.Publish(
                "Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", this, new System.EventArgs()) as ITaxDataModelService;

            if (iService != null)
            {
                // The template list is scoped by the active runtime's Id, and the match below is
                // an exact comparison with the untrimmed template Id.
                EnumerateGroupTemplatesContext etc = new EnumerateGroupTemplatesContext(iService.ActiveRuntime.Id);
                IList<GroupTemplate> collection = iService.EnumerateGroupTemplates(etc);
                if (collection != null)
                {
                    foreach (GroupTemplate group in collection)
                    {
                        if (group.Id == formsetId)
                        {
                            exists = true;
                            break;
                        }
                    }
                }
            }

            return exists;
        }
        #endregion
        #region StatePartOfReturn
        // @param formsetId - the key identifying the StateGroupCopy.
        // @return boolean indicating whether or not the StateGroupCopy is part of the return.
        // @throws ArgumentNullException if formsetId is null.
        internal bool StatePartOfReturn(string formsetId)
        {
            if (formsetId == null) 
            {
                throw new ArgumentNullException("formsetId");
            }

            // The return counts as containing the state when some group copy's Address equals the
            // formset id exactly.
            bool exists = false;
            ITaxDataModelService iService = ServiceMediator.CommandMediator.Publish(
                "Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", this, new System.EventArgs()) as ITaxDataModelService;

            if (iService != null)
            {
                EnumerateGroupCopiesContext etc = new EnumerateGroupCopiesContext(iService.ActiveTaxReturnProject);
                IList<GroupCopy> collection = iService.EnumerateGroupCopies(etc);
                if (collection != null)
                {
                    foreach (GroupCopy group in collection)
                    {
                        if (group.Address == formsetId)
                        {
                            exists = true;
                            break;
                        }
                    }
                }
            }

            return exists;
        }
        #endregion
        #region PartOfReturnStates
        internal IList<string> PartOfReturnStates
        {
            get
            {
                IList<string> states = new List<string>();

                ITaxDataModelService tdms =
                    ServiceMediator.CommandMediator.Publish(
                        "Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance",
                        this, new System.EventArgs()) as ITaxDataModelService;

                if (tdms != null)
                {
                    EnumerateGroupCopiesContext egctx =
                        new EnumerateGroupCopiesContext(tdms.ActiveTaxReturnProject);
                    IList<GroupCopy> groupCopies =
                        tdms.EnumerateGroupCopies(egctx);

                    if (groupCopies != null)
                    {
                        foreach (GroupCopy groupCopy in groupCopies)
                        {
                            // This collects template ids of state-scope copies. Membership here is
                            // decided by Template.Id, while StatePartOfReturn and
                            // FindOrCreateGroupCopy compare copy Address.
                            if (groupCopy.Template.AgencyScope == GroupTemplate.AgencyScopeType.State && !string.IsNullOrEmpty(groupCopy.Template.Id))
                            {
                                states.Add(groupCopy.Template.Id);
                            }
                        }
                    }
                }
                return states;
            }
        }
        #endregion

        #region GroupCopy...
        // @param formsetId the key identifying the GroupTemplate.
        // @return the GroupCopy that matches the input formsetId.
        // If a GroupCopy does not already exist, then a new one is created and returned.
        internal GroupCopy FindOrCreateGroupCopy(string formsetId)
        {
            // The result stays null when the tax data model service is missing or creation returns
            // null. Callers in this class ignore the return value.
            GroupCopy groupCopy = null;
            ITaxDataModelService iService = ServiceMediator.CommandMediator.Publish(
                "Intuit.Dalvevik.Wte.Service.TaxDataModel.ITaxDataModelServiceInstance", this, new System.EventArgs()) as ITaxDataModelService;

            if (iService != null)
            {
                EnumerateGroupCopiesContext etc = new EnumerateGroupCopiesContext(iService.ActiveTaxReturnProject);
                IList<GroupCopy> collection = iService.EnumerateGroupCopies(etc);
                if (collection != null)
                {
                    foreach (GroupCopy group in collection)
                    {
                        // Returning an existing copy whose Address matches keeps a second copy of
                        // the same state from being created.
                        if (group.Address == formsetId)
                        {
                            return group;
                        }
                    }
                }
                // A new copy is created in the active return from the template whose id is the
                // formset id.
                CreateGroupCopyContext cgc = new CreateGroupCopyContext(iService.ActiveTaxReturnProject);
                cgc.TemplateId = formsetId;
                GroupCopy newGroupCopy = iService.CreateGroupCopy(cgc);
                if (newGroupCopy != null)
                {
                    groupCopy = newGroupCopy;
                }
            }
            return groupCopy;
        }
        #endregion
        #endregion
    }
}
