/*
 * Builds a WPF Grid for a toggle panel and paints each of its cells into it through
 * ControlFactory. Rows and columns are sized from the cells' positions. The TogglePanel is kept in
 * the grid's Tag so that BindTogglePanel, called later once the controlling controls have names,
 * can bind the grid's Visibility to a check-style control's IsChecked or to a popup condition
 * evaluator. Panels without embedded web content are given the TogglePanelStyle resource and start
 * with a vertical scale of zero.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    public class TogglePanelPainter : IControlPainter
    {
        private readonly Screens.TogglePanel myTogglePanel;
        private readonly Screens.Cell myCell;

        public TogglePanelPainter(Screens.TogglePanel panel, Screens.Cell cell)
        {
            myTogglePanel = panel;
            myCell = cell;
        }

        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            Grid content = new Grid();
            PainterUtil.AddGridAttributes(content, myCell);
            PainterUtil.ShowGridLines(content);

            // This is for dynamic help text.
            content.Tag = myTogglePanel;

            // Debug aid: when cell display is on, the panel is tinted coral at 30% opacity.
            if (PainterUtil.ShowCells)
            {

                content.Background =
                    new SolidColorBrush(Colors.Coral) {
                        Opacity = 0.3,
                    };
            }

            AddRowDefinitions(content, myTogglePanel);
            AddColumnDefinitions(content, myTogglePanel);

            // In interview version 2, the cell width is pushed as the content width for the
            // painters of the nested cells. A nonzero cell width also caps the grid's MaxWidth at
            // the resulting ContentWidth.
            if (PainterUtil.InterviewVersion == 2)
            {
                PainterUtil.PushContentWidth(myCell.Width, 0);

                if (myCell.Width != 0)
                    content.MaxWidth = PainterUtil.ContentWidth;
            }

            foreach (Screens.Cell t in myTogglePanel.CellList)
            {
                AddCell(content, t);
            }

            PainterUtil.PopContentWidth();

            // The style and the zero ScaleY apply only when no WebHolderPanel is found in the
            // children or in nested grids. Panels holding web content are therefore rendered at
            // full height.
            if (!ContainsExternalContent(content))
            {
                Style s = content.TryFindResource("TogglePanelStyle") as Style;
                if (s != null)
                {
                    content.Style = s;
                }

                TransformGroup transformGroup = new TransformGroup();
                ScaleTransform contentScale = new ScaleTransform() {
                    ScaleY = 0.0
                };
                transformGroup.Children.Add(contentScale);
                content.RenderTransform = transformGroup;
            }

            PainterUtil.SetTextAlignment(content, myTogglePanel.CoreControlId);

            // Mark visibility changed.
            TextAlignmentBehavior.SetVisibilityChanged(content, true);

            return content;
        }

        /// <summary>
        /// Looks up the controlling element in three steps. With ControlId 12 and Condition 3, it
        /// tries "m_12", then "m_12_3" (found here, bind becomes false), then "m_12_XX". A ComboBox
        /// or ListBox found at the last name switches to popup evaluation; anything else there sets
        /// bind back to true.
        /// </summary>
        public static void BindTogglePanel(Grid g)
        {
            Screens.TogglePanel t = g.Tag as Screens.TogglePanel;
            // Grids whose Tag is not a TogglePanel are ignored, so this can be called on any Grid.
            if (t == null) return;

            bool bind = true;
            bool multi = false;
            string tName = "m_" + t.ControlId;
            object o = PainterUtil.FindName(tName);

            if (o == null)
            {
                bind = false;
                tName += "_" + t.Condition;
                o = PainterUtil.FindName(tName);
                if (o == null)
                {
                    tName = "m_" + t.ControlId + "_XX";
                    o = PainterUtil.FindName(tName);
                    if (o is ComboBox || o is ListBox)
                    {
                        multi = true;
                    }
                    else
                    {
                        bind = true;
                    }
                }
            }

            // For popups, visibility follows a PopupConditionEvaluator built from EvalType and
            // Condition. The evaluator is registered with the popup's view model so it can change
            // TogglePanelVisible. With no PopupViewModel, no binding is made.
            if (multi)
            {
                PopupViewModel pvm = null;

                ComboBox cb = o as ComboBox;
                ListBox lb = o as ListBox;
                if (cb != null && cb.DataContext != null)
                {
                    pvm = cb.DataContext as PopupViewModel;
                }
                else if (lb != null && lb.DataContext != null)
                {
                    pvm = lb.DataContext as PopupViewModel;
                }

                if (pvm != null)
                {
                    PopupConditionEvaluator pce = new PopupConditionEvaluator(t.EvalType, t.Condition);

                    BooleanToVisibilityConverter convert = new BooleanToVisibilityConverter();
                    Binding b = new Binding {
                        Source = pce,
                        Path = new PropertyPath("TogglePanelVisible"),
                        Mode = BindingMode.TwoWay,
                        Converter = convert
                    };
                    BindingOperations.SetBinding(g, UIElement.VisibilityProperty, b);

                    pvm.AddToggleEvaluator(pce);
                }
            }
            else
            {
                // The panel shows when checked for "Equal" panels found by the condition-suffixed
                // name or with a positive Condition. In every other case the inverted converter
                // shows it when unchecked; for example "Equal" with Condition 0 found at "m_12"
                // shows when unchecked.
                if ((t.EvalType == "Equal" && bind == false) ||
                   (t.EvalType == "Equal" && t.Condition > 0))
                {
                    BooleanToVisibilityConverter convert = new BooleanToVisibilityConverter();
                    Binding b = new Binding {
                        Source = o,
                        Path = new PropertyPath("IsChecked"),
                        Mode = BindingMode.TwoWay,
                        Converter = convert
                    };
                    BindingOperations.SetBinding(g, UIElement.VisibilityProperty, b);
                }
                else
                {
                    NotBooleanVisibilityConverter convert = new NotBooleanVisibilityConverter();
                    Binding b = new Binding {
                        Source = o,
                        Path = new PropertyPath("IsChecked"),
                        Mode = BindingMode.TwoWay,
                        Converter = convert
                    };
                    BindingOperations.SetBinding(g, UIElement.VisibilityProperty, b);
                }
            }
        }

        /// <summary>
        /// Depth-first search that stops at the first WebHolderPanel. Only direct children and
        /// nested Grids are searched, not other containers.
        /// </summary>
        private static bool ContainsExternalContent(Grid g)
        {
            bool retVal = false;
            foreach (UIElement ctl in g.Children)
            {
                if (ctl is Map.UI.Wpf.WebHolderPanel)
                {
                    retVal = true;
                    break;
                }

                if (ctl is Grid)
                {
                    retVal = ContainsExternalContent(ctl as Grid);
                    if (retVal) break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// A cell with one item is painted straight into the panel grid. A cell with several items
        /// gets a nested grid tagged "RIGHT" with one column per item: Auto widths, and Star for
        /// the last so it takes the remaining space.
        /// </summary>
        private void AddCell(Grid parent, Screens.Cell cell)
        {
            int cellCount = cell.ItemsList.Count;
            if (cellCount == 1)
            {
                IControlPainter painter = ControlFactory.CreatePainter(cell.ItemsList[0], cell);
                FrameworkElement ctl = painter.PaintControl(parent);
                if (ctl != null)
                {
                    parent.Children.Add(ctl);
                }
            }
            else
            {
                Grid content = new Grid() {
                    Tag = "RIGHT"
                };

                PainterUtil.AddGridAttributes(content, cell);
                for (int i = 0; i < cellCount; i++)
                {
                    ColumnDefinition cd = new ColumnDefinition();
                    if (i == cellCount - 1)
                    {
                        cd.Width = new GridLength(1.0, GridUnitType.Star);
                    }
                    else
                    {
                        cd.Width = new GridLength(1.0, GridUnitType.Auto);
                    }

                    content.ColumnDefinitions.Add(cd);
                }

                for (int i = 0; i < cellCount; i++)
                {
                    // Each item is expected to be a Cell, and only its first item is painted into
                    // column i. Items that are not Cells leave their column empty.
                    Screens.Cell tc = (cell.ItemsList as List<object>)[i] as Screens.Cell;
                    if (tc != null)
                    {
                        IControlPainter painter = ControlFactory.CreatePainter((tc.ItemsList as List<object>)[0], tc);
                        FrameworkElement ctl = painter.PaintControl(content);
                        if (ctl != null)
                        {
                            Grid.SetColumn(ctl, i);
                            content.Children.Add(ctl);
                        }
                    }
                }

                parent.Children.Add(content);
            }
        }

        /// <summary>
        /// Creates Auto rows 0 through the highest Row used. For example, rows 0 and 2 give three
        /// rows, and an empty cell list still gives one.
        /// </summary>
        private void AddRowDefinitions(Grid g, Screens.TogglePanel panel)
        {
            int maxRow = 0;
            foreach (Screens.Cell c in panel.CellList)
            {
                if (c.Row > maxRow)
                {
                    maxRow = c.Row;
                }
            }

            for (int i = 0; i < maxRow + 1; i++)
            {
                RowDefinition rd = new RowDefinition {
                    Height = new GridLength(1.0, GridUnitType.Auto)
                };
                g.RowDefinitions.Add(rd);
            }
        }

        /// <summary>
        /// One ColumnDefinition is made per distinct Col value, not per index up to the largest.
        /// Columns 0 and 3 give two definitions. The last one added is Star and the rest are Auto.
        /// </summary>
        private void AddColumnDefinitions(Grid g, Screens.TogglePanel panel)
        {
            System.Collections.Generic.Dictionary<int, int> columns = new System.Collections.Generic.Dictionary<int, int>();
            foreach (Screens.Cell t in panel.CellList)
            {
                int width = t.Width;
                if (t.ItemsList.Count > 0)
                {
                    Screens.TextBox tb = (t.ItemsList as System.Collections.Generic.List<object>)[0] as Screens.TextBox;
                    if (tb != null) width = -1;
                }

                if (columns.ContainsKey(t.Col))
                {
                    columns[t.Col] = width;
                }
                else
                {
                    columns.Add(t.Col, width);
                }
            }

            int count = 0;
            foreach (System.Collections.Generic.KeyValuePair<int, int> pair in columns)
            {
                count++;
                ColumnDefinition col = new ColumnDefinition();
                if (count == columns.Count)
                {
                    col.Width = new GridLength(1.0, GridUnitType.Star);
                }
                else
                {
                    col.Width = new GridLength(1.0, GridUnitType.Auto);
                }

                g.ColumnDefinitions.Add(col);
            }
        }
    }
}
