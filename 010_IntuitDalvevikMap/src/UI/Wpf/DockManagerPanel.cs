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
		/// Class handlers let the panel react to drag and tab events that bubble up from any
		/// DockManagerItem child, without hooking each item.
		/// </summary>
		static DockManagerPanel()
		{
            EventManager.RegisterClassHandler(typeof(DockManagerPanel), DockManagerItem.DragLocationChangedEvent, new RoutedEventHandler(OnDragLocationChangedEvent));
            EventManager.RegisterClassHandler(typeof(DockManagerPanel), DockManagerItem.IsDraggedChangedEvent, new RoutedEventHandler(OnIsDraggedChangedEvent));
            EventManager.RegisterClassHandler(typeof(DockManagerPanel), DockManagerItem.TabSelectedEvent, new RoutedEventHandler(OnTabSelectedEvent));
		}

        public DockManagerPanel()
        {
            _Splitters = new List<SplitterInfo>();
        }

        /// <summary>
        /// Fired repeatedly while a pane is dragged; the original source is always the dragged
        /// item.
        /// </summary>
        private static void OnDragLocationChangedEvent(object sender, RoutedEventArgs e)
        {
            DockManagerItem originalSource = (DockManagerItem)e.OriginalSource;
            ((DockManagerPanel)sender).HandleDragPreview(originalSource);
        }

        /// <summary>
        /// On drag start, splitters are dropped, so none can be hit or drawn during the drag. On
        /// drag end, the drop target is passed, or null when there is none.
        /// </summary>
        private static void OnIsDraggedChangedEvent(Object sender, RoutedEventArgs e)
        {
            DockManagerPanel panel = (DockManagerPanel)sender;
            DockManagerItem item = (DockManagerItem)e.OriginalSource;
            DockManager dock = (DockManager)ItemsControl.GetItemsOwner(panel);
            if (item.IsDragged)
            {
                panel._IsDraggingItem = true;
                panel._Splitters.Clear();
                panel._PreviousDraggedOverItem = null;
                dock.BeginDockItemDrag(item);
                panel.InvalidateVisual();
            }
            else
            {
                dock.EndDockItemDrag(item, (panel._DragOverItem == null) ? null : panel._DragOverItem.Item);
                panel._DragOverItem = null;
                panel._IsDraggingItem = false;
                panel.InvalidateVisual();
            }
        }

        /// <summary>
        /// Redraws so the splitter rectangles follow changes in the child set.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            this.InvalidateVisual();
        }

        /// <summary>
        /// Returns every other pane sharing the item's Row and RowIndex, including loose panes and
        /// tab-group members. Returns an empty list, never null.
        /// </summary>
        private List<DockManagerItem> FindTabItems(DockManagerItem item)
        {
            List<DockManagerItem> list = new List<DockManagerItem>();
            foreach (SortedDockItem sortedDockItem in this._sortedItems)
            {
                if (sortedDockItem.TabItems != null && sortedDockItem.TabItems.Count > 0)
                {
                    foreach (DockManagerItem dockManagerItem in sortedDockItem.TabItems)
                    {
                        if (item != dockManagerItem && item.Row == dockManagerItem.Row && item.RowIndex == dockManagerItem.RowIndex)
                        {
                            list.Add(dockManagerItem);
                        }
                    }
                }
                else if (sortedDockItem.Item != null && sortedDockItem.Item != item && item.Row == sortedDockItem.Item.Row && item.RowIndex == sortedDockItem.Item.RowIndex)
                {
                    list.Add(sortedDockItem.Item);
                }
            }
            return list;
        }

        /// <summary>
        /// Deselects the item's siblings so that only the newly selected tab stays selected.
        /// </summary>
        private static void OnTabSelectedEvent(object sender, RoutedEventArgs e)
        {
            DockManagerPanel dockManagerPanel = (DockManagerPanel)sender;
            DockManagerItem originalSource = (DockManagerItem)e.OriginalSource;
            List<DockManagerItem> list = dockManagerPanel.FindTabItems(originalSource);
            if (list != null)
            {
                foreach (DockManagerItem dockManagerItem in list)
                {
                    dockManagerItem.IsTabSelected = false;
                }
            }
        }

        /// <summary>
        /// Reports the first pane whose last laid-out rectangle contains the pointer. When no pane
        /// is hit, reports an empty rect and a null target.
        /// </summary>
        private void HandleDragPreview(DockManagerItem draggedItem)
        {
            Point position = Mouse.GetPosition(this);
            if (this._sortedItems != null)
            {
                DockManager dockManager = (DockManager)ItemsControl.GetItemsOwner(this);
                bool flag = false;
                foreach (SortedDockItem sortedDockItem in this._sortedItems)
                {
                    Rect rect2 = new Rect(sortedDockItem.Location, sortedDockItem.ActualSize);
                    if (rect2.Contains(position))
                    {
                        flag = true;
                        dockManager.UpdateDockItemDrag(new UpdateDockItemDragEventArgs(draggedItem, rect2, this._PreviousDraggedOverItem, sortedDockItem.Item, position));
                        this._PreviousDraggedOverItem = sortedDockItem.Item;
                        this._DragOverItem = sortedDockItem;
                        break;
                    }
                }
                if (!flag)
                {
                    dockManager.UpdateDockItemDrag(new UpdateDockItemDragEventArgs(draggedItem, Rect.Empty, this._PreviousDraggedOverItem, null, position));
                    this._PreviousDraggedOverItem = null;
                    this._DragOverItem = null;
                }
            }
        }

        /// <summary>
        /// Layout relies on _sortedItems built in the last measure pass; before any measure,
        /// nothing is arranged.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            return this.ArrangeChildrenOverride(base.InternalChildren, finalSize);
        }

        /// <summary>
        /// Places docked panes row by row, moving to a new row whenever Row changes. This depends
        /// on the sort keeping each row's items together. Example with splitterSize 4: widths 100
        /// and 200 land at x 0 and 104, and the next row starts at the tallest height in the row
        /// plus 4.
        /// </summary>
        protected Size ArrangeChildrenOverride(UIElementCollection children, Size finalSize)
        {
            double x = 0.0;
            double y = 0.0;
            double rowHeight = 0.0;
            if (this._sortedItems != null)
            {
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
                            // The x cursor and row height already include the trailing splitter
                            // gap.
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
                        // All tabs of a group share one rectangle; TabOffset shifts each header
                        // right by the widths of the headers before it.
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
                                // The header is measured unconstrained so its full desired width
                                // is used in the overflow test.
                                tabItem.TabElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                                double tabRight = tabOffset - tabItem.TabElement.ActualWidth + tabItem.TabElement.DesiredSize.Width;
                                // Every tab but the last reserves MoreTabWidth for the overflow
                                // button.
                                if (i < sortedDockItem.TabItems.Count - 1)
                                {
                                    tabRight += tabItem.MoreTabWidth;
                                }
                                // The first tab too wide for the pane becomes the overflow holder
                                // with a fresh list holding itself. Later overflowing tabs are
                                // appended to that list, and their own lists are cleared.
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
                                    tabItem.IsMoreTab = false;
                                    tabItem.IsMoreTabGroup = false;
                                    tabItem.MoreTabs = null;
                                }
                            }
                        }
                        else
                        {
                            sortedDockItem.Item.IsMoreTab = false;
                            sortedDockItem.Item.IsMoreTabGroup = false;
                            sortedDockItem.Item.TabOffset = default(Thickness);
                            sortedDockItem.Item.Arrange(new Rect(location, sortedDockItem.ActualSize));
                            sortedDockItem.Location = location;
                        }
                    }
                    else
                    {
                        sortedDockItem.Item.Arrange(new Rect(sortedDockItem.DragLocation, sortedDockItem.ActualSize));
                    }
                }
            }
            return finalSize;
        }

        /// <summary>
        /// Measures one row. Fixed DockWidth is honoured for every pane except a row's only pane.
        /// If every pane is fixed, the last one is made flexible so the row still fills. Leftover
        /// width is shared equally by the flexible panes. Example: width 500 with 100, NaN, NaN
        /// gives 100, 200, 200; with 100, 150, 200 the last gets 500 - 250 = 250.
        /// </summary>
        private Size MeasureRow(double locationY, Size availableSize, IList<SortedDockItem> items)
        {
            double num = 0.0;
            int num2 = 0;
            int num3 = 0;
            bool flag = false;
            foreach (SortedDockItem sortedDockItem in items)
            {
                if (!double.IsNaN(sortedDockItem.DockWidth) && items.Count > 1)
                {
                    if (num2 + 1 < items.Count)
                    {
                        num2++;
                        num += sortedDockItem.DockWidth;
                    }
                    else
                    {
                        flag = true;
                    }
                }
                num3++;
            }
            double num4 = 0.0;
            num3 = 0;
            foreach (SortedDockItem sortedDockItem2 in items)
            {
                Size availableSize2;
                if (double.IsNaN(sortedDockItem2.DockWidth) || items.Count == 1 || (num3 == items.Count - 1 && flag))
                {
                    availableSize2 = new Size(Math.Max((availableSize.Width - num) / (double)(items.Count - num2), 0.0), availableSize.Height);
                }
                else
                {
                    availableSize2 = new Size(sortedDockItem2.DockWidth, availableSize.Height);
                }
                // Keeps the width at zero or above when fixed widths exceed the row.
                availableSize2.Width = Math.Max(availableSize2.Width, 0.0);
                if (sortedDockItem2.IsTabGroup)
                {
                    foreach (DockManagerItem dockManagerItem in sortedDockItem2.TabItems)
                    {
                        dockManagerItem.Measure(availableSize2);
                    }
                }
                else
                {
                    sortedDockItem2.Item.Measure(availableSize2);
                }
                sortedDockItem2.ActualSize = availableSize2;
                num4 += availableSize2.Width;
                // Splitters are not built while a pane is being dragged.
                if (!this.IsDraggingItem && num3 < items.Count - 1)
                {
                    SplitterInfo splitterInfo = new SplitterInfo
                    {
                        Direction = SplitterResizeDirection.LeftRight,
                        Fill = new Rect(num4, locationY, this.splitterSize, availableSize2.Height)
                    };
                    // The first splitter resizes the pane on its left. Later splitters resize the
                    // pane on their right, with the drag direction inverted.
                    if (num3 == 0)
                    {
                        splitterInfo.ResizeItems.Add(items[num3].Item);
                        splitterInfo.UnresizedItems.Add(items[num3 + 1].Item);
                    }
                    else
                    {
                        splitterInfo.InvertResize = true;
                        splitterInfo.ResizeItems.Add(items[num3 + 1].Item);
                        splitterInfo.UnresizedItems.Add(items[num3].Item);
                    }
                    this._Splitters.Add(splitterInfo);
                    num4 += this.splitterSize;
                }
                num3++;
            }
            return availableSize;
        }

        private Boolean IsDraggingItem
        {
            get { return this._IsDraggingItem; }
        }

        /// <summary>
        /// Folds consecutive sorted items that form one tab group into the first of them. Only
        /// neighbours in sort order can merge. A dragged item is never merged and never marked as a
        /// tab.
        /// </summary>
        private void ResolveTabs()
        {
            SortedDockItem sortedDockItem = null;
            DockManager dockManager = (DockManager)ItemsControl.GetItemsOwner((DependencyObject)this);
            for (int i = 0; i < this._sortedItems.Count; i++)
            {
                SortedDockItem sortedDockItem2 = this._sortedItems[i];
                if (!sortedDockItem2.IsTabGroup || sortedDockItem2.Item.IsDragged)
                {
                    sortedDockItem2.Item.IsTab = false;
                }
                if (sortedDockItem == null)
                {
                    sortedDockItem = sortedDockItem2;
                }
                else if (sortedDockItem.IsInTabGroup(sortedDockItem2))
                {
                    if (!sortedDockItem2.Item.IsDragged)
                    {
                        if (!sortedDockItem.IsTabGroup)
                        {
                            sortedDockItem.Item.IsTab = true;
                            sortedDockItem.IsTabGroup = true;
                        }
                        sortedDockItem2.Item.IsTab = true;
                        sortedDockItem.TabItems.Add(sortedDockItem2.Item);
                        // Removing the merged item and stepping i back keeps the loop on the next
                        // unvisited item.
                        this._sortedItems.RemoveAt(i);
                        i--;
                    }
                }
                else
                {
                    if (sortedDockItem.TabItems.Count > 0)
                    {
                        sortedDockItem.SetupSelectedTab();
                    }
                    else
                    {
                        sortedDockItem.Item.IsTab = false;
                    }
                    sortedDockItem = sortedDockItem2;
                }
            }
            if (sortedDockItem != null && sortedDockItem.TabItems.Count > 0)
            {
                // Only the final group's SetupSelectedTab result can trigger NormalizeIndices.
                int num = sortedDockItem.SetupSelectedTab();
                if (1 == num)
                {
                    dockManager.NormalizeIndices();
                }
            }
        }

        /// <summary>
        /// Groups docked panes into rows where Row changes. A row's desired height is the largest
        /// DockHeight among its panes. Panes that are not docked take their current RenderSize
        /// instead.
        /// </summary>
        private RowInfoCollection ResolveRows()
        {
            RowInfoCollection rowInfoCollection = new RowInfoCollection();
            int num = -1;
            double num2 = double.NaN;
            foreach (SortedDockItem sortedDockItem in this._sortedItems)
            {
                if (sortedDockItem.IsDocked)
                {
                    if (sortedDockItem.Item.Row != num2)
                    {
                        num2 = sortedDockItem.Item.Row;
                        num++;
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
                            rowInfoCollection.Rows[num].DesiredHeight = double.IsNaN(rowInfoCollection.Rows[num].DesiredHeight) ? sortedDockItem.DockHeight : Math.Max(sortedDockItem.DockHeight, rowInfoCollection.Rows[num].DesiredHeight);
                        }
                        rowInfoCollection.Rows[num].Items.Add(sortedDockItem);
                    }
                }
                else
                {
                    sortedDockItem.ActualSize = sortedDockItem.Item.RenderSize;
                }
            }
            int num3 = 0;
            foreach (RowInfo rowInfo2 in rowInfoCollection.Rows)
            {
                // The last row is forced to auto height when no earlier row is auto, so at least
                // one row always takes the remaining height.
                if (num3 + 1 == rowInfoCollection.Rows.Count && rowInfoCollection.AutoColumnCount == 0)
                {
                    rowInfo2.DesiredHeight = double.NaN;
                    rowInfoCollection.AutoColumnCount++;
                }
                else if (rowInfo2.HasHeight)
                {
                    rowInfoCollection.TotalUsedHeight += rowInfo2.DesiredHeight;
                }
                else
                {
                    rowInfo2.DesiredHeight = double.NaN;
                    rowInfoCollection.AutoColumnCount++;
                }
                num3++;
            }
            return rowInfoCollection;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return this.MeasureChildrenOverride(base.InternalChildren, availableSize);
        }

        /// <summary>
        /// Everything is rebuilt on each measure: splitters, the sorted list, tab groups and rows.
        /// Each child is cast to DockManagerItem, so a child of any other type throws here.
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
            // Sorting must come before ResolveTabs, which merges only adjacent items.
            this._sortedItems.Sort();
            this.ResolveTabs();
            RowInfoCollection rowInfoCollection = this.ResolveRows();
            int num = 0;
            int num2 = rowInfoCollection.Rows.Count - 1;
            // Reserves the gaps between rows first. Example: 3 rows with splitterSize 4 remove 8
            // from the height, never going below 0.
            availableSize.Height = Math.Max(0.0, availableSize.Height - (double)num2 * this.splitterSize);
            foreach (RowInfo row in rowInfoCollection.Rows)
            {
                Size rowAvailableSize = rowInfoCollection.GetRowAvailableSize(row, availableSize);
                int num3 = row.Items.Count - 1;
                // Reserves the splitter gaps between the panes of this row.
                rowAvailableSize.Width -= (double)num3 * this.splitterSize;
                Size size2 = this.MeasureRow(size.Height, rowAvailableSize, row.Items);
                size.Height += size2.Height;
                size.Width = Math.Max(size2.Width, size.Width);
                if (!this.IsDraggingItem && num < num2)
                {
                    SplitterInfo splitterInfo = new SplitterInfo
                    {
                        Direction = SplitterResizeDirection.UpDown,
                        Fill = new Rect(0.0, size.Height, availableSize.Width, this.splitterSize)
                    };
                    // The first row splitter resizes the top row. Later ones resize the row below,
                    // with the drag direction inverted.
                    if (num == 0)
                    {
                        foreach (SortedDockItem sortedDockItem in rowInfoCollection.Rows[num].Items)
                        {
                            splitterInfo.ResizeItems.Add(sortedDockItem.Item);
                        }
                        foreach (SortedDockItem sortedDockItem2 in rowInfoCollection.Rows[num + 1].Items)
                        {
                            splitterInfo.UnresizedItems.Add(sortedDockItem2.Item);
                        }
                    }
                    else
                    {
                        splitterInfo.InvertResize = true;
                        foreach (SortedDockItem sortedDockItem3 in rowInfoCollection.Rows[num + 1].Items)
                        {
                            splitterInfo.ResizeItems.Add(sortedDockItem3.Item);
                        }
                        foreach (SortedDockItem sortedDockItem4 in rowInfoCollection.Rows[num].Items)
                        {
                            splitterInfo.UnresizedItems.Add(sortedDockItem4.Item);
                        }
                    }
                    this._Splitters.Add(splitterInfo);
                    size.Height += this.splitterSize;
                }
                num++;
            }
            return size;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point position = e.GetPosition(this);
            // Without capture, only the cursor changes over splitters. With capture, the captured
            // splitter is being dragged.
            if (!base.IsMouseCaptured)
            {
                bool flag = false;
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
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    Cursor = null;
                    return;
                }
            }
            else
            {
                Vector diff;
                // The delta is measured from the previous move, not the press point, because
                // _CapturePt is advanced on every move.
                if (this._DraggedSplitter.InvertResize)
                {
                    diff = this._CapturePt - position;
                }
                else
                {
                    diff = position - this._CapturePt;
                }
                this._CapturePt = position;
                this.ResizePanels(diff);
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// A new size starts from DefaultDockHeight or DefaultDockWidth, or from the actual size
        /// while that is NaN. It is clamped to between 0 and FindMaxResize. Example: ActualHeight
        /// 200 and diff.Y 10 give 210. The panes on the other side lose their default size so they
        /// take the remaining space.
        /// </summary>
        private void ResizePanels(Vector diff)
        {
            if (this._DraggedSplitter.Direction == SplitterResizeDirection.UpDown)
            {
                using (List<DockManagerItem>.Enumerator enumerator = this._DraggedSplitter.ResizeItems.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        DockManagerItem dockManagerItem = enumerator.Current;
                        double num = 0.0;
                        if (double.IsNaN(dockManagerItem.DefaultDockHeight))
                        {
                            num = dockManagerItem.ActualHeight + diff.Y;
                        }
                        else
                        {
                            num = dockManagerItem.DefaultDockHeight + diff.Y;
                        }
                        if (num < 0.0)
                        {
                            num = 0.0;
                        }
                        else
                        {
                            double num2 = this._DraggedSplitter.FindMaxResize();
                            if (num > num2)
                            {
                                num = num2;
                            }
                        }
                        dockManagerItem.DefaultDockHeight = num;
                    }
                }
                using (List<DockManagerItem>.Enumerator enumerator2 = this._DraggedSplitter.UnresizedItems.GetEnumerator())
                {
                    while (enumerator2.MoveNext())
                    {
                        DockManagerItem dockManagerItem2 = enumerator2.Current;
                        dockManagerItem2.ClearValue(DockManagerItem.DefaultDockHeightProperty);
                    }
                    return;
                }
            }
            foreach (DockManagerItem dockManagerItem3 in this._DraggedSplitter.ResizeItems)
            {
                double num3 = 0.0;
                if (double.IsNaN(dockManagerItem3.DefaultDockWidth))
                {
                    num3 = dockManagerItem3.ActualWidth + diff.X;
                }
                else
                {
                    num3 = dockManagerItem3.DefaultDockWidth + diff.X;
                }
                if (num3 < 0.0)
                {
                    num3 = 0.0;
                }
                else
                {
                    double num4 = this._DraggedSplitter.FindMaxResize();
                    if (num3 > num4)
                    {
                        num3 = num4;
                    }
                }
                dockManagerItem3.DefaultDockWidth = num3;
            }
            foreach (DockManagerItem dockManagerItem4 in this._DraggedSplitter.UnresizedItems)
            {
                dockManagerItem4.ClearValue(DockManagerItem.DefaultDockWidthProperty);
            }
        }

        /// <summary>
        /// The first splitter under the pointer gets capture; a press elsewhere does nothing here.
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

        /// <summary>
        /// Releasing capture ends the splitter drag started in OnMouseLeftButtonDown.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (base.IsMouseCaptured)
            {
                base.ReleaseMouseCapture();
            }
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            // Splitters are drawn over the gaps that measure left between panes.
            foreach (SplitterInfo splitterInfo in this._Splitters)
            {
                dc.DrawRectangle(Brushes.LightBlue, new Pen(Brushes.Black, 1.0), splitterInfo.Fill);
            }
        }
        /// <summary>
        /// Gap in device-independent pixels reserved between panes and rows for each splitter.
        /// </summary>
        private double splitterSize = 4;
        private DockManagerItem _PreviousDraggedOverItem;
        private Point _CapturePt;
        private SplitterInfo _DraggedSplitter;
        private List<SortedDockItem> _sortedItems;
        private SortedDockItem _DragOverItem;
        private Boolean _IsDraggingItem;
        private List<SplitterInfo> _Splitters;	}
}
