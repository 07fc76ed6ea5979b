/*
 * Two list controls built in code. DltControl asks the interview engine for a dynamic lookup
 * table's records, paints each record's first cell item next to a Delete button, and rebuilds the
 * whole list after a successful delete. FIListControl wraps a ListBox bound to its view model's
 * Items and SelectedItem and sizes it from the view model's VisibleRows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF
{
    /// <summary>
    /// A dynamic lookup table: the records the engine holds for the control, each painted from its
    /// cell, with a button that deletes it.
    /// </summary>
    public class DltControl : UserControl
    {
        private readonly int myControlId;
        private readonly StackPanel myRows = new StackPanel();

        public DltControl(Screens.DynamicLookupTable dlt, int controlId)
        {
            myControlId = controlId;
            Content = myRows;
            ShowRecords();
        }

        private void ShowRecords()
        {
            // Each call rebuilds the list from scratch, both on construction and after a delete.
            myRows.Children.Clear();
            IInterview interview = Ioc.TryResolve<IInterview>();
            // With no interview registered, or no rows returned, the control stays empty.
            ICollection<Screens.Cell> rows = interview == null ? null : interview.DynamicLookupGetRow(myControlId);
            if (rows == null)
            {
                return;
            }

            int index = 0;
            foreach (Screens.Cell row in rows)
            {
                // Copies the counter for each record so every click handler captures its own index
                // rather than the shared variable's final value.
                int recordIndex = index++;
                DockPanel line = new DockPanel();
                Button delete = new Button { Content = "Delete", Margin = new Thickness(6, 2, 0, 2), ToolTip = interview.DynamicLookupGetRecordDesc(myControlId, recordIndex) };
                delete.Click += (sender, e) =>
                {
                    // Only a delete the engine reports as done rebuilds the list. The records are
                    // re-read so every button's captured index is taken afresh.
                    if (interview.DynamicLookupDeleteRecord(myControlId, recordIndex))
                    {
                        ShowRecords();
                    }
                };
                // Delete is docked right and added first, so the painted cell added last fills the
                // remaining width.
                DockPanel.SetDock(delete, Dock.Right);
                line.Children.Add(delete);
                // Only the cell's first item is painted; an empty cell shows just the Delete
                // button.
                if (row.ItemsList.Count > 0)
                {
                    line.Children.Add(ControlFactory.CreatePainter(row.ItemsList[0], row).PaintControl(line));
                }

                myRows.Children.Add(line);
            }
        }
    }

    /// <summary>
    /// The list of financial institutions to import from; the one picked goes to the engine
    /// (FIListControlViewModel).
    /// </summary>
    public class FIListControl : UserControl
    {
        private readonly ListBox myList = new ListBox();
        private FIListControlViewModel myViewModel;

        public FIListControl()
        {
            myList.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Items"));
            // TwoWay makes the user's pick write back to the view model's SelectedItem.
            myList.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("SelectedItem") { Mode = BindingMode.TwoWay });
            Content = myList;
        }

        public FIListControlViewModel ViewModel
        {
            get
            {
                return myViewModel;
            }
            set
            {
                myViewModel = value;
                DataContext = value;
                // Each visible row gets 20 units of height. A null view model or a zero count
                // leaves the list's height to the layout.
                if (value != null && value.VisibleRows > 0)
                {
                    myList.Height = value.VisibleRows * 20;
                }
            }
        }
    }
}
