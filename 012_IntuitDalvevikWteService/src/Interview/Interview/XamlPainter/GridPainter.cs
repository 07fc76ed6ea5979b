/*
 * Paints a screen grid as a WPF Grid. It collects the grid's cells, creates one auto-height row
 * per row number and one column per column number, then paints each cell's first item with the
 * painter ControlFactory picks. Column widths given as percentages are turned into units from
 * PainterUtil.ContentWidth. For version 2 screens, a nested grid pushes its cell's width onto
 * PainterUtil for the duration of painting, which may then apply to nested percentage widths, and
 * pops it afterwards.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    /// <summary>
    /// Paints a screen grid: one WPF grid row per cell row, one column per cell column, and each
    /// cell's control painted by the painter the ControlFactory picks for it.
    /// </summary>
    public class GridPainter : IControlPainter
    {
        private readonly Screens.Grid myGrid;
        private readonly Screens.Cell myCell;

        /// <summary>
        /// Leaves the grid null, so this painter is used through PaintGrid with an explicit grid;
        /// PaintControl passes the stored grid on.
        /// </summary>
        public GridPainter(Screens.Cell cell)
            : this(null, cell)
        {
        }

        public GridPainter(Screens.Grid grid, Screens.Cell cell)
        {
            myGrid = grid;
            myCell = cell;
        }

        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            return PaintGrid(parent, myGrid);
        }

        /// <summary>
        /// A grid nested in a cell is laid out in that cell's share of the content width (version
        /// 2 screens).
        /// </summary>
        public FrameworkElement PaintGrid(FrameworkElement parent, Screens.Grid screenGrid)
        {
            Grid content = new Grid();
            PainterUtil.AddGridAttributes(content, myCell);
            PainterUtil.ShowGridLines(content);
            if (PainterUtil.ShowCells)
            {
                content.Background = new SolidColorBrush(Colors.LightBlue) { Opacity = 0.3 };
            }

            // Items that are not cells are ignored.
            List<Screens.Cell> cells = new List<Screens.Cell>();
            foreach (object item in screenGrid.ItemsList)
            {
                Screens.Cell cell = item as Screens.Cell;
                if (cell != null)
                {
                    cells.Add(cell);
                }
            }

            AddRowDefinitions(content, cells);
            AddColumnDefinitions(content, cells);

            // The push happens only for version 2 screens and a cell with a row of 0 or more, and
            // the matching pop below uses the same flag, so pushes and pops stay paired.
            bool pushed = PainterUtil.InterviewVersion == 2 && myCell.Row >= 0;
            if (pushed)
            {
                PainterUtil.PushContentWidth(myCell.Width, 0);
            }

            foreach (Screens.Cell cell in cells)
            {
                // Cells with no items are skipped, and only the first item of a cell is painted.
                if (cell.ItemsList.Count == 0)
                {
                    continue;
                }

                FrameworkElement ctl = ControlFactory.CreatePainter(cell.ItemsList[0], cell).PaintControl(content);
                // A painter that returns null adds nothing to the grid.
                if (ctl != null)
                {
                    PainterUtil.AddCellTip(ctl, cell);
                    content.Children.Add(ctl);
                }
            }

            if (pushed)
            {
                PainterUtil.PopContentWidth();
            }

            // The text alignment is applied to the whole finished grid after all its children are
            // added.
            PainterUtil.SetTextAlignment(content, 0);
            return content;
        }

        private static void AddRowDefinitions(Grid g, List<Screens.Cell> cells)
        {
            int maxRow = 0;
            foreach (Screens.Cell c in cells)
            {
                if (c.Row > maxRow)
                {
                    maxRow = c.Row;
                }
            }

            // Creates rows 0 through the highest row number, including rows no cell uses. For
            // example, cells on rows 0 and 3 give four auto rows, two of them empty.
            for (int i = 0; i <= maxRow; i++)
            {
                g.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.0, GridUnitType.Auto) });
            }
        }

        /// <summary>
        /// Columns with a width take that percentage of the content width; the others size to
        /// their content, and the last one takes what is left.
        /// </summary>
        private static void AddColumnDefinitions(Grid g, List<Screens.Cell> cells)
        {
            SortedDictionary<int, int> widths = new SortedDictionary<int, int>();
            foreach (Screens.Cell c in cells)
            {
                // A span below 2 counts as 1. Every column a cell spans is registered with width
                // 0, meaning "no percentage".
                int span = c.Span > 1 ? c.Span : 1;
                for (int col = c.Col; col < c.Col + span; col++)
                {
                    if (!widths.ContainsKey(col))
                    {
                        widths.Add(col, 0);
                    }
                }

                // Only single-column cells set a width, and a later cell in the same column
                // overwrites an earlier one's width.
                if (span == 1 && c.Width > 0)
                {
                    widths[c.Col] = c.Width;
                }
            }

            // Keys come out of the SortedDictionary in ascending order, so the last one seen is
            // the highest column; with no cells it stays -1 and no columns are created.
            int lastCol = -1;
            foreach (int col in widths.Keys)
            {
                lastCol = col;
            }

            // Also creates columns that no cell mentions. Example: ContentWidth 600 and widths {0:
            // 30, 2: 0} give column 0 a width of 180, column 1 Auto and column 2 Star. If the last
            // column has a percentage, it gets a set width and no column takes the leftover space.
            for (int col = 0; col <= lastCol; col++)
            {
                int width;
                ColumnDefinition cd = new ColumnDefinition();
                if (widths.TryGetValue(col, out width) && width > 0)
                {
                    cd.Width = new GridLength((PainterUtil.ContentWidth * width) / 100.0);
                }
                else
                {
                    cd.Width = new GridLength(1.0, col == lastCol ? GridUnitType.Star : GridUnitType.Auto);
                }

                g.ColumnDefinitions.Add(cd);
            }
        }
    }
}
