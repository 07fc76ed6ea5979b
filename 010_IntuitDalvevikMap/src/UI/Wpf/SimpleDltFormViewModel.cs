/*
 * Keeps the row canvases for a SimpleDltFormControl alongside a parallel list of flags that say
 * whether each row has been shown. Rows are created empty at a fixed height, and controls are
 * added by 1-based row number. ShowRowsInRange raises RowBecameVisible for each unflagged row so
 * subscribers can fill it, then raises Scrolled once. The file also holds the two event argument
 * types and an adorner that draws a sort-direction triangle.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.ComponentModel;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Map.UI.Wpf {
    public class SimpleDltFormViewModel : ViewModelBase {
        /// <summary>
        /// Index i in myRows matches index i in myRowVisible. AddEmptyRow grows both together, and
        /// anyone who clears one must clear the other.
        /// </summary>
        ObservableCollection<Canvas> myRows;
        List<bool> myRowVisible;
        CreateDltFormRowCommand myCreateRowCommand;

        public event System.EventHandler<SimpleDltRowControlVisibleEventArgs> RowBecameVisible;

        public event System.EventHandler<SimpleDltScrolledEventArgs> Scrolled;

        public ObservableCollection<Canvas> Rows {
            get { return myRows; }
        }

        public List<bool> RowVisible {
            get { return myRowVisible; }
        }

        public SimpleDltFormViewModel(int tableIndex, int width, int height, int visibleRows, bool isHorizontal) {
            this.TableIndex = tableIndex;
            // Integer division, for example height 100 and 3 rows gives 33. A visibleRows of 0
            // throws DivideByZeroException.
            this.RowHeight = height / visibleRows;
            this.myRows = new ObservableCollection<Canvas>();
            this.myRowVisible = new List<bool>();
            this.myCreateRowCommand = new CreateDltFormRowCommand(this);
        }

        /// <summary>
        /// Grows the list until the 1-based row exists, then adds the control and flags the row.
        /// Example: with 1 row, row 3 adds 2 rows and puts the control at index 2. A row of 0 or
        /// less adds nothing.
        /// </summary>
        public void AddControl(UIElement control, int row) {
            while (row > Rows.Count) {
                AddEmptyRow();
            }
            if (row > 0) {
                int realRow = row - 1;
                this.Rows[realRow].Children.Add(control);
                SetRowVisible(row);
            }
        }

        private void SetRowVisible(int row) {
            if (row > 0 && row <= myRowVisible.Count) {
                myRowVisible[row - 1] = true;
            }
        }
        /// <summary>
        /// Rows outside 1 to Count count as visible, so ShowRowsInRange never raises events for
        /// rows that do not exist.
        /// </summary>
        private bool IsRowVisible(int row) {
            return row <= 0 || row > myRowVisible.Count || myRowVisible[row - 1];
        }

        public void AddEmptyRows(int rowCount) {
            while (rowCount > Rows.Count) {
                AddEmptyRow();
            }
        }

        public int TableIndex { get; set; }
        public int RowHeight { get; set; }

        private void AddEmptyRow() {
            Canvas row = new Canvas();
            row.Height = RowHeight;
            row.Background = new SolidColorBrush(Colors.Transparent);
            Rows.Add(row);
            this.myRowVisible.Add(false);
        }


        public CreateDltFormRowCommand CreateRowCommand {
            get { return this.myCreateRowCommand; }
        }

        /// <summary>
        /// start is a 0-based top offset, and the loop visits 1-based rows start + 1 to end; for
        /// example, start 0 and end 10 cover rows 1 to 10. Scrolled carries start and end - start,
        /// and is raised only if at least one row newly became visible.
        /// </summary>
        public void ShowRowsInRange(int start, int end) {
            bool fireEvent = false;
            for (int i = start + 1; i <= end; i++) {
                if (!IsRowVisible(i)) {
                    // The event is raised before the flag is set, so a handler that calls
                    // AddControl for this row sets the same flag first.
                    OnRowBecameVisible(new SimpleDltRowControlVisibleEventArgs(TableIndex, i));
                    SetRowVisible(i);
                    fireEvent = true;
                }
            }
            if (fireEvent) {
                if (Scrolled != null) {
                    Scrolled(this, new SimpleDltScrolledEventArgs(TableIndex, start, end - start));
                }
            }
        }

        protected virtual void OnRowBecameVisible(SimpleDltRowControlVisibleEventArgs e) {
            if (this.RowBecameVisible != null) {
                this.RowBecameVisible(this, e);
            }
        }

        /// <summary>
        /// Raises Scrolled whether or not any row changed visibility.
        /// </summary>
        internal void FireScrollEvent(int start, int end) {
            if (Scrolled != null) {
                Scrolled(this, new SimpleDltScrolledEventArgs(TableIndex, start, end - start));
            }

        }
    }

    public class SimpleDltRowControlVisibleEventArgs : EventArgs {
        public SimpleDltRowControlVisibleEventArgs(int tableIndex, int rowIndex) {
            this.DltTableIndex = tableIndex;
            this.DltRowIndex = rowIndex;
        }
        public int DltRowIndex { get; set; }
        public int DltTableIndex { get; set; }
    }

    public class SimpleDltScrolledEventArgs : EventArgs {
        public SimpleDltScrolledEventArgs(int tableIndex, int top, int visibleRows) {
            this.DltTableIndex = tableIndex;
            this.DltTopIndex = top;
            this.DltVisibleRows = visibleRows;
        }
        public int DltTableIndex { get; set; }
        public int DltTopIndex { get; set; }
        public int DltVisibleRows { get; set; }
    }

    /// <summary>
    /// Draws a 10 by 5 triangle on the adorned element: pointing up for Ascending, down otherwise.
    /// </summary>
    public class SortAdorner : Adorner {

        [Localizable(false)]
        private static readonly Geometry myDescGeometry = Geometry.Parse("M 0,0 L 10,0 L 5,5 Z");
        [Localizable(false)]
        private static readonly Geometry myAscGeometry = Geometry.Parse("M 0,5 L 10,5 L 5,0 Z");

        public Brush DrawingBrush { get; set; }

        public ListSortDirection Direction { get; private set; }

        public SortAdorner(UIElement element, ListSortDirection dir, Brush brush)
            : base(element) {
            this.Direction = dir;
            this.DrawingBrush = brush;
        }

        protected override void OnRender(DrawingContext drawingContext) {
            base.OnRender(drawingContext);
            // Elements narrower than 20 get no triangle, since it is drawn 15 pixels in from the
            // right edge.
            if (this.AdornedElement.RenderSize.Width < 20) {
                return;
            }
            // Shifts the origin to 15 from the right edge and centres the 5-high triangle
            // vertically; Pop undoes the shift.
            drawingContext.PushTransform(new TranslateTransform(this.AdornedElement.RenderSize.Width - 15, (this.AdornedElement.RenderSize.Height - 5) / 2));
            drawingContext.DrawGeometry(this.DrawingBrush, null, (this.Direction == ListSortDirection.Ascending) ? myAscGeometry : myDescGeometry);
            drawingContext.Pop();
        }
    }

}
