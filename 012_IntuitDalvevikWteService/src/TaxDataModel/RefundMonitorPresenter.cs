using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    public class RefundMonitorPresenter : INotifyPropertyChanged
    {
        #region Private Variable
        private RefundMonitorEventArgs myRefundMonitorContext;
        /// <summary>
        /// Static, so all presenters share one queue; it is created on the first update event.
        /// </summary>
        private static BackgroundWorkerQueue myUpdateRefundMonitorQueue;
        private IList<RefundMonitorDataModel> myRefundMonitorDataModelList;
        private int myMaxSupportedStates = 3;
        /// <summary>
        /// Position 0 is always the federal entry, so the resident state comes right after it.
        /// </summary>
        private int myResidentStateIndex = 1;
        private int myNumOfUserSpecifiedStates = 0;
        private bool myRefundMonitorSupported = true;
        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor.
        /// </summary>
        public RefundMonitorPresenter() 
        {
            Factory.Ioc.Resolve<ITaxDataModelService>().UpdateRefundMonitor += new EventHandler<RefundMonitorEventArgs>(PresenterUpdateRefundMonitorHandler);
            RefundMonitorDataModelList = new List<RefundMonitorDataModel>();
            this.RefundMonitorSupported = true;
        }


        /// <summary>
        /// Event raised when update refund monitor is required.
        /// </summary>
        /// <param name="sender">The object sending this event.</param>
        /// <param name="e">The RefundMonitorEventArgs associated with this event.</param>
        private void PresenterUpdateRefundMonitorHandler(object sender, RefundMonitorEventArgs e)
        {
            if (myUpdateRefundMonitorQueue == null)
                myUpdateRefundMonitorQueue = new BackgroundWorkerQueue();

            // The merge and the PropertyChanged notification run through the queue, not inside the
            // service's event call.
            myUpdateRefundMonitorQueue.QueueWorkerItem(PresenterUpdateRefundMonitorBackground, e, null, false, true);
        }

        /// <summary>
        /// Function to sort the refund monitor array.
        /// </summary>
        /// <param name="e">The RefundMonitorEventArgs associated with this event.</param>
        /// <returns>bool True always</returns>
        private bool PresenterUpdateRefundMonitorBackground(RefundMonitorEventArgs e)
        {
            SortEntry(e);
            // Set after sorting so listeners see the merged list when RefundMonitorContext
            // changes.
            RefundMonitorContext = e;

            return true;
        }

        public RefundMonitorEventArgs RefundMonitorContext
        {
            get
            {
                return myRefundMonitorContext;
            }
            set
            {
                myRefundMonitorContext = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("RefundMonitorContext"));
                }
            }
        }

        public IList<RefundMonitorDataModel> RefundMonitorDataModelList
        {
            get
            {
                return myRefundMonitorDataModelList;
            }

            set
            {
                myRefundMonitorDataModelList = value;
            }
        }

        public int NumOfUserSpecifiedStates
        {
            get
            {
                // The clamp is applied on read and written back, so a larger value stored by the
                // setter reads as 3.
                if (myNumOfUserSpecifiedStates > myMaxSupportedStates)
                {
                    myNumOfUserSpecifiedStates = myMaxSupportedStates;
                }
                return myNumOfUserSpecifiedStates;
            }

            set
            {
                myNumOfUserSpecifiedStates = value;
            }
        }

        public bool RefundMonitorSupported
        {
            get
            {
                return this.myRefundMonitorSupported;
            }
            set
            {
                this.myRefundMonitorSupported = value;
            }
        }

        /// <summary>
        /// Merges one update into the list. The incoming list must start with the federal entry, or
        /// the update is logged and dropped with the list untouched. States missing from the update
        /// are removed at the end, so each update has to carry every state that should stay listed.
        /// </summary>
        internal void SortEntry (RefundMonitorEventArgs e)
        {
            // As 99% of the time that the Refund Monitor is updated, is during Resident State
            // Entry or during this processing of the Federal return, the following sort will
            // handle those cases.  At least initially.

            // Quickly add in any federal entries.  These are not dependent on the number
            // of residency states.

            if (e.RefundMonitorList.Count > 0)
            {
                if (!e.RefundMonitorList[0].IsFederal)
                {
                    Logger.Instance().Error("RefundMonitorPresenter:SortEntry(), first entry is not federal");
                    return;
                }

                // A federal entry with neither description nor amount marks the monitor
                // unsupported and ends the update without changing the list.
                if (e.RefundMonitorList[0].Description.Length == 0
                    && e.RefundMonitorList[0].Amount.Length == 0)
                {
                    this.myRefundMonitorSupported = false;
                    return;
                }
                else
                {
                    // Any other update turns support back on. A reset flag on the first entry then
                    // empties the list before merging.
                    this.myRefundMonitorSupported = true;
                }

                // Clear the list if reset
                if (e.RefundMonitorList[0].IsResetMonitor)
                    RefundMonitorDataModelList.Clear();
            }

            foreach (RefundMonitorEntry entry in e.RefundMonitorList)
            {
                if (entry == null)
                    continue;

                // Federal
                if (entry.IsFederal == true)
                {
                    // The federal entry always sits at position 0; it is updated in place once
                    // present and added only into an empty list.
                    if (RefundMonitorDataModelList.Count > 0)
                    {
                        RefundMonitorDataModelList[0].Label = entry.Description;
                        RefundMonitorDataModelList[0].Amount = entry.Amount;
                        RefundMonitorDataModelList[0].IsTaxDue = entry.IsTaxDue;
                        RefundMonitorDataModelList[0].TemplateId = entry.TemplateId;
                        RefundMonitorDataModelList[0].CopyId = entry.CopyId;
                        // IsDownload is true only when both CopyId and TemplateId are empty; every
                        // entry built below uses the same rule.
                        RefundMonitorDataModelList[0].IsDownload = (entry.CopyId.Length == 0) && (entry.TemplateId.Length == 0);
                        RefundMonitorDataModelList[0].TaxSummary = entry.TaxSummary;
                    }
                    else
                    {
                        RefundMonitorDataModelList.Add(new RefundMonitorDataModel(MonitorArea.Federal, entry.Description, entry.Amount, entry.IsTaxDue, (entry.CopyId.Length == 0) && (entry.TemplateId.Length == 0), entry.PostalCode, entry.TemplateId, entry.CopyId, entry.IsResidentState, entry.TaxSummary, entry.MctCode));
                    }
                }
                else if (entry.IsResidentState)
                {
                    // A state whose MCT has showInMonitor set to "false" is never added or updated
                    // here.
                    if (CanShowInMonitor(entry.MctCode))
                    {
                        // Make an assumption. If there is not a state PostalCode and/or Description
                        // and we know the MCTCode, get the values from TCP
                        if (entry.PostalCode.Length == 0)
                            entry.PostalCode = GetStateValue(entry.MctCode, "abbreviation");
                        // These fallbacks write into the incoming entry itself, so
                        // RefundMonitorContext later carries the looked-up postal code and name as
                        // well.
                        if (entry.Description.Length == 0)
                            entry.Description = GetStateValue(entry.MctCode, "topicName");

                        // On resident entry, insert at position one.
                        if (RefundMonitorDataModelList.Count == 1)
                        {
                            // With only the federal entry present, the resident state simply
                            // becomes position 1.
                            RefundMonitorDataModelList.Add(new RefundMonitorDataModel(MonitorArea.State1, entry.Description, entry.Amount, entry.IsTaxDue, (entry.CopyId.Length == 0) && (entry.TemplateId.Length == 0), entry.PostalCode, entry.TemplateId, entry.CopyId, entry.IsResidentState, entry.TaxSummary, entry.MctCode));
                        }
                        else
                        {
                            // INSERT or UPDATE here
                            // First, verify if the resident state is already in the Monitor List. If it is
                            // We must update it, if it is NOT, we must insert it if the resident State MCT is 
                            // less than the remaining MCT's in the Monitor list.

                            bool bInsert = true;

                            int index = 0;
                            // A resident state already at position 1 is updated in place. Found
                            // anywhere else, it is removed and inserted again at position 1. Not
                            // found, it is inserted at 1 too, pushing the other states down.
                            if (FindEntry(entry, out index))
                            {
                                // This should always be true. If the resident state MCT == that in the list.
                                if (index == myResidentStateIndex)
                                {
                                    RefundMonitorDataModelList[index].Label = entry.Description;
                                    RefundMonitorDataModelList[index].Amount = entry.Amount;
                                    RefundMonitorDataModelList[index].IsTaxDue = entry.IsTaxDue;
                                    RefundMonitorDataModelList[index].TemplateId = entry.TemplateId;
                                    RefundMonitorDataModelList[index].CopyId = entry.CopyId;
                                    RefundMonitorDataModelList[index].IsDownload = (entry.CopyId.Length == 0) && (entry.TemplateId.Length == 0);
                                    RefundMonitorDataModelList[index].PostalCode = entry.PostalCode;
                                    RefundMonitorDataModelList[index].TaxSummary = entry.TaxSummary;
                                    RefundMonitorDataModelList[index].MCTCode = entry.MctCode;
                                    bInsert = false;
                                }
                                else
                                {
                                    RefundMonitorDataModelList.RemoveAt(index);
                                }
                            }

                            // Insert
                            if (bInsert)
                            {
                                // For example, [Federal, NY, PA] plus resident CA gives [Federal,
                                // CA, NY, PA] before pruning and renumbering.
                                RefundMonitorDataModelList.Insert(1, new RefundMonitorDataModel(MonitorArea.State1, entry.Description, entry.Amount, entry.IsTaxDue, (entry.CopyId.Length == 0) && (entry.TemplateId.Length == 0), entry.PostalCode, entry.TemplateId, entry.CopyId, entry.IsResidentState, entry.TaxSummary, entry.MctCode));
                            }
                        }
                    }
                }
                else
                {
                    // Non-Resident State.
                    if (CanShowInMonitor(entry.MctCode))
                    {
                        // Make an assumption. If there is not a state PostalCode and/or Description
                        // and we know the MCTCode, get the values from TCP
                        if (entry.PostalCode.Length == 0)
                            entry.PostalCode = GetStateValue(entry.MctCode, "abbreviation");
                        if (entry.Description.Length == 0)
                            entry.Description = GetStateValue(entry.MctCode, "topicName");

                        int index = 0;
                        // A non-resident match keeps its position and takes the new values,
                        // including the residency flag.
                        if (FindEntry(entry, out index))
                        {
                            RefundMonitorDataModelList[index].Label = entry.Description;
                            RefundMonitorDataModelList[index].Amount = entry.Amount;
                            RefundMonitorDataModelList[index].IsTaxDue = entry.IsTaxDue;
                            RefundMonitorDataModelList[index].TemplateId = entry.TemplateId;
                            RefundMonitorDataModelList[index].CopyId = entry.CopyId;
                            RefundMonitorDataModelList[index].IsDownload = (entry.CopyId.Length == 0) && (entry.TemplateId.Length == 0);
                            RefundMonitorDataModelList[index].IsResidentState = entry.IsResidentState;
                            RefundMonitorDataModelList[index].PostalCode = entry.PostalCode;
                            RefundMonitorDataModelList[index].TaxSummary = entry.TaxSummary;
                            RefundMonitorDataModelList[index].MCTCode = entry.MctCode;
                        }
                        else
                        {
                            // No existing, so insert by MCT Order.
                            ProcessNonResidentState(entry);
                        }
                    }
                }
            }

            // If state no longer exits
            PruneRefundMonitorDataModelList(e.RefundMonitorList);

            // internal US: If a state was removed and then a new state added the Monitor Area
            // may need to be shared. Do this just in case.
            ValidateMonitorAreas();

            // US:Set the total number of states user has specified. It should not be
            // more that 3. This is to handle the multiple 1099 R screen, for which MaxSupportedStates
            // should etc..
            NumOfUserSpecifiedStates = RefundMonitorDataModelList.Count == 0 ? 0 : (RefundMonitorDataModelList.Count - 1);
        }


        /// <summary>
        /// Trims the list to the federal entry plus myMaxSupportedStates states. It then removes
        /// every state row whose MCT code, ignoring case, is absent from masterList. The federal
        /// row and rows with a null MCT code are always kept.
        /// </summary>
        private void PruneRefundMonitorDataModelList(IList<RefundMonitorEntry> masterList)
        {
            // Sec 3.1 of the FSD for 'Refund Monitor Tax Due and Download Flags Management'
            // States that states only appear in the 'Refund Monitor' if they are in the interview
            // and have a result values for 'amount'. If a state is added to the interview and a result is
            // calculated then the state will appear in the 'Refund Monitor'. If that state is subsequently
            // removed from the interview then we need to remove the state from the 'Refund Monitor'.

            // In other words, this code needs to determine if a state was removed from the MasterList and if so
            // remove it from the Monitor List.

            // Clean up.
            // We ninja the list to be only as large as specified or needed.
            if (RefundMonitorDataModelList.Count > myMaxSupportedStates + 1)
            {
                // Removes from the end, so with five rows and a maximum of 3 only row 4 goes; the
                // resident state at position 1 is never trimmed here.
                for (int i = RefundMonitorDataModelList.Count; i > myMaxSupportedStates + 1; i--)
                {
                    RefundMonitorDataModelList.RemoveAt(i - 1);
                }
            }

            // Iterate through all the Elements "State" and filtering out the non-state and checking if they
            // are also in the 'masterList'.
            List<int> removeIndex = new List<int>();
            int index = 0;
            foreach (RefundMonitorDataModel rDataModel in RefundMonitorDataModelList)
            {
                if (rDataModel.RegionType == MonitorArea.Federal)
                {
                    index++;
                    continue;
                }

                if (rDataModel.MCTCode == null)
                {
                    index++;
                    continue;
                }

                string mct = rDataModel.MCTCode.ToLower();

                bool bMatch = false;
                foreach (RefundMonitorEntry entry in masterList)
                {
                    // Null codes in the update compare as an empty string.
                    string mct2 = (entry.MctCode == null) ? string.Empty : entry.MctCode.ToLower();
                    if (mct2.Equals(mct))
                        bMatch = true;
                }

                if (bMatch == false)
                    removeIndex.Add(index);

                index++;
            }

            // remove in reverse order to be safe
            removeIndex.Reverse();
            // Indices were collected in ascending order, so removing the highest first keeps the
            // remaining ones valid.
            foreach (int count in removeIndex)
            {
                RefundMonitorDataModelList.RemoveAt(count);
            }
        }

        /// <summary>
        /// Returns the position of the first row whose MCT code matches, ignoring case. An entry
        /// with a null or empty code never matches and yields index 0, the federal position, so
        /// callers must check the return value.
        /// </summary>
        private bool FindEntry(RefundMonitorEntry rEntry, out int iIndex)
        {
            if (rEntry.MctCode == null || string.IsNullOrEmpty(rEntry.MctCode))
            {
                iIndex = 0;
                return false;
            }

            string mct = rEntry.MctCode.ToLower();
            int i = 0;
            foreach (RefundMonitorDataModel e in RefundMonitorDataModelList)
            {
                if (e.MCTCode != null && e.MCTCode.ToLower().Equals(mct))
                {
                    iIndex = i;
                    return true;
                }

                i++;
            }

            iIndex = 0;
            return false;
        }

        /// <summary>
        /// Inserts before the first non-resident state whose MCT code sorts after the new one, by
        /// culture-sensitive string comparison, otherwise appends. Entries without an MCT code are
        /// ignored. For example, [Federal, CA, NY] with CA resident and new GA puts GA at position
        /// 2, before NY.
        /// </summary>
        private void ProcessNonResidentState(RefundMonitorEntry rEntry)
        {
            if (rEntry.MctCode == null || string.IsNullOrEmpty(rEntry.MctCode))
                return;

            bool bInsert = false;

            int i = 0;
            foreach (RefundMonitorDataModel e in RefundMonitorDataModelList)
            {
                if (e.IsResidentState == false && e.RegionType != MonitorArea.Federal && rEntry.MctCode.CompareTo(e.MCTCode) < 0)
                {
                    // The area is cast from the list position; ValidateMonitorAreas renumbers
                    // every row afterwards.
                    RefundMonitorDataModelList.Insert(i, new RefundMonitorDataModel((MonitorArea)i, rEntry.Description, rEntry.Amount, rEntry.IsTaxDue, (rEntry.CopyId.Length == 0) && (rEntry.TemplateId.Length == 0), rEntry.PostalCode, rEntry.TemplateId, rEntry.CopyId, rEntry.IsResidentState, rEntry.TaxSummary, rEntry.MctCode));
                    bInsert = true;
                    break;
                }

                i++;
            }

            // insert at end
            if (bInsert == false)
            {
                RefundMonitorDataModelList.Add(new RefundMonitorDataModel((MonitorArea)RefundMonitorDataModelList.Count, rEntry.Description, rEntry.Amount, rEntry.IsTaxDue, (rEntry.CopyId.Length == 0) && (rEntry.TemplateId.Length == 0), rEntry.PostalCode, rEntry.TemplateId, rEntry.CopyId, rEntry.IsResidentState, rEntry.TaxSummary, rEntry.MctCode));
            }
        }

        //Called to do any last minute adjustments, like re-sorting 
        //Region Type (Monitor Area) if it was added out-of-order
        private void ValidateMonitorAreas()
        {
            try
            {
                // Check "state3" to see if its MCTCode is less than "state2". if so, swap.
                if ((RefundMonitorDataModelList.Count == 4) && (RefundMonitorDataModelList[3].MCTCode.CompareTo(RefundMonitorDataModelList[2].MCTCode) < 0))
                {
                    RefundMonitorDataModelList.Insert(2, new RefundMonitorDataModel(MonitorArea.State2, RefundMonitorDataModelList[3].Label, RefundMonitorDataModelList[3].Amount, RefundMonitorDataModelList[3].IsTaxDue, RefundMonitorDataModelList[3].IsDownload, RefundMonitorDataModelList[3].PostalCode, RefundMonitorDataModelList[3].TemplateId, RefundMonitorDataModelList[3].CopyId, RefundMonitorDataModelList[3].IsResidentState, RefundMonitorDataModelList[3].TaxSummary, RefundMonitorDataModelList[3].MCTCode));
                    RefundMonitorDataModelList.RemoveAt(RefundMonitorDataModelList.Count - 1);
                }

                // A null MCT code in rows 2 or 3 throws before this point; it is logged and the
                // renumbering is skipped for that update.
                int i = 0;
                foreach (RefundMonitorDataModel e in RefundMonitorDataModelList)
                {
                    e.RegionType = (MonitorArea)i;
                    i++;
                }
            }
            catch (NullReferenceException err)
            {
                Logger.Instance().Error(err);
            }
        }

        /// <summary>
        /// Returns an empty string when the tax data service cannot be resolved.
        /// </summary>
        private string GetStateValue(string sMCT, string sTargetValue)
        {
            string stateValue = "";
            ITaxDataModelService svc = Ioc.TryResolve<ITaxDataModelService>();

            if (svc != null)
            {
                stateValue = svc.GetFormsetInfoMapValue("mct", sMCT, sTargetValue);
            }

            return stateValue;
        }

        private bool CanShowInMonitor(string sMCT)
        {
            bool bShow = true;
            ITaxDataModelService svc = Ioc.TryResolve<ITaxDataModelService>();
            if (svc != null)
            {
                // An MCT whose "showInMonitor" value is "false" is not allowed to show
                // in the monitor. Otherwise, show it.
                string sShow = svc.GetFormsetInfoMapValue("mct", sMCT, "showInMonitor");

                // Only the exact string "false" hides a state; any other value, or no service,
                // shows it.
                if (sShow == "false")
                    bShow = false;
            }

            return bShow;
        }

        #endregion

        #region Framework event handlers and associated methods      
        /// <summary>
        /// Property Changed event. 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion        
    }
}
