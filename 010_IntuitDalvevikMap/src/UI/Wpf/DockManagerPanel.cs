/*
 * Lays out DockManagerItem children as rows of side-by-side panes, folds neighbouring items into
 * tab groups, and puts resize splitters in the gaps. Each measure pass rebuilds the sorted item
 * list and the splitter list. Arrange, hit-testing and the mouse handlers read that state, so they
 * rely on a measure having run first. Class handlers catch item routed events, forward drag start,
 * movement and end to the owning DockManager, and deselect sibling tabs. Dragging a splitter
 * captures the mouse and rewrites DefaultDockWidth or DefaultDockHeight on one side's items while
 * clearing it on the other side's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
	public class DockManagerPanel : Panel
	{
		/// <summary>
		/// Class handlers run for every instance, so each panel sees these three DockManagerItem
		/// events when they are routed to it from items inside it; the sender is then the panel and
		/// e.OriginalSource the item.
		/// </summary>
		static DockManagerPanel()
		{
            EventManager.RegisterClassHandler(typeof(DockManagerPanel), DockManagerItem.DragLocationChangedEvent, new RoutedEventHandler(OnDragLocationChangedEvent));
            EventManager.RegisterClassHandler(typeof(DockManagerPanel), DockManagerItem.IsDraggedChangedEvent, new RoutedEventHandler(OnIsDraggedChangedEvent));
            EventManager.RegisterClassHandler(typeof(DockManagerPanel), DockManagerItem.TabSelectedEvent, new RoutedEventHandler(OnTabSelectedEvent));
		}

        public DockManagerPanel()
        {
            // Created here rather than in measure because OnMouseMove, OnMouseLeftButtonDown and
            // OnRender all iterate it and can run before the first layout pass.
            _Splitters = new List<SplitterInfo>();
        }

        private static void OnDragLocationChangedEvent(object sender, RoutedEventArgs e)
        {
            // The cast assumes the event was raised by a DockManagerItem; anything else throws
            // InvalidCastException.
            DockManagerItem draggedItem = (DockManagerItem)e.OriginalSource;
            ((DockManagerPanel)sender).HandleDragPreview(draggedItem);
        }

        private static void OnIsDraggedChangedEvent(Object sender, RoutedEventArgs e)
        {
            DockManagerPanel panel = (DockManagerPanel)sender;
            DockManagerItem item = (DockManagerItem)e.OriginalSource;
            // GetItemsOwner yields the ItemsControl this panel hosts items for; the cast requires
            // that owner to be a DockManager.
            DockManager dock = (DockManager)ItemsControl.GetItemsOwner(panel);
            if (item.IsDragged)
            {
                // While this flag is set, MeasureRow and MeasureChildrenOverride create no
                // splitters, so no resize handles exist during an item drag.
                panel._IsDraggingItem = true;
                // Clearing now removes the splitters immediately, so OnMouseLeftButtonDown cannot
                // start a splitter resize during the drag. Resetting the previous-hover item makes
                // the first UpdateDockItemDrag of this drag report no earlier target.
                panel._Splitters.Clear();
                panel._PreviousDraggedOverItem = null;
                dock.BeginDockItemDrag(item);
                panel.InvalidateVisual();
            }
            else
            {
                // The drop target is the item that HandleDragPreview last found under the mouse,
                // or null when the last preview hit nothing.
                dock.EndDockItemDrag(item, (panel._DragOverItem == null) ? null : panel._DragOverItem.Item);
                // Both drag fields are reset so the next drag starts with no stale target and
                // splitters are built again on the next measure.
                panel._DragOverItem = null;
                panel._IsDraggingItem = false;
                panel.InvalidateVisual();
            }
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            // Redraws so the splitter rectangles painted in OnRender follow the new set of
            // children.
            this.InvalidateVisual();
        }

        /// <summary>
        /// Collects every item other than the given one whose Row and RowIndex both equal its own.
        /// For an entry that holds tabs, only its TabItems list is searched; otherwise its single
        /// Item is checked. The search runs over _sortedItems from the last measure, so it sees the
        /// grouping as that pass left it.
        /// </summary>
        private List<DockManagerItem> FindTabItems(DockManagerItem item)
        {
            List<DockManagerItem> siblings = new List<DockManagerItem>();
            foreach (SortedDockItem sortedDockItem in this._sortedItems)
            {
                if (sortedDockItem.TabItems != null && sortedDockItem.TabItems.Count > 0)
                {
                    foreach (DockManagerItem dockManagerItem in sortedDockItem.TabItems)
                    {
                        if (item != dockManagerItem && item.Row == dockManagerItem.Row && item.RowIndex == dockManagerItem.RowIndex)
                        {
                            siblings.Add(dockManagerItem);
                        }
                    }
                }
                else if (sortedDockItem.Item != null && sortedDockItem.Item != item && item.Row == sortedDockItem.Item.Row && item.RowIndex == sortedDockItem.Item.RowIndex)
                {
                    siblings.Add(sortedDockItem.Item);
                }
            }
            return siblings;
        }

        /// <summary>
        /// Selecting one tab clears IsTabSelected on each sibling that FindTabItems returns; the
        /// selected item's own state is left as set by the raiser.
        /// </summary>
        private static void OnTabSelectedEvent(object sender, RoutedEventArgs e)
        {
            DockManagerPanel panel = (DockManagerPanel)sender;
            DockManagerItem selectedItem = (DockManagerItem)e.OriginalSource;
            List<DockManagerItem> siblings = panel.FindTabItems(selectedItem);
            if (siblings != null)
            {
                foreach (DockManagerItem sibling in siblings)
                {
                    sibling.IsTabSelected = false;
                }
            }
        }

        /// <summary>
        /// Hit-tests the current mouse position, in panel coordinates, against each sorted entry's
        /// rectangle built from its Location and ActualSize; the first match wins. For example, an
        /// entry at (0,0) sized 200x100 is hit by a mouse at (50,40). The DockManager is told the
        /// dragged item, the hit bounds, the previously hovered item and the new one. When nothing
        /// is hit, it gets Rect.Empty and a null target, and both hover fields are cleared.
        /// </summary>
        private void HandleDragPreview(DockManagerItem draggedItem)
        {
            Point position = Mouse.GetPosition(this);
            // Before the first measure there is no sorted list, and the preview does nothing.
            if (this._sortedItems != null)
            {
                DockManager dockManager = (DockManager)ItemsControl.GetItemsOwner(this);
                bool hit = false;
                foreach (SortedDockItem sortedDockItem in this._sortedItems)
                {
                    Rect bounds = new Rect(sortedDockItem.Location, sortedDockItem.ActualSize);
                    if (bounds.Contains(position))
                    {
                        hit = true;
                        dockManager.UpdateDockItemDrag(new UpdateDockItemDragEventArgs(draggedItem, bounds, this._PreviousDraggedOverItem, sortedDockItem.Item, position));
                        // Remembered so the next call can pass it as the previous target, and so
                        // the drag-end handler can read _DragOverItem.Item as the drop target.
                        this._PreviousDraggedOverItem = sortedDockItem.Item;
                        this._DragOverItem = sortedDockItem;
                        break;
                    }
                }
                if (!hit)
                {
                    dockManager.UpdateDockItemDrag(new UpdateDockItemDragEventArgs(draggedItem, Rect.Empty, this._PreviousDraggedOverItem, null, position));
                    this._PreviousDraggedOverItem = null;
                    this._DragOverItem = null;
                }
            }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return this.ArrangeChildrenOverride(base.InternalChildren, finalSize);
        }

        /// <summary>
        /// Positions entries in sorted order using the ActualSize stored by measure. A new row
        /// starts whenever Item.Row differs from the previous docked entry's. y then grows by the
        /// last row's tallest height plus splitterSize, and x restarts after the first pane.
        /// Example with splitterSize 4 and a row of 200x100 then 300x120: the first pane goes at
        /// (0,0) and sets x=204 and rowHeight=104. The second goes at (204,0) and raises rowHeight
        /// to 124, so the next row starts at y=124.
        /// </summary>
        protected Size ArrangeChildrenOverride(UIElementCollection children, Size finalSize)
        {
            double x = 0.0;
            double y = 0.0;
            double rowHeight = 0.0;
            if (this._sortedItems != null)
            {
                // NaN compares unequal to every value, so the first docked entry always opens a
                // row.
                double currentRow = double.NaN;
                foreach (SortedDockItem sortedDockItem in this._sortedItems)
                {
                    if (sortedDockItem.IsDocked)
                    {
                        Point location;
                        if (sortedDockItem.Item.Row != currentRow)
                        {
                            currentRow = sortedDockItem.Item.Row;
                            y += rowHeight;
                            location = new Point(0.0, y);
                            // The next pane in this row starts after this pane's width plus one
                            // splitter gap.
                            x = sortedDockItem.ActualSize.Width + this.splitterSize;
                            rowHeight = sortedDockItem.ActualSize.Height + this.splitterSize;
                        }
                        else
                        {
                            location = new Point(x, y);
                            x += sortedDockItem.ActualSize.Width + this.splitterSize;
                            rowHeight = Math.Max(rowHeight, sortedDockItem.ActualSize.Height + this.splitterSize);
                        }
                        DockManagerItem overflowHolder = null;
                        // All tabs of a group are arranged over the same rectangle, and TabOffset
                        // shifts each tab header right by the summed ActualWidth of earlier
                        // headers. tabRight is this header's left edge plus its unconstrained
                        // desired width, plus MoreTabWidth for every tab but the last. Example for
                        // a 300-wide pane with 120-wide headers and MoreTabWidth 20: tab 0 reaches
                        // 140, tab 1 reaches 260, and tab 2 (last) reaches 360 and overflows.
                        if (sortedDockItem.IsTabGroup)
                        {
                            double tabOffset = 0.0;
                            for (int i = 0; i < sortedDockItem.TabItems.Count; i++)
                            {
                                DockManagerItem tabItem = sortedDockItem.TabItems[i];
                                tabItem.TabOffset = new Thickness(tabOffset, 0.0, 0.0, 0.0);
                                tabItem.Arrange(new Rect(location, sortedDockItem.ActualSize));
                                sortedDockItem.Location = location;
                                tabOffset += tabItem.TabElement.ActualWidth;
                                tabItem.TabElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                                double tabRight = tabOffset - tabItem.TabElement.ActualWidth + tabItem.TabElement.DesiredSize.Width;
                                if (i < sortedDockItem.TabItems.Count - 1)
                                {
                                    tabRight += tabItem.MoreTabWidth;
                                }
                                // The first overflowing tab becomes the holder: its MoreTabs list
                                // starts with itself and it is flagged IsMoreTabGroup. Each later
                                // overflowing tab is flagged IsMoreTab, drops its own list and is
                                // appended to the holder's list.
                                if (tabRight > sortedDockItem.ActualSize.Width)
                                {
                                    if (overflowHolder == null)
                                    {
                                        tabItem.MoreTabs = new System.Collections.ObjectModel.ObservableCollection<MoreItemData>();
                                        tabItem.MoreTabs.Add(new MoreItemData
                                        {
                                            Header = tabItem.Header,
                                            Item = tabItem
                                        });
                                        tabItem.IsMoreTabGroup = true;
                                        overflowHolder = tabItem;
                                    }
                                    else
                                    {
                                        tabItem.IsMoreTab = true;
                                        tabItem.IsMoreTabGroup = false;
                                        tabItem.MoreTabs = null;
                                        overflowHolder.MoreTabs.Add(new MoreItemData
                                        {
                                            Header = tabItem.Header,
                                            Item = tabItem
                                        });
                                    }
                                }
                                else
                                {
                                    // A tab that fits has all overflow state reset, undoing any
                                    // marking left by an earlier arrange.
                                    tabItem.IsMoreTab = false;
                                    tabItem.IsMoreTabGroup = false;
                                    tabItem.MoreTabs = null;
                                }
                            }
                        }
                        else
                        {
                            // A standalone pane is cleared of tab-overflow flags and header offset
                            // left from a time it may have been in a group.
                            sortedDockItem.Item.IsMoreTab = false;
                            sortedDockItem.Item.IsMoreTabGroup = false;
                            sortedDockItem.Item.TabOffset = default(Thickness);
                            sortedDockItem.Item.Arrange(new Rect(location, sortedDockItem.ActualSize));
                            sortedDockItem.Location = location;
                        }
                    }
                    else
                    {
                        // An entry that is not docked is placed at its DragLocation with the size
                        // ResolveRows copied from its RenderSize, independent of the row flow.
                        sortedDockItem.Item.Arrange(new Rect(sortedDockItem.DragLocation, sortedDockItem.ActualSize));
                    }
                }
            }
            return finalSize;
        }

        /// <summary>
        /// Splits a row's width, already reduced by the splitter gaps, among its entries. The first
        /// pass treats entries with a DockWidth as fixed, but at most Count-1 of them. If every
        /// entry has a width, the last one is made flexible instead, so the row always has at least
        /// one flexible pane. Flexible panes share the rest equally. Example: width 600 with
        /// DockWidths 150, NaN, NaN gives 150, 225, 225.
        /// </summary>
        private Size MeasureRow(double locationY, Size availableSize, IList<SortedDockItem> items)
        {
            double fixedWidth = 0.0;
            int fixedCount = 0;
            int index = 0;
            bool lastMadeFlexible = false;
            foreach (SortedDockItem sortedDockItem in items)
            {
                if (!double.IsNaN(sortedDockItem.DockWidth) && items.Count > 1)
                {
                    if (fixedCount + 1 < items.Count)
                    {
                        fixedCount++;
                        fixedWidth += sortedDockItem.DockWidth;
                    }
                    else
                    {
                        lastMadeFlexible = true;
                    }
                }
                index++;
            }
            double x = 0.0;
            index = 0;
            foreach (SortedDockItem sortedDockItem in items)
            {
                Size paneSize;
                if (double.IsNaN(sortedDockItem.DockWidth) || items.Count == 1 || (index == items.Count - 1 && lastMadeFlexible))
                {
                    // A single entry always takes the whole width, since fixedCount stays 0 and
                    // the divisor is 1. A negative remainder is clamped to zero.
                    paneSize = new Size(Math.Max((availableSize.Width - fixedWidth) / (double)(items.Count - fixedCount), 0.0), availableSize.Height);
                }
                else
                {
                    paneSize = new Size(sortedDockItem.DockWidth, availableSize.Height);
                }
                paneSize.Width = Math.Max(paneSize.Width, 0.0);
                if (sortedDockItem.IsTabGroup)
                {
                    foreach (DockManagerItem tabItem in sortedDockItem.TabItems)
                    {
                        tabItem.Measure(paneSize);
                    }
                }
                else
                {
                    sortedDockItem.Item.Measure(paneSize);
                }
                // Stored for arrange, for hit-testing in HandleDragPreview and for the
                // drag-preview bounds.
                sortedDockItem.ActualSize = paneSize;
                x += paneSize.Width;
                // A vertical splitter is placed after each pane except the last, at locationY and
                // spanning the row height. The first splitter resizes the left pane directly.
                // Later ones resize the right pane with InvertResize set, so a move to the right
                // shrinks that pane.
                if (!this.IsDraggingItem && index < items.Count - 1)
                {
                    SplitterInfo splitterInfo = new SplitterInfo
                    {
                        Direction = SplitterResizeDirection.LeftRight,
                        Fill = new Rect(x, locationY, this.splitterSize, paneSize.Height)
                    };
                    if (index == 0)
                    {
                        splitterInfo.ResizeItems.Add(items[index].Item);
                        splitterInfo.UnresizedItems.Add(items[index + 1].Item);
                    }
                    else
                    {
                        splitterInfo.InvertResize = true;
                        splitterInfo.ResizeItems.Add(items[index + 1].Item);
                        splitterInfo.UnresizedItems.Add(items[index].Item);
                    }
                    this._Splitters.Add(splitterInfo);
                    x += this.splitterSize;
                }
                index++;
            }
            return availableSize;
        }

        private Boolean IsDraggingItem
        {
            get { return this._IsDraggingItem; }
        }

        /// <summary>
        /// Walks the sorted list, keeping the current group anchor. Each following entry that the
        /// anchor's IsInTabGroup accepts and that is not being dragged is marked IsTab, moved into
        /// the anchor's TabItems, and removed from _sortedItems. The i-- makes the loop revisit the
        /// index that now holds the next entry. When an entry is not accepted, the anchor is
        /// finished: it calls SetupSelectedTab if it gathered tabs, otherwise IsTab is cleared.
        /// That entry then becomes the new anchor. An empty list leaves group null and does
        /// nothing.
        /// </summary>
        private void ResolveTabs()
        {
            SortedDockItem group = null;
            DockManager dockManager = (DockManager)ItemsControl.GetItemsOwner(this);
            for (int i = 0; i < this._sortedItems.Count; i++)
            {
                SortedDockItem current = this._sortedItems[i];
                // Entries not yet made into a tab group, and any item being dragged, start with
                // IsTab cleared. A dragged item is never added to a group, so it stays a
                // standalone entry.
                if (!current.IsTabGroup || current.Item.IsDragged)
                {
                    current.Item.IsTab = false;
                }
                if (group == null)
                {
                    group = current;
                }
                else if (group.IsInTabGroup(current))
                {
                    if (!current.Item.IsDragged)
                    {
                        if (!group.IsTabGroup)
                        {
                            group.Item.IsTab = true;
                            group.IsTabGroup = true;
                        }
                        current.Item.IsTab = true;
                        group.TabItems.Add(current.Item);
                        this._sortedItems.RemoveAt(i);
                        i--;
                    }
                }
                else
                {
                    if (group.TabItems.Count > 0)
                    {
                        group.SetupSelectedTab();
                    }
                    else
                    {
                        group.Item.IsTab = false;
                    }
                    group = current;
                }
            }
            // The final anchor is finished after the loop. Here the SetupSelectedTab result is
            // checked, and a value of 1 makes the DockManager call NormalizeIndices.
            if (group != null && group.TabItems.Count > 0)
            {
                int setupResult = group.SetupSelectedTab();
                if (1 == setupResult)
                {
                    dockManager.NormalizeIndices();
                }
            }
        }

        /// <summary>
        /// Consecutive docked entries that share Item.Row form one row, whose desired height is the
        /// largest DockHeight among them, or NaN if none has one. Entries that are not docked take
        /// their RenderSize as ActualSize for arrange instead.
        /// </summary>
        private RowInfoCollection ResolveRows()
        {
            RowInfoCollection rowInfoCollection = new RowInfoCollection();
            int rowIndex = -1;
            double currentRow = double.NaN;
            foreach (SortedDockItem sortedDockItem in this._sortedItems)
            {
                if (sortedDockItem.IsDocked)
                {
                    if (sortedDockItem.Item.Row != currentRow)
                    {
                        currentRow = sortedDockItem.Item.Row;
                        rowIndex++;
                        RowInfo rowInfo = new RowInfo();
                        if (!double.IsNaN(sortedDockItem.DockHeight))
                        {
                            rowInfo.DesiredHeight = sortedDockItem.DockHeight;
                        }
                        else
                        {
                            rowInfo.DesiredHeight = double.NaN;
                        }
                        rowInfo.Items.Add(sortedDockItem);
                        rowInfoCollection.Rows.Add(rowInfo);
                    }
                    else
                    {
                        if (!double.IsNaN(sortedDockItem.DockHeight))
                        {
                            rowInfoCollection.Rows[rowIndex].DesiredHeight = double.IsNaN(rowInfoCollection.Rows[rowIndex].DesiredHeight) ? sortedDockItem.DockHeight : Math.Max(sortedDockItem.DockHeight, rowInfoCollection.Rows[rowIndex].DesiredHeight);
                        }
                        rowInfoCollection.Rows[rowIndex].Items.Add(sortedDockItem);
                    }
                }
                else
                {
                    sortedDockItem.ActualSize = sortedDockItem.Item.RenderSize;
                }
            }
            // The last row is forced to auto height unless an earlier row was already auto, so any
            // non-empty set of rows has at least one auto row. Example: heights 100, 150, 200 give
            // TotalUsedHeight 250 and one auto row (the last). Heights 100, NaN, 200 make the
            // middle row auto and count 300 as used.
            int index = 0;
            foreach (RowInfo rowInfo in rowInfoCollection.Rows)
            {
                if (index + 1 == rowInfoCollection.Rows.Count && rowInfoCollection.AutoColumnCount == 0)
                {
                    rowInfo.DesiredHeight = double.NaN;
                    rowInfoCollection.AutoColumnCount++;
                }
                else if (rowInfo.HasHeight)
                {
                    rowInfoCollection.TotalUsedHeight += rowInfo.DesiredHeight;
                }
                else
                {
                    rowInfo.DesiredHeight = double.NaN;
                    rowInfoCollection.AutoColumnCount++;
                }
                index++;
            }
            return rowInfoCollection;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return this.MeasureChildrenOverride(base.InternalChildren, availableSize);
        }

        /// <summary>
        /// Rebuilds all layout state on every measure. Splitters are cleared, non-collapsed
        /// children are wrapped and sorted, tabs are folded, then rows are formed. The order
        /// matters because ResolveRows must see the list after tab members are removed. Each child
        /// is cast to DockManagerItem, so other child types throw.
        /// </summary>
        protected Size MeasureChildrenOverride(UIElementCollection children, Size availableSize)
        {
            this._Splitters.Clear();
            Size size = default(Size);
            this._sortedItems = new List<SortedDockItem>();
            foreach (DockManagerItem dockManagerItem in children)
            {
                if (dockManagerItem.Visibility != Visibility.Collapsed)
                {
                    this._sortedItems.Add(new SortedDockItem(dockManagerItem));
                }
            }
            this._sortedItems.Sort();
            this.ResolveTabs();
            RowInfoCollection rowInfoCollection = this.ResolveRows();
            int rowIndex = 0;
            int rowGaps = rowInfoCollection.Rows.Count - 1;
            // Space for the horizontal splitters is removed first. For example, 3 rows in a height
            // of 500 leave 492, since there are two gaps of 4. With no visible children, no rows
            // are measured and the returned size is 0x0.
            availableSize.Height = Math.Max(0.0, availableSize.Height - (double)rowGaps * this.splitterSize);
            foreach (RowInfo row in rowInfoCollection.Rows)
            {
                Size rowAvailableSize = rowInfoCollection.GetRowAvailableSize(row, availableSize);
                int paneGaps = row.Items.Count - 1;
                // Each row also loses one splitter width per gap between its panes before
                // MeasureRow shares out the rest.
                rowAvailableSize.Width -= (double)paneGaps * this.splitterSize;
                Size rowSize = this.MeasureRow(size.Height, rowAvailableSize, row.Items);
                size.Height += rowSize.Height;
                size.Width = Math.Max(rowSize.Width, size.Width);
                // A horizontal splitter goes below every row but the last, at the running height
                // and across the full width. The first one resizes the top row's items; later ones
                // resize the lower row's items with InvertResize set, mirroring the column rule in
                // MeasureRow.
                if (!this.IsDraggingItem && rowIndex < rowGaps)
                {
                    SplitterInfo splitterInfo = new SplitterInfo
                    {
                        Direction = SplitterResizeDirection.UpDown,
                        Fill = new Rect(0.0, size.Height, availableSize.Width, this.splitterSize)
                    };
                    if (rowIndex == 0)
                    {
                        foreach (SortedDockItem sortedDockItem in rowInfoCollection.Rows[rowIndex].Items)
                        {
                            splitterInfo.ResizeItems.Add(sortedDockItem.Item);
                        }
                        foreach (SortedDockItem sortedDockItem in rowInfoCollection.Rows[rowIndex + 1].Items)
                        {
                            splitterInfo.UnresizedItems.Add(sortedDockItem.Item);
                        }
                    }
                    else
                    {
                        splitterInfo.InvertResize = true;
                        foreach (SortedDockItem sortedDockItem in rowInfoCollection.Rows[rowIndex + 1].Items)
                        {
                            splitterInfo.ResizeItems.Add(sortedDockItem.Item);
                        }
                        foreach (SortedDockItem sortedDockItem in rowInfoCollection.Rows[rowIndex].Items)
                        {
                            splitterInfo.UnresizedItems.Add(sortedDockItem.Item);
                        }
                    }
                    this._Splitters.Add(splitterInfo);
                    size.Height += this.splitterSize;
                }
                rowIndex++;
            }
            return size;
        }

        /// <summary>
        /// Without capture, this only sets the cursor: a resize cursor when over a splitter, or
        /// cleared otherwise. With capture, the movement since the last point is applied to the
        /// dragged splitter. For example, a 10-pixel move right gives diff.X=+10 on the first
        /// splitter but -10 on an inverted one, so the pane being resized there shrinks.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point position = e.GetPosition(this);
            if (!base.IsMouseCaptured)
            {
                bool overSplitter = false;
                foreach (SplitterInfo splitterInfo in this._Splitters)
                {
                    if (splitterInfo.Fill.Contains(position))
                    {
                        if (splitterInfo.Direction == SplitterResizeDirection.LeftRight)
                        {
                            Cursor = Cursors.SizeWE;
                        }
                        else
                        {
                            Cursor = Cursors.SizeNS;
                        }
                        overSplitter = true;
                        break;
                    }
                }
                if (!overSplitter)
                {
                    Cursor = null;
                    return;
                }
            }
            else
            {
                Vector diff;
                if (this._DraggedSplitter.InvertResize)
                {
                    diff = this._CapturePt - position;
                }
                else
                {
                    diff = position - this._CapturePt;
                }
                // Storing the new point makes each move apply only its own increment, not the
                // total since the press.
                this._CapturePt = position;
                this.ResizePanels(diff);
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// Vertical splitters adjust DefaultDockHeight and horizontal ones DefaultDockWidth. Each
        /// resized item starts from its stored default, or its actual size if none is stored, adds
        /// the delta, and is clamped to between zero and FindMaxResize. Example: ActualWidth 200,
        /// no default and diff.X 15 gives 215, then capped. Items on the other side have the
        /// property cleared back to its default value.
        /// </summary>
        private void ResizePanels(Vector diff)
        {
            if (this._DraggedSplitter.Direction == SplitterResizeDirection.UpDown)
            {
                using (List<DockManagerItem>.Enumerator enumerator = this._DraggedSplitter.ResizeItems.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        DockManagerItem item = enumerator.Current;
                        double height = 0.0;
                        if (double.IsNaN(item.DefaultDockHeight))
                        {
                            height = item.ActualHeight + diff.Y;
                        }
                        else
                        {
                            height = item.DefaultDockHeight + diff.Y;
                        }
                        if (height < 0.0)
                        {
                            height = 0.0;
                        }
                        else
                        {
                            double maxHeight = this._DraggedSplitter.FindMaxResize();
                            if (height > maxHeight)
                            {
                                height = maxHeight;
                            }
                        }
                        item.DefaultDockHeight = height;
                    }
                }
                using (List<DockManagerItem>.Enumerator enumerator = this._DraggedSplitter.UnresizedItems.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        DockManagerItem item = enumerator.Current;
                        item.ClearValue(DockManagerItem.DefaultDockHeightProperty);
                    }
                    // Leaving here keeps the width branch below from also running for a vertical
                    // splitter.
                    return;
                }
            }
            foreach (DockManagerItem item in this._DraggedSplitter.ResizeItems)
            {
                double width = 0.0;
                if (double.IsNaN(item.DefaultDockWidth))
                {
                    width = item.ActualWidth + diff.X;
                }
                else
                {
                    width = item.DefaultDockWidth + diff.X;
                }
                if (width < 0.0)
                {
                    width = 0.0;
                }
                else
                {
                    double maxWidth = this._DraggedSplitter.FindMaxResize();
                    if (width > maxWidth)
                    {
                        width = maxWidth;
                    }
                }
                item.DefaultDockWidth = width;
            }
            foreach (DockManagerItem item in this._DraggedSplitter.UnresizedItems)
            {
                item.ClearValue(DockManagerItem.DefaultDockWidthProperty);
            }
        }

        /// <summary>
        /// The first splitter containing the press point is remembered along with the point, and
        /// the mouse is captured so later moves reach this panel even outside the splitter. During
        /// an item drag the list is empty, so nothing starts.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Point position = e.GetPosition(this);
            foreach (SplitterInfo splitterInfo in this._Splitters)
            {
                if (splitterInfo.Fill.Contains(position))
                {
                    if (splitterInfo.Direction == SplitterResizeDirection.LeftRight)
                    {
                        this.Cursor = Cursors.SizeWE;
                    }
                    else
                    {
                        this.Cursor = Cursors.SizeNS;
                    }
                    this._CapturePt = position;
                    this._DraggedSplitter = splitterInfo;
                    base.CaptureMouse();
                    return;
                }
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (base.IsMouseCaptured)
            {
                // Releasing capture ends the resize; OnMouseMove goes back to cursor updates only.
                base.ReleaseMouseCapture();
            }
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            foreach (SplitterInfo splitterInfo in this._Splitters)
            {
                // Drawn as part of the panel's own content, beneath the children, so the splitters
                // show in the gaps that arrange leaves between panes and rows.
                dc.DrawRectangle(Brushes.LightBlue, new Pen(Brushes.Black, 1.0), splitterInfo.Fill);
            }
        }
        /// <summary>
        /// Used both as the gap between panes and rows in measure and arrange and as the thickness
        /// of each splitter rectangle.
        /// </summary>
        private double splitterSize = 4;
        /// <summary>
        /// The item the last drag preview hovered, reported to the DockManager as the previous
        /// target on the next preview.
        /// </summary>
        private DockManagerItem _PreviousDraggedOverItem;
        /// <summary>
        /// Last mouse position during a splitter resize, in this panel's coordinates.
        /// </summary>
        private Point _CapturePt;
        private SplitterInfo _DraggedSplitter;
        /// <summary>
        /// Rebuilt by every measure pass. Arrange, drag preview and tab lookup read it as that pass
        /// left it.
        /// </summary>
        private List<SortedDockItem> _sortedItems;
        /// <summary>
        /// The entry hovered at the last drag preview; its Item becomes the drop target when the
        /// drag ends.
        /// </summary>
        private SortedDockItem _DragOverItem;
        private Boolean _IsDraggingItem;
        /// <summary>
        /// Splitter rectangles from the last measure pass, hit-tested by the mouse handlers and
        /// painted in OnRender.
        /// </summary>
        private List<SplitterInfo> _Splitters;	}
}
