/*
 * View model for a form laid out as a one-column grid in which each row holds a single Canvas of
 * fixed height. Callers place UI elements on rows with AddControl, which grows the row list on
 * demand, and read a row's canvas back with GetRow. Width and height come from the constructor.
 * The column copies the width once, so later DltWidth changes do not resize it.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.ViewModel.DltHelperClass;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    [System.ComponentModel.Localizable(false)]
    public class DltFormViewModel : ViewModelBase
    {
        int myTableIndex;
        private ObservableCollection<DLTColumn> myColumns;
        private ObservableCollection<DltFormRow> myRows;
        private int myMinimumRows;
        private CreateDltFormRowCommand myCreateRowCommand;
        private RelayCommand<TestLastElement> myFocusOnAddCommand;

        public DltFormViewModel(int tableIndex, int width, int height, int visibleRows, bool isHorizontal)
        {
            myDltWidth = width;
            myDltHeight = height;
            myMinimumRows = visibleRows;
            myTableIndex = tableIndex;
            this.RowHeight = height;
            if (isHorizontal == false)
            {
                // In vertical layout the height is split across the visible rows, so height 300
                // with 4 visible rows gives 75 per row, while horizontal layout gives each row the
                // full height. Zero visible rows yields an infinite height rather than an
                // exception, since the division is on doubles.
                this.RowHeight = this.RowHeight / visibleRows;
            }
            myColumns = new ObservableCollection<DLTColumn>();
            myRows = new ObservableCollection<DltFormRow>();
            // Runs last because it reads DltWidth and adds to Columns, both set above.
            CreateDltColumn();
        }

        /// <summary>
        /// TableIndex and MinimumRows raise no change notification, unlike the dimension
        /// properties.
        /// </summary>
        public int TableIndex
        {
            get
            {
                return myTableIndex;
            }
            set
            {
                myTableIndex = value;
            }
        }

        private void CreateDltColumn()
        {
            DLTColumn canvasColumn = new DLTColumn();
            canvasColumn.ValueTemplate = "CanvasTemplate";
            canvasColumn.Width = DltWidth;
            this.Columns.Add(canvasColumn);
        }

        public void AddEmptyRow()
        {
            var newRow = new DltFormRow();
            foreach (var col in this.Columns)
            {
                // One brown, non-focusable canvas per column, sized to RowHeight at creation;
                // later RowHeight changes do not resize existing canvases.
                Canvas canv = new Canvas();
                canv.Background = new SolidColorBrush(Colors.Brown);
                canv.Focusable = false;
                canv.Height = RowHeight;
                newRow.GridItems.Add(new DLTGridItem(col, canv));
            }
            this.Rows.Add(newRow);
        }

        public void AddControl(UIElement control, int row)
        {
            // Row numbers are 1-based here: adding to row 3 of an empty form first creates three
            // rows and then uses Rows[2]. Row 0 or below fails when Rows[row - 1] is indexed.
            while (row > this.Rows.Count)
            {
                this.AddEmptyRow();
            }
            ((Canvas)this.Rows[row - 1].GridItems[0].RowControls[0]).Children.Add(control);
        }

        public Canvas GetRow(int rowIndex)
        {
            // Unlike AddControl, the index is 0-based; indexes past the last row return null,
            // while negative ones throw.
            if (rowIndex >= this.Rows.Count)
            {
                return null;
            }
            return (Canvas)this.Rows[rowIndex].GridItems[0].RowControls[0];
        }

        public ObservableCollection<DLTColumn> Columns
        {
            get
            {
                return myColumns;
            }
        }

        public ObservableCollection<DltFormRow> Rows
        {
            get
            {
                return myRows;
            }
        }

        public int MinimumRows
        {
            get
            {
                return myMinimumRows;
            }
            set
            {
                myMinimumRows = value;
            }
        }

        public CreateDltFormRowCommand CreateRowCommand
        {
            get
            {
                return myCreateRowCommand;
            }
        }

        public ICommand FocusOnAddCommand
        {
            get
            {
                if (myFocusOnAddCommand == null)
                {
                    // Created lazily on first access and reused afterwards.
                    myFocusOnAddCommand = new RelayCommand<TestLastElement>(testLast => this.ExecuteFocusOnAdd(testLast));
                }
                return myFocusOnAddCommand;
            }
        }

        /// <summary>
        /// This method will check whether sent TestLastElement.TestTextBox contains any text or not
        /// if yes, it will set the TestLastElement.LastElement flag as true indicating that this is the last element
        /// </summary>
        /// <param name="testLast"></param>
        private void ExecuteFocusOnAdd(TestLastElement testLast)
        {
            // The flag is only ever set, never cleared, so an earlier true stays true.
            if (testLast.TestTextBox.Text.Length > 0)
            {
                testLast.LastElement = true;
            }
        }
        #region Dimensions

        double myDltWidth;
        public double DltWidth
        {
            get
            {
                return myDltWidth;
            }
            set
            {
                myDltWidth = value;
                this.OnPropertyChanged("DltWidth");
            }
        }

        double myDltHeight;
        public double DltHeight
        {
            get
            {
                return myDltHeight;
            }
            set
            {
                myDltHeight = value;
                this.OnPropertyChanged("DltHeight");
            }
        }

        double myRowHeight;
        public double RowHeight
        {
            get
            {
                return myRowHeight;
            }
            set
            {
                myRowHeight = value;
                this.OnPropertyChanged("RowHeight");
            }
        }
        #endregion

    }
}
