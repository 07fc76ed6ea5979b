/*
 * Keeps a two-level tab bar in step with an IOutline: the outline's categories become the main
 * tabs and its subcategories the sub tabs. When the outline raises ChangedCurrentItem, the handler
 * rebuilds either list if its names changed and then moves the selection to the active item.
 * Selecting a tab goes the other way and calls ActivateTopic on the outline. The subscription is
 * taken in the constructor, dropped by ClosedCommand and taken again by LoadedCommand;
 * myBoundToOutlineChanged records which state it is in. The parameterless constructor fills fixed
 * sample tabs and has no outline.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Outline;
using System;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    /// <summary>
    /// This view model represents the main navigation tab header that contains menu selections.
    /// </summary>
    public class MainTabBarViewModel : ViewModelBase
    {
        //Print/Save Tab name
        private const string kPrintSaveTabName = "Print/Save for Your Records";
        
        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        private IOutline myOutline;
        /// <summary>
        /// Set while the handler is attached to ChangedCurrentItem. ExecuteLoaded checks it so it
        /// does not attach a second time.
        /// </summary>
        private bool myBoundToOutlineChanged;

        /// <summary>
        /// A value of -1 means no sub tab is selected. ProcessSubCategories sets it to -1 whenever
        /// it replaces the list.
        /// </summary>
        private int subTabIndex;
        private OutlineItem selectedSubTabItem;
        private OutlineItem selectedMainTabItem;

        /// <summary>
        /// The lists are plain List instances. A view sees a change only when the property is
        /// reassigned, not when items are added in place.
        /// </summary>
        private List<OutlineItem> myMainTabItems = new List<OutlineItem>();
        public List<OutlineItem> MainTabItems
        {
            get { return myMainTabItems; }
            set
            {
                myMainTabItems = value;
                OnPropertyChanged("MainTabItems");
            }
        }

        private List<OutlineItem> subTabItems = new List<OutlineItem>();
        public List<OutlineItem> SubTabItems
        {
            get { return subTabItems; }
            set
            {
                subTabItems = value;
                OnPropertyChanged("SubTabItems");
            }
        }

        public int SubTabIndex
        {
            get { return subTabIndex; }
            set
            {
                subTabIndex = value;
                OnPropertyChanged("SubTabIndex");
            }
        }

        public OutlineItem SelectedSubTabItem
        {
            get { return selectedSubTabItem; }
            set
            {
                selectedSubTabItem = value;
                OnPropertyChanged("SelectedSubTabItem");
            }
        }

        public OutlineItem SelectedMainTabItem
        {
            get { return selectedMainTabItem; }
            set
            {
                selectedMainTabItem = value;
                OnPropertyChanged("SelectedMainTabItem");
            }
        }

        /// <summary>
        /// Default constructor for MainTabBarViewModel
        /// </summary>
        public MainTabBarViewModel()
        {
            SetDefaultMainTabItems();
            SetDefaultSubTabItems();
        }

        /// <summary>
        /// Constructor for MainTabBarViewModel that takes an IOutline instance
        /// </summary>
        /// <param name="outline"></param>
        public MainTabBarViewModel(IOutline outline)
        {
            myOutline = outline;

            if (myOutline != null)
            {
                myOutline.ChangedCurrentItem += myOutline_ChangedCurrentItem;
                myBoundToOutlineChanged = true;
                // Items are inserted before any view binds, so no notification is needed. Null
                // collections from the outline count as empty.
                MainTabItems.InsertRange(0, myOutline.Categories ?? new List<OutlineItem>());
                SubTabItems.InsertRange(0, myOutline.SubCategories ?? new List<OutlineItem>());

                // Runs the handler once so the initial selection reflects the outline's current
                // item without waiting for its first change event. Since the lists were just
                // filled from the same collections, this call normally only sets the selection.
                myOutline_ChangedCurrentItem(myOutline, new System.EventArgs());
            }
        }

        /// <summary>
        /// Reads fresh collections from the outline on each call. The sender is not used, so
        /// ExecuteLoaded can pass null.
        /// </summary>
        private void myOutline_ChangedCurrentItem(object sender, System.EventArgs e)
        {
            ICollection<OutlineItem> categories = myOutline.Categories;
            ICollection<OutlineItem> subCategories = myOutline.SubCategories;

            if (categories == null)
            {
                categories = new List<OutlineItem>();
            }

            if (subCategories == null)
            {
                subCategories = new List<OutlineItem>();
            }

            ProcessMainCategories(categories);
            ProcessSubCategories(subCategories);
        }

        /// <summary>
        /// The main list is replaced with a copy of the outline's list when the counts differ or
        /// any outline name is missing from the current tabs. When names and count match, the
        /// existing tab objects are kept.
        /// </summary>
        private void ProcessMainCategories(ICollection<OutlineItem> categories)
        {
            if (categories == null)
            {
                return;
            }

            bool needReset = false;

            if (MainTabItems != null && categories.Count != MainTabItems.Count)
            {
                needReset = true;
            }
            else
            {
                foreach (OutlineItem item in categories)
                {
                    OutlineItem foundItem = FindMainItem(item.CategoryName);
                    if (foundItem == null)
                    {
                        needReset = true;
                        break;
                    }
                }
            }

            if (needReset)
            {
                List<OutlineItem> newItems = new List<OutlineItem>(categories);
                MainTabItems = newItems;
            }

            // Every active item is checked, so if several are active the last one in outline order
            // ends up selected. If none is active, the previous selection stays.
            foreach (OutlineItem item in categories)
            {
                if (item.ActiveState)
                {
                    if (SelectedMainTabItem == null || SelectedMainTabItem.CategoryName != item.CategoryName)
                    {
                        // Selects the object held in MainTabItems, not the outline's item, so the
                        // selection is always an element of the bound list. Example: "File" is
                        // selected and "State Taxes" becomes active, so the tab named "State
                        // Taxes" is selected.
                        OutlineItem foundItem = FindMainItem(item.CategoryName);
                        if (foundItem != null)
                        {
                            SelectedMainTabItem = foundItem;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sub tabs are tracked by index rather than by item. An empty outline list always empties
        /// the tabs.
        /// </summary>
        private void ProcessSubCategories(ICollection<OutlineItem> subCategories)
        {
            bool needReset = false;

            if (subCategories.Count == 0)
            {
                needReset = true;
            }

            // Same count with every name present keeps the current list. Any difference in count
            // or names forces a reset.
            if (SubTabItems != null && subCategories.Count == SubTabItems.Count)
            {
                foreach (OutlineItem item in subCategories)
                {
                    OutlineItem foundItem = FindSubItem(item.CategoryName);
                    if (foundItem == null)
                    {
                        needReset = true;
                        break;
                    }
                }
            }
            else
            {
                needReset = true;
            }

            if (needReset)
            {
                List<OutlineItem> newItems = new List<OutlineItem>(subCategories);
                // The index and the selected item are cleared before the new list is assigned, so
                // a selection from the old list is not carried over to the new one.
                SubTabIndex = -1;
                SelectedSubTabItem = null;
                SubTabItems = newItems;
            }

            int count = 0;
            // Only the first active item counts. Example: subcategories [A, B, C] with B active
            // set SubTabIndex to 1. If it is already 1, no notification is raised. If none is
            // active, the index keeps its value, which is -1 after a reset.
            foreach (OutlineItem item in subCategories)
            {
                if (item.ActiveState)
                {
                    if (SubTabIndex == count)
                    {
                        break;
                    }
                    else
                    {
                        SubTabIndex = count;
                        break;
                    }
                }
                count++;
            }
        }

        /// <summary>
        /// A linear search by CategoryName that returns the first match, or null. With duplicate
        /// names, later items are never found.
        /// </summary>
        private OutlineItem FindSubItem(string name)
        {
            foreach (OutlineItem item in SubTabItems)
            {
                if (item.CategoryName == name)
                {
                    return item;
                }
            }
            return null;
        }

        private OutlineItem FindMainItem(string name)
        {
            foreach (OutlineItem item in MainTabItems)
            {
                if (item.CategoryName == name)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Created on first access and reused afterwards, so every binding gets the same command
        /// instance.
        /// </summary>
        private RelayCommand<object> myMainTabSelectedItemChangedCommand;
        /// <summary>
        /// Gets the new OutlineItem from the main tab menu and sets it as the selected item in the outline.
        /// </summary>
        public ICommand MainTabSelectedItemChangedCommand
        {
            get
            {
                if (myMainTabSelectedItemChangedCommand == null)
                {
                    myMainTabSelectedItemChangedCommand = new RelayCommand<object>(delegate(object o) { ExecuteMainTabSelectedItemChanged(o); });
                }

                return myMainTabSelectedItemChangedCommand;
            }
        }

        private void ExecuteMainTabSelectedItemChanged(object param)
        {
            OutlineItem item = param as OutlineItem;

            if (item != null && myOutline != null)
            {
                // Main tabs are activated by CategoryName with true as the second argument. Sub
                // tabs use Signature and false instead.
                myOutline.ActivateTopic( item.CategoryName ,true);
            }
        }

        private RelayCommand<object> mySubTabSelectedItemChangedCommand;
        /// <summary>
        /// Gets the new OutlineItem from the sub tab menu and sets it as the selected item in the outline.
        /// </summary>
        public ICommand SubTabSelectedItemChangedCommand
        {
            get
            {
                if (mySubTabSelectedItemChangedCommand == null)
                {
                    mySubTabSelectedItemChangedCommand = new RelayCommand<object>(delegate(object o) { ExecuteSubTabSelectedItemChanged(o); });
                }

                return mySubTabSelectedItemChangedCommand;
            }
        }

        private void ExecuteSubTabSelectedItemChanged(object param)
        {
            OutlineItem item = param as OutlineItem;

            if (item != null && myOutline != null)
            {
                // The metrics event for the print/save tab is sent before the external-content
                // check, so it is published even when activation is skipped.
                if (item.CategoryName == kPrintSaveTabName)
                {
                    SendTabSelectionMetrics("Print/SaveRecordsEasyStepScreen", "FromSubTab", item.CategoryName);
                }
                // While PainterUtil.BuildingExternalContent is set, choosing a sub tab does not
                // change the outline.
                if (PainterUtil.BuildingExternalContent)
                {
                    return;
                }
                myOutline.ActivateTopic(item.Signature, false);
            }
        }

        /// <summary>
        /// Sends notice to Reporter that tab selection has changed.
        /// </summary>
        /// <param name="EventName"></param>
        /// <param name="TabLevel"></param>
        /// <param name="ScreenName"></param>
        private void SendTabSelectionMetrics(string EventName, string TabLevel, string ScreenName)
        {
            // Records where the selection came from (TabLevel, such as "FromSubTab") and which tab
            // was chosen.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            attributes["EntryPoint"] = TabLevel;
            attributes["ScreenName"] = ScreenName;

            // Published asynchronously, so this call does not wait for subscribers to handle the
            // event.
            Intuit.Dalvevik.Wte.Kernel.ServiceMediator.EventMediator.AsyncPublish("Intuit.Dalvevik.Map.MetricsEvent", this, new MetricsAggregatorEventArgs(EventName, attributes));
        }

        private RelayCommand myLoadedCommand;

        /// <summary>
        /// Fires when the MainTabBarView is loaded
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                if (myLoadedCommand == null)
                {
                    myLoadedCommand = new RelayCommand(delegate() { ExecuteLoaded(); });
                }

                return myLoadedCommand;
            }
        }

        /// <summary>
        /// Pairs with ExecuteClosed. After a close, loading again reattaches the handler and
        /// resyncs the tabs with whatever changed in the meantime.
        /// </summary>
        private void ExecuteLoaded()
        {
            if (IsInDesignMode)
            {
                return;
            }

            if (!myBoundToOutlineChanged)
            {
                myOutline.ChangedCurrentItem += myOutline_ChangedCurrentItem;
                myBoundToOutlineChanged = true;
                myOutline_ChangedCurrentItem(null, new System.EventArgs());
            }
        }

        private RelayCommand myClosedCommand;

        /// <summary>
        /// Fires when the MainTabBarView is closed
        /// </summary>
        public ICommand ClosedCommand
        {
            get
            {
                if (myClosedCommand == null)
                {
                    myClosedCommand = new RelayCommand(delegate() { ExecuteClosed(); });
                }

                return myClosedCommand;
            }
        }

        /// <summary>
        /// Detaches the handler so a closed view stops reacting to outline changes. Clearing the
        /// flag lets the next Loaded attach it again.
        /// </summary>
        private void ExecuteClosed()
        {
            if (IsInDesignMode)
            {
                return;
            }

            myOutline.ChangedCurrentItem -= myOutline_ChangedCurrentItem;
            myBoundToOutlineChanged = false;
        }

        #region Default Design time data

        /// <summary>
        /// Five sample sub tabs for the designer. The backing field is assigned directly, so no
        /// change notification is raised, which is enough during construction.
        /// </summary>
        private void SetDefaultSubTabItems()
        {
            OutlineItem sub1 = new OutlineItem() { CategoryName = "Finish Up Here", ActiveState = false, CurrentItem = false, Description = "Desc", Index = 0, IsCategory = false };
            OutlineItem sub2 = new OutlineItem() { CategoryName = "Review & Plan", ActiveState = false, CurrentItem = false, Description = "Desc", Index = 0, IsCategory = false };
            OutlineItem sub3 = new OutlineItem() { CategoryName = "Smart Check", ActiveState = false, CurrentItem = false, Description = "Desc", Index = 0, IsCategory = false };
            OutlineItem sub4 = new OutlineItem() { CategoryName = "Audit Support", ActiveState = false, CurrentItem = false, Description = "Desc", Index = 0, IsCategory = false };
            OutlineItem sub5 = new OutlineItem() { CategoryName = "Professional Review", ActiveState = false, CurrentItem = false, Description = "Desc", Index = 0, IsCategory = false };

            List<OutlineItem> tempSubTabItems = new List<OutlineItem>();
            tempSubTabItems.Add(sub1);
            tempSubTabItems.Add(sub2);
            tempSubTabItems.Add(sub3);
            tempSubTabItems.Add(sub4);
            tempSubTabItems.Add(sub5);

            subTabItems = tempSubTabItems;

        }

        /// <summary>
        /// Five sample main tabs for the designer, with IsCategory set and assigned to the backing
        /// field without notification.
        /// </summary>
        private void SetDefaultMainTabItems()
        {
            OutlineItem main1 = new OutlineItem() { CategoryName = "Personal Info", ActiveState = false, CurrentItem = false, Description = "Desc", Index = 0, IsCategory = true };
            OutlineItem main2 = new OutlineItem() { CategoryName = "Federal Taxes", ActiveState = false, CurrentItem = false, Description = "Desc", Index = 0, IsCategory = true };
            OutlineItem main3 = new OutlineItem() { CategoryName = "Federal Review", ActiveState = false, CurrentItem = false, Description = "Desc", Index = 0, IsCategory = true };
            OutlineItem main4 = new OutlineItem() { CategoryName = "State Taxes", ActiveState = false, CurrentItem = false, Description = "Desc", Index = 0, IsCategory = true };
            OutlineItem main5 = new OutlineItem() { CategoryName = "File", ActiveState = false, CurrentItem = false, Description = "Desc", Index = 0, IsCategory = true };

            List<OutlineItem> tempMainTabItems = new List<OutlineItem>();
            tempMainTabItems.Add(main1);
            tempMainTabItems.Add(main2);
            tempMainTabItems.Add(main3);
            tempMainTabItems.Add(main4);
            tempMainTabItems.Add(main5);

            myMainTabItems = tempMainTabItems;
        }

        #endregion
    }
}
