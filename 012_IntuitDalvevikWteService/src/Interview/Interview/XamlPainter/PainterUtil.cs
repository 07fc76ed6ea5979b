/*
 * Shared static helpers and state for the painters that turn screen definitions into WPF controls.
 * A painter places its control with AddGridAttributes and AddAlignment, and names it with
 * ControlName. It registers lookup names in the single name scope that SetNameScope installs, so
 * SetNameScope has to run before RegisterName or FindName do anything. Widths come from
 * DialogWidth and ContentMargin. Under interview version 2 they come instead from a stack that
 * nested content pushes and pops in matching pairs. Every field is static, so all painters, and
 * every dialog painted in turn, share the same scope, width stack, text alignment counter and
 * scale flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Markup;

using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using Grid = System.Windows.Controls.Grid;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter {
    //===============================================================
    //  Public class
    //===============================================================
    public static class PainterUtil {
        #region Fields
        static string appnsVM = "clr-namespace:Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;assembly=Intuit.Dalvevik.Wte.Service";

        /// <summary>
        /// Element that owns the current name scope. Until SetNameScope sets it, RegisterName does
        /// nothing and FindName returns null.
        /// </summary>
        static FrameworkElement nameScopeElement = null;
        /// <summary>
        /// Nested content widths for interview version 2. The top entry, when there is one, becomes
        /// ContentWidth, so each push needs a later pop.
        /// </summary>
        static Stack<double> myContentWidthStack = new Stack<double>();
        static double myInterviewDialogWidth = 772.0;
        static double myEzStepDialogWidth = 772.0;
        static double myContentMargin = 15.0;
        /// <summary>
        /// Grows on every SetTextAlignment call and is never reset here, which keeps generated
        /// alignment names distinct across grids and dialogs.
        /// </summary>
        static int myTextAlignmentIndex = 0;
        /// <summary>
        /// Lets CheckIfScaled probe only once; after the first call IsScaled stays fixed.
        /// </summary>
        static bool myCheckIfScaled = true;
        static bool myIsScaled = false;

        public static Action BuildingExternalContentCompleted;

        private static bool myBuildingExternalContent = false;
        #endregion //Fields

        #region Properties
        public static string AppNamespace {
            get { return appnsVM; }
        }

        public static bool BuildingExternalContent {
            get { return myBuildingExternalContent; }
            set {
                myBuildingExternalContent = value;
            }
        }

        public static double ZoomLevel { get; set; }

        public static bool IsScaled {
            get { return myIsScaled; }
        }
        #endregion //Properties

        #region Public Methods

        /// <summary>
        /// Reads the device transform of the element's presentation source. A horizontal factor
        /// above 1.0, such as 1.5 at 150% display scaling, marks the display as scaled. The probe
        /// flag is cleared even when the element has no source yet, so a first call made before the
        /// element is shown leaves IsScaled false from then on.
        /// </summary>
        public static void CheckIfScaled(FrameworkElement visual) {
            if (myCheckIfScaled) {
                // check to see if we scaled up
                PresentationSource source = PresentationSource.FromVisual(visual);
                if (source != null) {
                    if (source.CompositionTarget.TransformToDevice.M11 > 1.0) {
                        myIsScaled = true;
                    }
                }
                myCheckIfScaled = false;
            }
        }

        public static bool IsEasyStep { get; set; }
        public static int InterviewVersion { get; set; }
        public static bool ShowCells { get; set; }
        public static bool ShowDebugToolTips { get; set; }

        public static int ScreenWidth { get; set; }

        public static double ContentMargin {
            get { return myContentMargin; }
        }

        /// <summary>
        /// A positive ScreenWidth wins; otherwise both dialog kinds fall back to their 772 default.
        /// </summary>
        public static double DialogWidth {
            get {
                if (ScreenWidth > 0)
                    return ScreenWidth;

                return IsEasyStep ? myEzStepDialogWidth : myInterviewDialogWidth;
            }
        }

        /// <summary>
        /// With the defaults this is 772 - 15 = 757. Under interview version 2 the innermost pushed
        /// width replaces it; an empty stack or any other version gives the dialog-based value.
        /// </summary>
        public static double ContentWidth {
            get {
                double width = DialogWidth - ContentMargin;
                if (InterviewVersion == 2) {
                    if (myContentWidthStack.Count > 0) {
                        width = myContentWidthStack.Peek();
                    }
                }
                return width;
            }
        }

        /// <summary>
        /// Pushes a child width taken from the current ContentWidth, so pushes nest. From 757,
        /// PushContentWidth(50, 10) pushes 757 * 50 / 100 - 10 = 368.5, and a following
        /// PushContentWidth(0, 20) pushes 368.5 - 20 = 348.5. A width of 0 means the full parent
        /// width, and negative results are clamped to 0. Outside version 2 nothing is pushed.
        /// </summary>
        public static void PushContentWidth(int width, int padding) {
            if (InterviewVersion == 2) {
                double new_width = 0;
                if (width == 0) {
                    new_width = (ContentWidth - padding);
                }
                else {
                    new_width = ((ContentWidth * width) / 100) - padding;
                }
                if (new_width < 0)
                    new_width = 0;
                myContentWidthStack.Push(new_width);
            }
        }
        
        /// <summary>
        /// On an empty stack nothing happens, so an unmatched pop is ignored.
        /// </summary>
        public static void PopContentWidth() {
            if (myContentWidthStack.Count > 0) {
                myContentWidthStack.Pop();
            }
        }

        /// <summary>
        /// Drops every pushed width, so a new dialog starts from the dialog-based width whatever
        /// earlier painting left on the static stack.
        /// </summary>
        public static void ResetContentWidth() {
            myContentWidthStack.Clear();
        }

        /// <summary>
        /// Estimates pixel width from a character count. Up to 5 characters gives 8 per character
        /// plus 6 (3 gives 30). From 6 to 29 gives 7 per character plus 6 (10 gives 76). From 30 up
        /// gives 7 per character (40 gives 280). Zero or negative counts fall to the 8-pixel floor.
        /// </summary>
        public static double ControlWidth(int numChars) {
            double w = numChars * 7;
            if (numChars <= 5) {
                w = numChars * 8 + 6;
            }
            else if (numChars < 30) {
                w += 6;
            }
            if (w < 8) {
                w = 8;
            }
            return w;
        }

        /// <summary>
        /// List controls get ControlWidth plus 15, but never less than 27% of ContentWidth rounded
        /// down. With a content width of 757 the floor is 204, so 10 characters (76 + 15 = 91)
        /// widen to 204. PopupPainter applies the same 27% floor to its measured text.
        /// </summary>
        public static double ListControlWidth(int numChars) {
            double deflt_min = Math.Floor((ContentWidth * 27) / 100);
            double w = ControlWidth(numChars) + 15;
            if (w < deflt_min) {
                w = deflt_min;
            }
            return w;
        }

        /// <summary>
        /// Page sizes not listed here leave MinHeight as it was.
        /// </summary>
        public static void SetMinHeight(Screen inScreen, FrameworkElement element) {
            switch (inScreen.PageSize) {
            case ScreenPageSize.Small:
                element.MinHeight = 180.0;
                break;
            case ScreenPageSize.DblSmall:
                element.MinHeight = 282.0;
                break;
            case ScreenPageSize.Medium:
                element.MinHeight = 350.0;
                break;
            case ScreenPageSize.Large:
                element.MinHeight = 365.0;
                break;
            }
        }

        /// <summary>
        /// Gives the element a fresh name scope and makes it the target of later RegisterName and
        /// FindName calls, replacing any earlier scope element.
        /// </summary>
        public static void SetNameScope(FrameworkElement fe) {
            nameScopeElement = fe;
            NameScope.SetNameScope(fe, new NameScope());
        }

        /// <summary>
        /// A name repeated within the scope makes the scope throw ArgumentException. The name is
        /// logged and the exception rethrown, so painting stops there. With no scope element the
        /// call is ignored.
        /// </summary>
        public static void RegisterName(string name, object scopedObject) {
            if (nameScopeElement != null) {
                try {
                    nameScopeElement.RegisterName(name, scopedObject);
                }
                catch (System.ArgumentException e) {
                    Logger.Instance().Error("PainterUtil.RegisterName() - Duplicate name ( " + name + " ) within dialog scope: Check content radiobutton and checkbox control ids");
                    Logger.Instance().Error(e);
                    throw;
                }
            }
        }

        public static object FindName(string name) {
            if (nameScopeElement != null) {
                return nameScopeElement.FindName(name);
            }

            return null;
        }
        
        /// <summary>
        /// Only values past the WPF defaults are written: row and column above 0 and span above 1.
        /// Negative placeholders such as -1 therefore leave the element at row 0, column 0, span 1.
        /// </summary>
        public static void AddGridAttributes(UIElement element, Cell cell) {
            if (cell.Row > 0) {
                Grid.SetRow(element, cell.Row);
            }
            if (cell.Col > 0) {
                Grid.SetColumn(element, cell.Col);
            }
            if (cell.Span > 1) {
                Grid.SetColumnSpan(element, cell.Span);
            }
        }

        /// <summary>
        /// Same rule as the Cell overload, for callers that hold the numbers without a Cell.
        /// </summary>
        public static void AddGridAttributes(UIElement element, int row, int col, int span) {
            if (row > 0) {
                Grid.SetRow(element, row);
            }
            if (col > 0) {
                Grid.SetColumn(element, col);
            }
            if (span > 1) {
                Grid.SetColumnSpan(element, span);
            }
        }

        public static void ShowGridLines(Grid g) {
            if (ShowCells) {
                g.ShowGridLines = true;
            }
        }

        /// <summary>
        /// With ShowDebugToolTips off, or for an element that is not a FrameworkElement, nothing
        /// changes. Otherwise the tooltip lists the cell's row, column, span, width and alignments.
        /// </summary>
        public static void AddCellTip(UIElement element, Cell cell) {
            if (!ShowDebugToolTips) {
                return;
            }
            FrameworkElement fe = element as FrameworkElement;
            if (fe == null) {
                return;
            }
            fe.ToolTip = new ToolTip() { Content = GetCellTip(cell) };
        }

        /// <summary>
        /// Returns an empty string when debug tooltips are off.
        /// </summary>
        public static string GetCellTip(Cell cell) {
            if (!ShowDebugToolTips) {
                return "";
            }
            return String.Format("({0}, {1}) span: {2} width: {3} vA:{4} hA: {5}", cell.Row, cell.Col, cell.Span, cell.Width, cell.VAlign.ToString(), cell.HAlign.ToString());
        }

        
        /// <summary>
        /// Any horizontal value other than Center or Right becomes Left. Any vertical value other
        /// than Middle, Bottom or Fill becomes Top. Fill maps to Stretch, which SetTextAlignment
        /// later looks for.
        /// </summary>
        public static void AddAlignment(FrameworkElement element, Cell cell) {
            HorizontalAlignment hAlign = HorizontalAlignment.Left;
            switch (cell.HAlign) {
            case CellHAlign.Center:
                hAlign = HorizontalAlignment.Center;
                break;
            case CellHAlign.Right:
                hAlign = HorizontalAlignment.Right;
                break;
            }
            element.HorizontalAlignment = hAlign;

            VerticalAlignment vAlign = VerticalAlignment.Top;
            switch (cell.VAlign) {
            case CellVAlign.Middle:
                vAlign = VerticalAlignment.Center;
                break;
            case CellVAlign.Bottom:
                vAlign = VerticalAlignment.Bottom;
                break;
            case CellVAlign.Fill:
                vAlign = VerticalAlignment.Stretch;
                break;
            }
            element.VerticalAlignment = vAlign;
        }

        
        /// <summary>
        /// Negative indexes are clamped to 0, so ControlName("Popup", 12) gives Popup_12 and an
        /// index of -3 gives Popup_0.
        /// </summary>
        public static string ControlName(string baseName, int index) {
            if (index < 0) {
                index = 0;
            }
            return baseName + "_" + index;
        }
        
        /// <summary>
        /// Replaces each character that is not a letter or digit with an underscore and keeps the
        /// length, so "a-b c" becomes "a_b_c". A null name throws on the Length read.
        /// </summary>
        public static string SanitizeName(string name) {
            System.Text.StringBuilder builder = new System.Text.StringBuilder(name.Length);
            for (int i = 0; i < name.Length; i++) {
                if (!Char.IsLetterOrDigit(name, i)) {
                    builder.Append('_');
                }
                else {
                    builder.Append(name[i]);
                }
            }
            return builder.ToString();
        }

        
        /// <summary>
        /// Gives text-like children in the same grid row a shared TextAlignmentBehavior name so
        /// their text can line up across the row. The name joins a per-call counter, the core
        /// control id and the row. For example, on the third call for control 42, row 1 children
        /// are named Grid_3_42_Row_1.
        /// </summary>
        public static void SetTextAlignment(Grid g, int coreControlId) {
            myTextAlignmentIndex++;
            string gridName = "Grid_" + myTextAlignmentIndex + "_" + coreControlId;

            foreach (UIElement element in g.Children) {
                int gridRow = (int) element.GetValue(Grid.RowProperty);
                string alignName = gridName + "_Row_" + gridRow;

                FrameworkElement fe = element as FrameworkElement;

                // Text-like controls still set to Stretch, as AddAlignment leaves Fill cells,
                // switch to Top and join the row's alignment group. Controls with any other
                // vertical alignment are left alone.
                if (element is System.Windows.Controls.TextBox || element is System.Windows.Controls.CheckBox || element is System.Windows.Controls.TextBlock || element is System.Windows.Controls.ComboBox || element is System.Windows.Controls.Button || element is System.Windows.Controls.RadioButton) {
                    if (fe != null && fe.VerticalAlignment == VerticalAlignment.Stretch) {
                        fe.VerticalAlignment = VerticalAlignment.Top;
                        TextAlignmentBehavior.SetName(element, alignName);
                    }
                }
                else if (element is System.Windows.Controls.Image) {
                    if (fe != null && fe.VerticalAlignment == VerticalAlignment.Stretch) {
                        fe.VerticalAlignment = VerticalAlignment.Top;
                        // Images join only when they carry a positive baseline offset to align by.
                        if ((double) element.GetValue(TextAlignmentBehavior.BaselineOffsetProperty) > 0.0) {
                            TextAlignmentBehavior.SetName(element, alignName);
                        }
                    }
                }
                else if (element is StackPanel) {
                    StackPanel sp = element as StackPanel;
                    // Radio buttons in a horizontal panel join the group whatever their vertical
                    // alignment; vertical panels are skipped.
                    if (sp != null && sp.Orientation == Orientation.Horizontal) {
                        foreach (UIElement uie in sp.Children) {
                            if (uie is System.Windows.Controls.RadioButton) {
                                TextAlignmentBehavior.SetName(uie, alignName);
                            }
                        }
                    }
                }
                else if (element is Grid) {
                    Grid nestedGrid = element as Grid;
                    if (nestedGrid != null) {
                        string tag = nestedGrid.Tag as string;
                        // Only nested grids tagged RIGHT are searched, one level deep, with the
                        // same Stretch rule as direct children.
                        if (tag != null && tag == "RIGHT") {
                            FrameworkElement nestedElement = null;

                            foreach (UIElement uie in nestedGrid.Children) {
                                if (uie is System.Windows.Controls.TextBox || uie is System.Windows.Controls.CheckBox || uie is System.Windows.Controls.TextBlock || uie is System.Windows.Controls.ComboBox || uie is System.Windows.Controls.Button || uie is System.Windows.Controls.RadioButton) {
                                    nestedElement = uie as FrameworkElement;
                                    if (nestedElement != null && nestedElement.VerticalAlignment == VerticalAlignment.Stretch) {
                                        nestedElement.VerticalAlignment = VerticalAlignment.Top;
                                        TextAlignmentBehavior.SetName(uie, alignName);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks only at Grid children of the panel. The search for TogglePanel-tagged grids starts
        /// one level below each of them.
        /// </summary>
        public static void SetTogglePanelBindings(StackPanel sp) {
            foreach (UIElement element in sp.Children) {
                if (element is Grid) {
                    SetTogglePanelGridBindingsInGrid(element as Grid);
                }
            }
        }

        private static void SetTogglePanelGridBindingsInGrid(Grid g) {
            foreach (UIElement element in g.Children) {
                if (element is Grid) {
                    Grid nestedGrid = element as Grid;
                    // A grid tagged with a TogglePanel is bound, and the search also continues
                    // into it, so toggle panels nested in toggle panels are bound too.
                    if (nestedGrid != null && nestedGrid.Tag != null && nestedGrid.Tag is TogglePanel) {
                        TogglePanelPainter.BindTogglePanel(nestedGrid);
                    }

                    SetTogglePanelGridBindingsInGrid(nestedGrid);
                }
            }
        }


        #endregion //Public Methods
    }
}
