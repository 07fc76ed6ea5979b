/*
 * Wraps a DockManagerItem, or a group of them shown as tabs, so the dock layout code can sort
 * items and merge the ones that share a slot. Setting IsTabGroup to true moves the single Item
 * into TabItems and leaves Item null. SetupSelectedTab later picks the visible tab and puts it
 * back into Item. CompareTo reads Item on both sides, so a group has to go through
 * SetupSelectedTab before it is sorted.
 */
using System.Collections.Generic;
using System.Windows;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    internal class SortedDockItem : System.IComparable<SortedDockItem>
    {
        public DockManagerItem Item = null;
        public Size ActualSize;
        public Point Location;
        public List<DockManagerItem> TabItems;
        private bool _IsTabGroup = false;

        public SortedDockItem(DockManagerItem item)
        {
            TabItems = new List<DockManagerItem>();
            Item = item;
        }

        public bool IsInTabGroup(SortedDockItem sortedItem)
        {
            bool isMember = false;
            // A member must have the same Row and RowIndex as the candidate's item and must not be
            // dragged, and a group is represented by its first tab. The candidate must not be a
            // group itself, because its Item would then be null.
            if (!ReferenceEquals(this, sortedItem) && !sortedItem.IsTabGroup)
            {
                DockManagerItem item = (TabItems.Count > 0) ? TabItems[0] : Item;
                isMember = !item.IsDragged && item.Row == sortedItem.Item.Row && item.RowIndex == sortedItem.Item.RowIndex;
            }
            return isMember;
        }

        public int SetupSelectedTab()
        {
            DockManagerItem item = null;
            foreach (DockManagerItem tabItem in TabItems)
            {
                if (tabItem.IsTabSelected)
                {
                    item = tabItem;
                    break;
                }
            }

            // With no tab marked as selected, the first tab is chosen and marked. TabItems must
            // hold at least one entry, or the indexing throws.
            if (item == null)
            {
                item = TabItems[0];
                item.IsTabSelected = true;
            }

            // A tab with IsMoreTab or IsMoreTabGroup set gets TabItemIndex -1, which sorts it
            // ahead of tabs with higher indexes in the same slot. The method returns 1 in this
            // case and 0 otherwise.
            if (item.IsMoreTab || item.IsMoreTabGroup)
            {
                item.TabItemIndex = -1.0;
                Item = item;
                return 1;
            }

            Item = item;
            return 0;
        }

        public bool IsTabGroup
        {
            get { return _IsTabGroup; }
            set
            {
                if (_IsTabGroup != value)
                {
                    _IsTabGroup = value;
                    // The change is one-way: setting the flag back to false does not move the tab
                    // out of TabItems.
                    if (_IsTabGroup)
                    {
                        if (Item != null)
                        {
                            TabItems.Add(Item);
                            Item = null;
                        }
                    }
                }
            }
        }

        public bool IsDocked
        {
            get
            {
                // An entry whose Item is null, such as a group before SetupSelectedTab, counts as
                // docked.
                return (Item == null || !Item.IsDragged);
            }
        }

        public Point DragLocation
        {
            get
            {
                return ( Item != null ) ? Item.DragLocation : new Point();
            }
        }

        public double DockWidth
        {
            get
            {
                return ( Item != null ) ? Item.DefaultDockWidth : double.NaN;
            }
        }

        public double DockHeight
        {
            get
            {
                return ( Item != null ) ? Item.DefaultDockHeight : double.NaN;
            }
        }

        public int CompareTo(SortedDockItem other)
        {
            // Orders by Row, then RowIndex, then TabItemIndex, all ascending. For example, (Row 0,
            // RowIndex 2) comes before (Row 1, RowIndex 0), and equal triples compare as 0.
            if (other.Item.Row > Item.Row)
                return -1;
            else if (other.Item.Row < Item.Row)
                return 1;
            else if (other.Item.RowIndex > Item.RowIndex)
                return -1;
            else if (other.Item.RowIndex < Item.RowIndex)
                return 1;
            else if (other.Item.TabItemIndex > Item.TabItemIndex)
                return -1;
            else if (other.Item.TabItemIndex < Item.TabItemIndex)
                return 1;
            return 0;
        }
    }
}
