/*
 * Builds chart and table controls in code from screen definitions. Each constructor creates its
 * view model and sets it as DataContext. The legend then lays out its items through bindings,
 * while the charts and the landing table read the view model's values once and build their
 * elements from them directly. When a chart has nothing to draw, it shows its caption text
 * instead.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF
{
    /// <summary>
    /// The legend of a chart: a coloured square and the description of each category.
    /// </summary>
    public class LegendControl : UserControl
    {
        public LegendControl(Screens.Legend legend)
        {
            DataContext = new LegendViewModel(legend);
            // The item template is built with FrameworkElementFactory: a horizontal row holding a
            // 12 by 12 square filled from each item's Fill and a text block bound to Description.
            // The ItemsControl binds Items against the LegendViewModel it inherits as DataContext.
            FrameworkElementFactory line = new FrameworkElementFactory(typeof(StackPanel));
            line.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            FrameworkElementFactory square = new FrameworkElementFactory(typeof(Rectangle));
            square.SetValue(WidthProperty, 12.0);
            square.SetValue(HeightProperty, 12.0);
            square.SetValue(MarginProperty, new Thickness(0, 2, 6, 2));
            square.SetBinding(Shape.FillProperty, new Binding("Fill"));
            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding("Description"));
            line.AppendChild(square);
            line.AppendChild(text);
            ItemsControl items = new ItemsControl { ItemTemplate = new DataTemplate { VisualTree = line } };
            items.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Items"));
            Content = items;
        }
    }

    /// <summary>
    /// A column chart of the chart's values: one bar per value, as high as its share of the
    /// largest value, in the colour of its series.
    /// </summary>
    public class ColumnChart : UserControl
    {
        public ColumnChart(Screens.Chart chart)
        {
            ChartViewModel viewModel = new ChartViewModel(chart);
            DataContext = viewModel;
            Width = viewModel.ChartWidth;
            Height = viewModel.ChartHeight;
            // With no series data, only the wrapped caption is shown and no bars are built.
            if (!viewModel.HasSeriesData)
            {
                Content = new TextBlock { Text = viewModel.CaptionText, TextWrapping = TextWrapping.Wrap };
                return;
            }

            // Uses the largest absolute value, but at least 1, so the height division below never
            // divides by zero. For example, values 50, -200 and 100 on a 100-high chart give max
            // 200 and bar heights 25, 100 and 50. A negative value draws as an upward bar of its
            // magnitude.
            int max = Math.Max(1, viewModel.ColumnSeriesData.Max(p => Math.Abs(p.Value)));
            // A single-row UniformGrid gives every bar the same width across the chart.
            UniformGrid bars = new UniformGrid { Rows = 1 };
            foreach (ChartDataPoint point in viewModel.ColumnSeriesData)
            {
                // Each bar is bottom-aligned, so all bars rise from a common baseline.
                bars.Children.Add(new Rectangle
                {
                    Fill = point.CustomColor,
                    Height = viewModel.ChartHeight * Math.Abs(point.Value) / max,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    Margin = new Thickness(2, 0, 2, 0),
                    ToolTip = point.Label + " " + point.ToolTipValue
                });
            }

            Content = bars;
        }
    }

    /// <summary>
    /// A pie chart of the chart's values: one slice per value, its angle its share of the total,
    /// coloured by the chart's colour scheme.
    /// </summary>
    public class PieChart : UserControl
    {
        public PieChart(Screens.Chart chart)
        {
            ChartViewModel viewModel = new ChartViewModel(chart);
            DataContext = viewModel;
            // Uses the smaller of the chart's width and height, so the circle fits and the control
            // is square.
            double size = Math.Min(viewModel.ChartWidth, viewModel.ChartHeight);
            Width = size;
            Height = size;
            // Points from all series are merged into one pie. Zero and negative values are
            // dropped, since they cannot give a slice a positive angle.
            ChartDataPoint[] points = viewModel.ChartSeriesData.SelectMany(s => s.DataSource).Where(p => p.Value > 0).ToArray();
            double total = points.Sum(p => (double)p.Value);
            // This covers no points at all, as well as every value being dropped above.
            if (total <= 0)
            {
                Content = new TextBlock { Text = viewModel.CaptionText, TextWrapping = TextWrapping.Wrap };
                return;
            }

            Canvas canvas = new Canvas { Width = size, Height = size };
            double radius = size / 2;
            Point center = new Point(radius, radius);
            double angle = 0;
            for (int i = 0; i < points.Length; i++)
            {
                // Example: values 1, 1 and 2 give a total of 4 and sweeps of 90, 90 and 180
                // degrees.
                double sweep = 360.0 * points[i].Value / total;
                PathFigure figure = new PathFigure { StartPoint = center, IsClosed = true };
                figure.Segments.Add(new LineSegment(PointOnCircle(center, radius, angle), true));
                // The arc's end is clamped to 359.99 degrees because an arc ending at its own
                // start point draws nothing, which would happen to a single slice of 360. The
                // large-arc flag is set above 180 degrees so the arc takes the long way round.
                figure.Segments.Add(new ArcSegment(PointOnCircle(center, radius, angle + Math.Min(sweep, 359.99)), new Size(radius, radius), 0, sweep > 180, SweepDirection.Clockwise, true));
                // Colours are picked by slice index and cycle when there are more slices than
                // colours. Each scheme entry must be a string ColorConverter can read.
                string color = viewModel.ColorScheme[i % viewModel.ColorScheme.Length];
                canvas.Children.Add(new Path
                {
                    Data = new PathGeometry(new[] { figure }),
                    Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color)),
                    ToolTip = points[i].Label + " " + points[i].ToolTipValue
                });
                // The next slice starts where this one ended.
                angle += sweep;
            }

            Content = canvas;
        }

        private static Point PointOnCircle(Point center, double radius, double degrees)
        {
            // Subtracting 90 moves 0 degrees to the top, because screen y grows downward. With
            // centre (50,50) and radius 50, 0 degrees gives (50,0) and 90 degrees gives (100,50),
            // so angles run clockwise.
            double radians = (degrees - 90) * Math.PI / 180;
            return new Point(center.X + radius * Math.Cos(radians), center.Y + radius * Math.Sin(radians));
        }
    }

    /// <summary>
    /// A landing table: per row its title, last and this year's amounts and the button that visits
    /// its topic (LandingTableViewModel).
    /// </summary>
    public class LandingTableControl : UserControl
    {
        public LandingTableControl(Screens.LandingTable landingTable, int controlId)
        {
            LandingTableViewModel viewModel = new LandingTableViewModel(landingTable, controlId);
            DataContext = viewModel;
            Grid table = new Grid();
            // The star column gives titles all the width the others leave. The three auto columns
            // hold last year's amount, this year's amount and the button.
            table.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            table.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            table.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            table.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // The header row has an empty title cell, the two year captions and no button.
            AddRow(table, new TextBlock(), new TextBlock { Text = viewModel.LastYear }, new TextBlock { Text = viewModel.ThisYear }, null);
            foreach (LandingItem item in viewModel.Items)
            {
                // Every button shares VisitCommand and passes its item's Index as the parameter,
                // which tells the command which row was clicked.
                Button visit = new Button { Content = item.ActionText, Command = viewModel.VisitCommand, CommandParameter = item.Index, Margin = new Thickness(4, 2, 0, 2) };
                // A TitleObject that is already a UIElement is placed as it is; otherwise the
                // plain Title becomes wrapped text.
                UIElement title = item.TitleObject as UIElement ?? new TextBlock { Text = item.Title, TextWrapping = TextWrapping.Wrap };
                AddRow(table, title, new TextBlock { Text = item.HasLastYearColumn ? item.LastYear : string.Empty }, new TextBlock { Text = item.HasThisYearColumn ? item.ThisYear : string.Empty }, visit);
            }

            Content = table;
        }

        private static void AddRow(Grid table, UIElement title, UIElement lastYear, UIElement thisYear, UIElement action)
        {
            // The new row's index is the current row count, so rows appear in the order AddRow is
            // called.
            int row = table.RowDefinitions.Count;
            table.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            UIElement[] cells = { title, lastYear, thisYear, action };
            for (int col = 0; col < cells.Length; col++)
            {
                // A null cell leaves its column empty in this row, as the header does for the
                // button column.
                if (cells[col] == null)
                {
                    continue;
                }

                Grid.SetRow(cells[col], row);
                Grid.SetColumn(cells[col], col);
                FrameworkElement element = cells[col] as FrameworkElement;
                // Amount and button columns are right-aligned with a 10-unit gap on the left; the
                // title column keeps its own layout.
                if (element != null && col > 0)
                {
                    element.Margin = new Thickness(10, 2, 0, 2);
                    element.HorizontalAlignment = HorizontalAlignment.Right;
                }

                table.Children.Add(cells[col]);
            }
        }
    }
}
