using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// Lays out DockManagerItem panes in rows through a DockManagerPanel. A pane dragged onto
    /// another is docked beside it (left, right, above, below) or, dropped on its middle, joins
    /// its tab group; the rows, row slots and tab positions are then renumbered from 0.
    /// </summary>
    public class DockManager : ItemsControl
    {
        private DockManagerItem myDraggedItem;
        private DockManagerItem myDragOverItem;
        private DockDragLocation myDropLocation;

        static DockManager()
        {
            ItemsPanelProperty.OverrideMetadata(typeof(DockManager),
                new FrameworkPropertyMetadata(new ItemsPanelTemplate(new FrameworkElementFactory(typeof(DockManagerPanel)))));
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is DockManagerItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new DockManagerItem();
        }

        public void BeginDockItemDrag(DockManagerItem item)
        {
            myDraggedItem = item;
            myDragOverItem = null;
        }

        public void UpdateDockItemDrag(UpdateDockItemDragEventArgs e)
        {
            myDragOverItem = e.DragOverItem == e.DraggedItem ? null : e.DragOverItem;
            if (myDragOverItem != null)
            {
                myDropLocation = GetDropLocation(e.DragItemRect, e.MousePos);
            }
        }

        /// <summary>
        /// Docks the dragged pane at the drop target, or at the pane last dragged over when no
        /// target is given; with neither, the pane stays where it was.
        /// </summary>
        public void EndDockItemDrag(DockManagerItem item, DockManagerItem target)
        {
            target = target ?? myDragOverItem;
            myDraggedItem = null;
            myDragOverItem = null;
            if (item == null || target == null || target == item)
            {
                return;
            }

            switch (myDropLocation)
            {
                case DockDragLocation.Tab:
                    item.Row = target.Row;
                    item.RowIndex = target.RowIndex;
                    item.TabItemIndex = target.TabItemIndex + 0.5;
                    item.IsTabSelected = true;
                    break;
                case DockDragLocation.Left:
                case DockDragLocation.Right:
                    item.Row = target.Row;
                    item.RowIndex = target.RowIndex + (myDropLocation == DockDragLocation.Left ? -0.5 : 0.5);
                    item.TabItemIndex = 0;
                    break;
                default:
                    item.Row = target.Row + (myDropLocation == DockDragLocation.Top ? -0.5 : 0.5);
                    item.RowIndex = 0;
                    item.TabItemIndex = 0;
                    break;
            }

            NormalizeIndices();
        }

        /// <summary>
        /// Renumbers Row, then RowIndex within each row, then TabItemIndex within each row slot,
        /// to 0, 1, 2... in their present order.
        /// </summary>
        public void NormalizeIndices()
        {
            List<DockManagerItem> items = Items.Cast<object>()
                .Select(i => (i as DockManagerItem) ?? ItemContainerGenerator.ContainerFromItem(i) as DockManagerItem)
                .Where(i => i != null).ToList();
            int row = 0;
            foreach (IGrouping<double, DockManagerItem> rowGroup in items.GroupBy(i => i.Row).OrderBy(g => g.Key).ToList())
            {
                int rowIndex = 0;
                foreach (IGrouping<double, DockManagerItem> slot in rowGroup.GroupBy(i => i.RowIndex).OrderBy(g => g.Key).ToList())
                {
                    int tabIndex = 0;
                    foreach (DockManagerItem item in slot.OrderBy(i => i.TabItemIndex).ToList())
                    {
                        item.Row = row;
                        item.RowIndex = rowIndex;
                        item.TabItemIndex = tabIndex++;
                    }

                    rowIndex++;
                }

                row++;
            }
        }

        /// <summary>
        /// The middle third of the target (both ways) means the tab group; elsewhere the nearest
        /// edge.
        /// </summary>
        private static DockDragLocation GetDropLocation(Rect targetRect, Point position)
        {
            if (targetRect.IsEmpty || targetRect.Width <= 0 || targetRect.Height <= 0)
            {
                return DockDragLocation.Tab;
            }

            double x = (position.X - targetRect.Left) / targetRect.Width;
            double y = (position.Y - targetRect.Top) / targetRect.Height;
            if (x > 1.0 / 3 && x < 2.0 / 3 && y > 1.0 / 3 && y < 2.0 / 3)
            {
                return DockDragLocation.Tab;
            }

            double[] distances = { x, y, 1 - x, 1 - y };
            DockDragLocation[] edges = { DockDragLocation.Left, DockDragLocation.Top, DockDragLocation.Right, DockDragLocation.Bottom };
            return edges[Array.IndexOf(distances, distances.Min())];
        }
    }
}
