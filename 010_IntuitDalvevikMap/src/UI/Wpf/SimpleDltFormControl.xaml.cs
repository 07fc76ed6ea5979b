/*
 * A WPF list control whose rows are empty canvases that get their content only when they scroll
 * into view. The constructor builds a SimpleDltFormViewModel and makes it the DataContext. On
 * first load the control widens itself by one scroll bar width, shows the first page of rows, and
 * subscribes to scrolling and to changes in the vertical scroll bar's visibility. Each scroll
 * records TopVisibleRow and asks the view model to show the new range. When the scroll bar
 * appears, Line shapes on the enclosing Canvas are clipped around it. Callers address rows with
 * 1-based element indices, while Rows and RowVisible are 0-based.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Map.UI.Wpf {
    public partial class SimpleDltFormControl : UserControl {

        /// <summary>
        /// Shared by every instance and read once from SystemParameters.ScrollWidth on first
        /// construction, with 20 used when the system reports less than 5. Loaded adds it to the
        /// widths, and clipping uses it as the width of the scroll bar strip.
        /// </summary>
        static double scrollBarWidth;
        /// <summary>
        /// The control's width after Loaded has widened it; VerticalScrollBarIsChanged passes it to
        /// clipping so the strip sits at the control's right edge.
        /// </summary>
        double dltWidth;

        private SimpleDltFormViewModel viewModel;


        public SimpleDltFormControl(int tableIndex, int width, int height, int visibleRows, bool isHorizontal) {

            InitializeComponent();
            this.VisibleRows = visibleRows;
            this.viewModel = new SimpleDltFormViewModel(tableIndex, width, height, visibleRows, isHorizontal);
            this.DataContext = this.viewModel;
            this.Loaded += new RoutedEventHandler(SimpleDltFormControl_Loaded);
            this.PreviewKeyDown += new KeyEventHandler(SimpleDltFormControl_PreviewKeyDown);
            // Zero means the shared width has not been computed yet, so later instances reuse the
            // first value.
            if (scrollBarWidth == 0)
            {
                scrollBarWidth = SystemParameters.ScrollWidth;
                if (scrollBarWidth < 5)
                {
                    scrollBarWidth = 20;
                }
            }

        }

        /// <summary>
        /// Page Up and Page Down scroll the inner ScrollViewer by a page and are marked handled. If
        /// no ScrollViewer is found, the key is left to other handlers.
        /// </summary>
        void SimpleDltFormControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool pageUp = e.Key == Key.Prior || e.Key == Key.Prior;
            bool pageDown = e.Key == Key.Next || e.Key == Key.Next;
            if (pageUp || pageDown) {
                ScrollViewer scrollViewer = VisualTreeHelpers.GetDescendantStartsWithName(this.myListBox, "scrollViewer") as ScrollViewer;
                if (scrollViewer != null) {
                    if (pageUp) {
                        scrollViewer.PageUp();
                    } else {
                        scrollViewer.PageDown();
                    }
                    e.Handled = true;
                }
            }
        }

        public int VisibleRows { get; private set; }
        /// <summary>
        /// Set from the ScrollViewer's VerticalOffset truncated to int, so the code treats the
        /// offset as a 0-based row number.
        /// </summary>
        public int TopVisibleRow { get; private set; }
        public bool IsSuspended { get; set; }

        public void Suspend() {
            IsSuspended = true;
        }

        /// <summary>
        /// Resume throws away all rows and flags, rebuilds `rows` empty rows (none when rows is
        /// -1), then shows the current range. Rows past the end count as visible, so with -1 no
        /// events are raised. Example: top 4, VisibleRows 10, rows 50 raises RowBecameVisible for
        /// 1-based rows 5 to 14.
        /// </summary>
        public void Resume(int rows) {
            IsSuspended = false;
            this.ViewModel.Rows.Clear();
            this.ViewModel.RowVisible.Clear();
            if (rows != -1) {
                this.ViewModel.AddEmptyRows(rows);
            }
            this.ViewModel.ShowRowsInRange(TopVisibleRow, TopVisibleRow + VisibleRows);
        }

        /// <summary>
        /// The handler removes itself at the end, so the widening and subscriptions happen on the
        /// first load only.
        /// </summary>
        void SimpleDltFormControl_Loaded(object sender, RoutedEventArgs e) {
            ScrollViewer scrollViewer = VisualTreeHelpers.GetDescendantStartsWithName(this.myListBox, "scrollViewer") as ScrollViewer;
            if (scrollViewer != null) {
                // The ScrollViewer and the control both grow by the scroll bar width, so the
                // content area keeps its width when the bar appears.
                scrollViewer.Width += scrollBarWidth;
                this.Width += scrollBarWidth;
                dltWidth = this.Width;
                TopVisibleRow = (int)scrollViewer.VerticalOffset;
                this.viewModel.ShowRowsInRange((int)scrollViewer.VerticalOffset, (int)scrollViewer.VerticalOffset + VisibleRows);
                scrollViewer.ScrollChanged += new ScrollChangedEventHandler(scrollViewer_ScrollChanged);
                // Watching ComputedVerticalScrollBarVisibility runs VerticalScrollBarIsChanged
                // whenever the bar appears or disappears. Release removes this handler.
                DependencyPropertyDescriptor canScrollDescriptor = DependencyPropertyDescriptor.FromProperty(ScrollViewer.ComputedVerticalScrollBarVisibilityProperty, typeof(ScrollViewer));
                if (canScrollDescriptor != null) {
                    canScrollDescriptor.AddValueChanged(scrollViewer, VerticalScrollBarIsChanged);

                }


            }
            this.myListBox.UpdateLayout();

            this.Loaded -= SimpleDltFormControl_Loaded;
        }

        /// <summary>
        /// Acts only when the bar becomes visible; hiding it does not restore lines. Collects every
        /// Line under the nearest Canvas ancestor and clips them against the strip.
        /// </summary>
        void VerticalScrollBarIsChanged(object sender, EventArgs e) {
            ScrollViewer sc = sender as ScrollViewer;
            if (sc != null && sc.ComputedVerticalScrollBarVisibility == Visibility.Visible) {
                Canvas parent = VisualTreeHelpers.GetAncestorByType(myListBox, typeof(System.Windows.Controls.Canvas)) as System.Windows.Controls.Canvas;
                if (parent != null) {
                    FindVisualDescendents<System.Windows.Shapes.Line> findLine = new FindVisualDescendents<Line>();
                    List<Line> lineList = findLine.Find(parent);
                    this.ClipLinesAtScrollbar(parent, lineList, dltWidth, this.ActualHeight);
                }
            }
        }
        /// <summary>
        /// The strip is the rectangle from Canvas left + width - scrollBarWidth, at this control's
        /// top, with the given height. Example: left 100, width 220, bar 20 gives x from 300 to
        /// 320. Lines are changed in place, and only horizontal and vertical lines are considered.
        /// </summary>
        internal void ClipLinesAtScrollbar(Canvas parent, List<Line> lineList, double width, double height) {
            Canvas sbParent = parent;
            double x = Canvas.GetLeft(this);
            double y = Canvas.GetTop(this);
            Rect sbRect = new Rect(x + width - scrollBarWidth, y, scrollBarWidth, height);
            List<Line> newLines = new List<Line>();
            foreach (Line l in lineList) {
                // Only X2 is moved, so the code expects X1 to be the left end. A line that crosses
                // the strip or ends inside it is cut back to the strip's left edge.
                if (l.Y1 == l.Y2) {// horizontal line
                    if (l.Y1 >= sbRect.Top && l.Y2 <= sbRect.Bottom) {
                        if (l.X1 < sbRect.Left && l.X2 >= sbRect.Right) {
                            l.X2 = sbRect.Left;
                        } else if (l.X2 >= sbRect.Left && l.X2 <= sbRect.Right) {
                            l.X2 = sbRect.Left;
                        }
                    }
                } else if (l.X1 == l.X2) {// vertical line
                    // Vertical lines with x in (Left, Right] fall into three cases: spanning the
                    // strip, ending inside it, or starting inside it. Y1 is expected to be the
                    // upper end.
                    if (l.X1 > sbRect.Left && l.X1 <= sbRect.Right) {
                        // A line that spans the strip keeps its upper part, and a new line with
                        // the same stroke carries the part below the strip.
                        if (l.Y1 < sbRect.Top && l.Y2 > sbRect.Bottom) {
                            double tempTop = l.Y2;
                            l.Y2 = sbRect.Top;
                            Line newLine = new Line();
                            newLine.X1 = l.X1;
                            newLine.X2 = l.X2;
                            newLine.Y1 = sbRect.Bottom;
                            newLine.Y2 = tempTop;
                            newLine.StrokeThickness = l.StrokeThickness;
                            newLine.Stroke = l.Stroke;
                            newLines.Add(newLine);
                        } else if (l.Y1 < sbRect.Top && l.Y2 >= sbRect.Top && l.Y2 <= sbRect.Bottom) {
                            l.Y2 = sbRect.Top;
                        } else if (l.Y1 >= sbRect.Top && l.Y1 <= sbRect.Bottom && l.Y2 > sbRect.Bottom) {
                            l.Y1 = sbRect.Bottom;
                        }
                    }
                }
            }
            // The split-off pieces are added to the Canvas through Dispatcher.BeginInvoke at
            // Normal priority, so they appear after the current handler returns rather than while
            // the list is being walked.
            if (newLines.Count > 0) {
                parent.Dispatcher.BeginInvoke(new Action(() => {
                    foreach (Line l in newLines) {
                        sbParent.Children.Add(l);
                    }
                }), System.Windows.Threading.DispatcherPriority.Normal);
            }
        }
        /// <summary>
        /// The range uses ViewportHeight rather than VisibleRows. FireScrollEvent runs only when
        /// the vertical offset changed, and ShowRowsInRange may also raise Scrolled when rows
        /// became visible, so one scroll can produce two Scrolled events.
        /// </summary>
        void scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e) {
            ScrollViewer scrollViewer = sender as ScrollViewer;
            if (scrollViewer != null) {
                TopVisibleRow = (int)scrollViewer.VerticalOffset;
                if (this.viewModel != null) {
                    this.viewModel.ShowRowsInRange((int)scrollViewer.VerticalOffset, (int)scrollViewer.VerticalOffset + (int)scrollViewer.ViewportHeight);
                    if (e.VerticalChange != 0) {
                        this.viewModel.FireScrollEvent((int)scrollViewer.VerticalOffset, (int)scrollViewer.VerticalOffset + (int)scrollViewer.ViewportHeight);
                    }
                }
            }
            // If the focused TextBox belongs to an AdornedTextBox, its adornment button is hidden
            // when the box's top-left point lies above or below the ListBox's visible height.
            TextBox focusedElement = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(myListBox)) as TextBox;
            if (focusedElement != null) {
                foreach (FrameworkElement element in GetContainedControls()) {
                    AdornedTextBox adornedTextBox = element as AdornedTextBox;
                    if (adornedTextBox != null && adornedTextBox.InternalTextBox == focusedElement) {
                        if (myListBox != null && adornedTextBox.AdornmentButton != null) {
                            Point topPoint = focusedElement.TranslatePoint(new Point(0, 0), myListBox);
                            if (topPoint.Y < 0 || topPoint.Y >= myListBox.ActualHeight) {
                                adornedTextBox.AdornmentButton.Visibility = Visibility.Hidden;
                            } else {
                                adornedTextBox.AdornmentButton.Visibility = Visibility.Visible;
                            }
                        }
                        break;
                    }
                }
            }
            // Marked handled so the ScrollChanged event stops bubbling to any outer ScrollViewer.
            e.Handled = true;
        }

        /// <summary>
        /// Unlike Resume, no rows are re-created, so GetRow and GetTopRow need rows to be added
        /// again first.
        /// </summary>
        public void ClearControls() {
            this.ViewModel.Rows.Clear();
            this.ViewModel.RowVisible.Clear();
        }

        public void Release() {
            ScrollViewer sc = VisualTreeHelpers.GetDescendantStartsWithName(myListBox, "scrollViewer") as ScrollViewer;
            if (sc != null) {
                DependencyPropertyDescriptor canScrollDescriptor = DependencyPropertyDescriptor.FromProperty(ScrollViewer.ComputedVerticalScrollBarVisibilityProperty, typeof(ScrollViewer));
                if (canScrollDescriptor != null) {
                    canScrollDescriptor.RemoveValueChanged(sc, VerticalScrollBarIsChanged);
                }
            }
        }

        public void AddControl(UIElement control, int row) {
            this.viewModel.AddControl(control, row);
        }


        public SimpleDltFormViewModel ViewModel {
            get { return this.viewModel; }
            set { this.viewModel = value; }
        }

        /// <summary>
        /// Flattens the children of every row canvas, in row order.
        /// </summary>
        public List<FrameworkElement> GetContainedControls() {
            List<FrameworkElement> retVal = new List<FrameworkElement>();
            int rowCount = this.ViewModel.Rows.Count;
            for (int rowNum = 0; rowNum < rowCount; rowNum++) {
                foreach (FrameworkElement element in this.ViewModel.Rows[rowNum].Children) {
                    retVal.Add(element);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Strips the content from rows flagged visible that lie outside TopVisibleRow to
        /// TopVisibleRow + VisibleRows - 1. It returns the removed elements and clears their flags,
        /// so a later ShowRowsInRange raises RowBecameVisible for them again. Example: top 10 and
        /// VisibleRows 5 keep 0-based rows 10 to 14.
        /// </summary>
        public List<FrameworkElement> GetNonVisibleContainedControls() {
            List<FrameworkElement> retVal = new List<FrameworkElement>();
            int rowCount = this.ViewModel.Rows.Count;
            int bottomRow = TopVisibleRow + VisibleRows - 1;
            for (int rowNum = 0; rowNum < rowCount; rowNum++) {
                if (rowNum < TopVisibleRow || rowNum > bottomRow) {
                    if (this.ViewModel.RowVisible[rowNum]) {
                        // Focus is put on the top visible row's canvas before content is removed
                        // from the rows outside the range.
                        this.ViewModel.Rows[TopVisibleRow].Focusable = true;
                        this.ViewModel.Rows[TopVisibleRow].Focus();
                        Canvas row = this.ViewModel.Rows[rowNum];
                        foreach (FrameworkElement element in row.Children) {
                            retVal.Add(element);
                        }
                        this.ViewModel.RowVisible[rowNum] = false;
                        row.Children.Clear();
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Clamps the 0-based index to the existing rows: element 0 maps to row 0, and any element
        /// past the end maps to the last row. With no rows the index becomes -1 and the list access
        /// throws.
        /// </summary>
        public Canvas GetRow(int elementIndex) {
            // bot and GP start with row 1
            int rowIndex = elementIndex - 1;
            if (rowIndex < 0)
                rowIndex = 0;
            if (rowIndex >= this.ViewModel.Rows.Count)
                rowIndex = this.ViewModel.Rows.Count - 1;
            // ShowRowsInRange(r, r + 1) covers exactly 1-based row r + 1. This raises
            // RowBecameVisible so handlers can fill the row before it is returned.
            if (!this.ViewModel.RowVisible[rowIndex]) {
                this.ViewModel.ShowRowsInRange(rowIndex, rowIndex + 1);
            }
            return this.ViewModel.Rows[rowIndex];
        }

        public Canvas GetTopRow() {
            return this.ViewModel.Rows[TopVisibleRow];
        }
        /// <summary>
        /// Scrolls only when the row lies outside the viewport, and then puts it at the top.
        /// Example: top 10, viewport 5; element 20 gives row 19, which is outside rows 10 to 14, so
        /// the offset becomes 19.
        /// </summary>
        public void ScrollIntoView(int elementIndex) {
            ScrollViewer sc = VisualTreeHelpers.GetDescendantStartsWithName(myListBox, "scrollViewer") as ScrollViewer;
            if (sc != null) {
                // bot and GP start with row 1
                int rowIndex = elementIndex - 1;
                rowIndex = rowIndex < 0 ? 0 : rowIndex;
                if (rowIndex < TopVisibleRow || rowIndex > TopVisibleRow + sc.ViewportHeight - 1) {
                    sc.ScrollToVerticalOffset(rowIndex);
                }


            }
        }
    }
}
