using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// Keeps the stack of visited screens. Items with file persistence are written through
    /// IEasyStepInterop and reloaded when the object is constructed.
    /// </summary>
    public class History : IHistory
    {
        private List<HistoryItem> myHistory;

        public History()
        {
            LoadHistory();
            if (myHistory != null)
            {
                DumpHistoryList("Load History");
            }
        }

        /// <summary>
        /// Adds a screen to the tracking list.
        /// </summary>
        /// <param name="item">The HistoryItem to add to the list.</param>
        public void Add(HistoryItem item)
        {
            // The default just sets the value no matter the need.
            Add(item, true);
        }

        /// <summary>
        /// Adds a screen to the tracking list.
        /// </summary>
        /// <param name="item">The identifier of the screen added.</param>
        /// <param name="checkPersistence">True: Check if the persistence flag is set of not.  False: the item must persist.</param>
        public void Add(HistoryItem item, bool checkPersistence)
        {
            // even if we don't persist - for some reason the caller needs the current screen to turn.
            CurrentScreen = item;

            // Passing checkPersistence as false forces the item to be stored even when it has no
            // memory persistence.
            bool doPersist = false;
            if (checkPersistence)
            {
                doPersist = item.HasMemoryPersistence;
            }
            else
            {
                doPersist = true;
            }

            if (doPersist)
            {
                string resultFormsetId;
                // An item whose formset cannot be verified is dropped. CurrentScreen has already
                // been set by then.
                if (VerifyFormset(item.FormsetId, out resultFormsetId))
                {
                    // An empty formset id is replaced with the active formset returned by
                    // VerifyFormset.
                    if (string.IsNullOrEmpty(item.FormsetId))
                    {
                        item.FormsetId = resultFormsetId;
                    }
                }
                else
                {
                    return;
                }

                // The list can still be null if the first load failed or no interop was
                // registered, so the load is tried again before falling back to an empty list.
                if (myHistory == null)
                {
                    LoadHistory();
                }
                if (myHistory == null)
                {
                    myHistory = new List<HistoryItem>();
                }

                // if the item exists at the top of the list, then we have visited that
                // current screen and we won't put it back on the stack.
                if (!IsEmptyList && item.Equals(myHistory.Last()))
                {
                    return;
                }

                myHistory.Add(item);

                DumpHistoryItem(item);
                DumpHistoryList("Add");
                // The store happens only when the item just added has file persistence.
                // Memory-only items change the list without writing it.
                if (item.HasFilePersistence)
                {
                    StoreHistory();
                }
            }
        }

        /// <summary>
        /// Verifies that a formset is valid for a history item before it is added.  For
        /// automation tests, this can be disabled by not instantiating the TaxDataModel
        /// objects in the Ioc.
        /// </summary>
        /// <param name="formsetId">The formset id to be verified for existance in the current runtime.</param>
        /// <param name="resultFormsetId">The formset id for the History Item addition; this can reflect the current formset if no formset is provided in the history item.</param>
        /// <returns></returns>
        internal bool VerifyFormset(string formsetId, out string resultFormsetId)
        {
            resultFormsetId = formsetId;

            // When no tax data model is registered, every formset id is accepted as it stands.
            TaxDataModel.ITaxDataModelService tdm = Intuit.Dalvevik.Map.Factory.Ioc.TryResolve<TaxDataModel.ITaxDataModelService>();
            if (tdm != null)
            {
                if (string.IsNullOrEmpty(formsetId))
                {
                    resultFormsetId = tdm.ActiveFormsetId;
                    if (string.IsNullOrEmpty(resultFormsetId))
                    {
                        Map.Logger.Instance().Error("There is no active formset and a history item addition was attempted with a null formset id.");
                        return false;
                    }
                }
                else
                {
                    // we are checking that we have the formset that was passed in.
                    bool foundFormset = false;

                    // The id must match a group template of the active runtime. The comparison is
                    // ordinal and case-sensitive.
                    EnumerateGroupTemplatesContext context = new EnumerateGroupTemplatesContext(tdm.ActiveRuntime.Id);
                    foreach (var groupTemplate in tdm.EnumerateGroupTemplates(context))
                    {
                        if (groupTemplate.Id.Equals(formsetId))
                        {
                            foundFormset = true;
                            break;
                        }
                    }
                    if (!foundFormset)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        
        /// <summary>
        /// Indicates the location of the most recent screen.
        /// </summary>
        public HistoryItem CurrentHistory
        {
            get
            {
                if (this.IsEmptyList)
                {
                    return null;
                }
                return myHistory.Last();
            }
        }

        /// <summary>
        /// Gets or sets the current screen id.
        /// </summary>
        HistoryItem CurrentScreen
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether the list has items currently.
        /// </summary>
        internal bool IsEmptyList
        {
            get { return (myHistory == null) || (myHistory.Count < 1); }
        }

        /// <summary>
        /// Indicates whether there's at least two Steps in the History.
        /// </summary>
        /// <returns>True if there are at least two steps.</returns>
        public bool IsPreviousAvailable
        {
            // At least two items are needed, because going back removes the top item and still has
            // to leave a current one.
            get { return ((myHistory != null) && (myHistory.Count >= 2)); }
        }

        /// <summary>
        /// Moves the CurrentScreen value to the previous HistoryList Item, 
        /// If any Steps remain in the History; and if they don't, then the 
        /// value is null.
        /// 
        /// This method is typically called on the "move back" navigation actions
        /// from the Guide.
        /// </summary>
        /// <returns>The HistoryItem that is the new Current screen, or null if the History is empty.</returns>
        public HistoryItem SetPreviousToCurrent()
        {
            if (IsPreviousAvailable)
            {
                var old = myHistory.Last();
                DumpHistoryItem(old);

                // old is the last element, so LastIndexOf always finds Count - 1.
                int lastIndex = myHistory.LastIndexOf(old);
                myHistory.RemoveAt(lastIndex);
                if (old.HasFilePersistence)
                {
                    StoreHistory();
                }
                DumpHistoryList("Set Previous to Current");
                return this.CurrentHistory;
            }
            return null;
        }

        /// <summary>
        /// Truncates the history at the first item equal to the location and also removes that
        /// item. For example, with A, B, C, D and a match on B, the list shrinks to A. Returns true
        /// when a match was found.
        /// </summary>
        public bool EatHistory(EZStepLocation location)
        {
            bool retval = false;

            // The temporary item relies on HistoryItem equality, so the comparison has to ignore
            // the persistence type and the null argument.
            HistoryItem histItem = new HistoryItem(location, PersistenceType.Memory, null);
            DumpHistoryItem(histItem);

            if (!this.IsEmptyList)
            {
                int foundIndex = myHistory.IndexOf(histItem);
                if (foundIndex > -1)
                {
                    retval = true;
                    int rangeToRemove = myHistory.Count - foundIndex;
                    // foundIndex is always below Count here, so this condition is always true.
                    if (rangeToRemove > 0)
                    {
                        myHistory.RemoveRange(foundIndex, rangeToRemove);
                        StoreHistory();
                        DumpHistoryList("Eat History");
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Gets or sets the count of dialogs which were actually shown to the user when the
        /// current/previous history item was added.  This allows the navigator skip over dialogs 
        /// irrelevant in the current guide configuration.  The value is stored with the help state 
        /// to persist between application sessions.  This value is -1 if there is no current history.
        /// </summary>
        public int NumberOfDisplayedSteps
        {
            get
            {
                int retVal = -1;

                HistoryItem item = this.CurrentHistory;
                if (item != null)
                {
                    retVal = item.dialogCount;
                }
                return retVal;
            }

            set
            {
                // The store is skipped when the value is unchanged, which avoids writing the file
                // again for nothing.
                if ((this.CurrentHistory != null) &&
                    (this.CurrentHistory.dialogCount != value))
                {
                    this.CurrentHistory.dialogCount = value;

                    // this ensures the file is stored.
                    this.StoreHistory();
                }
            }
        }

        private void DumpHistoryItem(HistoryItem item)
        {
        }

        private void DumpHistoryList(string action)
        {
            EasyStepDebugHistoryEventArgs args = new EasyStepDebugHistoryEventArgs();
            args.History = myHistory;
            args.Action = action;
            Intuit.Dalvevik.Wte.Kernel.ServiceMediator.EventMediator.Publish(EasyStepDebugTransactions.History, this, args);
        }

        public void LoadHistory()
        {
            IEasyStepInterop interop = Intuit.Dalvevik.Map.Factory.Ioc.TryResolve<IEasyStepInterop>();
            if (interop != null)
            {
                string historyData = interop.LoadHistory();
                // Null from the interop means there is no saved history, and it starts a new empty
                // list. Non-null data replaces the list through Deserialize.
                if (historyData != null)
                {
                    StorageData = historyData;
                }
                else
                {
                    myHistory = new List<HistoryItem>();
                }
            }
            else
            {
                Map.Logger.Instance().Info("There is no outline available to pull History information from.");
            }
        }

        public void StoreHistory()
        {
            IEasyStepInterop interop = Intuit.Dalvevik.Map.Factory.Ioc.TryResolve<IEasyStepInterop>();
            if (interop != null)
            {
                // Serialize returns null when no item has file persistence, and that null is
                // passed straight through to the interop.
                interop.StoreHistory(StorageData);
            }
        }

        public string StorageData
        {
            get
            {
                return Serialize();
            }
            set
            {
                Deserialize(value);
            }
        }

        /// <summary>
        /// Serializes the backend data storage for History into a string.  This work needs to be 
        /// performed typically when the Persistence is necessary.
        /// </summary>
        /// <returns>The serialized string or null if this object is empty of data.</returns>
        internal string Serialize()
        {
            string retVal = null;

            try
            {
                if (this.IsEmptyList)
                {
                    return null;
                }

                // note the file persistence check here.  Since we serialize items in memory
                // that have "file" persistence into a file, we need to know what type of 
                // persistence they are using.
                if (!myHistory.Any(item => item.HasFilePersistence))
                {
                    return null;
                }

                IEnumerable<HistoryItem> whereHistory = myHistory.Where(item => item.HasFilePersistence);
                HistoryList historyList = new HistoryList();
                historyList.HistoryItems = whereHistory.ToArray();

                XmlSerializer serializer = new XmlSerializer(typeof(HistoryList));
                StringBuilder sb = new StringBuilder();
                TextWriter writer = new StringWriter(sb);
                serializer.Serialize(writer, historyList);
                retVal = sb.ToString();
            }
            catch (System.InvalidOperationException e)
            {
                Map.Logger.Instance().Error(this, e);
            }
            catch (System.Xml.XmlException e)
            {
                Map.Logger.Instance().Error(this, e);
            }
            return retVal;
        }

        /// <summary>
        /// Deserializes the backend data to manage Step Histories when we want to get back a state.
        /// </summary>
        /// <param name="xmlString">The XML stream that is the serialized data for History.</param>
        internal void Deserialize(string xmlString)
        {
            try
            {
                if (string.IsNullOrEmpty(xmlString))
                {
                    myHistory = new List<HistoryItem>();
                    return;
                }

                XmlSerializer serializer = new XmlSerializer(typeof(HistoryList));
                TextReader reader = new StringReader(xmlString);

                HistoryList historyList = (HistoryList)serializer.Deserialize(reader);

                // A parse failure is logged and leaves the previous list unchanged. This can mean
                // null during construction.
                myHistory = historyList.HistoryItemsList;
            }
            catch (System.InvalidOperationException e)
            {
                Map.Logger.Instance().Error(this, e);
            }
            catch (System.Xml.XmlException e)
            {
                Map.Logger.Instance().Error(this, e);
            }
        }
    }
}
