// Stand-in for Infragistics.Win.UltraWinChart.UltraChart: a WinForms control that draws its data table as a pie chart with a legend.
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.Win.UltraWinChart
{
    public class UltraChart : Control, ISupportInitialize
    {
        private object myDataSource;

        public UltraChart()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public AxisAppearance Axis { get; } = new AxisAppearance();
        public BorderAppearance Border { get; } = new BorderAppearance();
        public ChartType ChartType { get; set; }
        public ColorAppearance ColorModel { get; } = new ColorAppearance();
        public ColumnLineChartAppearance ColumnLineChart { get; set; }
        public DoughnutChartAppearance DoughnutChart3D { get; set; }
        public EffectsAppearance Effects { get; } = new EffectsAppearance();
        public GanttChartAppearance GanttChart { get; set; }
        public LegendAppearance Legend { get; } = new LegendAppearance();
        public PieChartAppearance PieChart { get; set; }
        public PieChartAppearance PieChart3D { get; set; }
        public RadarChartAppearance RadarChart { get; set; }
        public SplineAreaChart3DAppearance SplineAreaChart3D { get; set; }
        public SplineChart3DAppearance SplineChart3D { get; set; }
        public TitleAppearance TitleBottom { get; } = new TitleAppearance();
        public TitleAppearance TitleTop { get; } = new TitleAppearance();
        public TooltipsAppearance Tooltips { get; } = new TooltipsAppearance();
        public View3DAppearance Transform3D { get; set; }
        public TreeMapChartAppearance TreeMapChart { get; set; }

        /// <summary>A table whose first text column labels the slices and whose first number column sizes them.</summary>
        public object DataSource
        {
            get { return myDataSource; }
            set { myDataSource = value; Invalidate(); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>The colour of slice <paramref name="index"/> of <paramref name="count"/>: the custom palette, or a step between the begin and end colours.</summary>
        public Color SliceColor(int index, int count)
        {
            if (ColorModel.ModelStyle == ColorModels.CustomSkin && ColorModel.CustomPalette != null && ColorModel.CustomPalette.Length > 0)
            {
                return ColorModel.CustomPalette[index % ColorModel.CustomPalette.Length];
            }

            double t = count > 1 ? (double)index / (count - 1) : 0;
            Color a = ColorModel.ColorBegin, b = ColorModel.ColorEnd;
            return Color.FromArgb((int)(a.R + (b.R - a.R) * t), (int)(a.G + (b.G - a.G) * t), (int)(a.B + (b.B - a.B) * t));
        }

        /// <summary>
        /// ChartType and every appearance object except ColorModel and Legend are never read when
        /// painting, so any table is drawn as a pie with a legend, unlike UltraChart, which draws
        /// the chart type that is set.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DataTable table = DataSource as DataTable;
            if (table == null || table.Columns.Count == 0)
            {
                return;
            }

            DataColumn labels = table.Columns.Cast<DataColumn>().FirstOrDefault(c => c.DataType == typeof(string));
            DataColumn values = table.Columns.Cast<DataColumn>().FirstOrDefault(c => c.DataType != typeof(string));
            if (values == null)
            {
                return;
            }

            double[] amounts = table.Rows.Cast<DataRow>().Select(r => r.IsNull(values) ? 0 : Math.Max(0, Convert.ToDouble(r[values]))).ToArray();
            double total = amounts.Sum();
            int legendWidth = Legend.Visible ? ClientSize.Width * Math.Max(Legend.SpanPercentage, 10) / 100 : 0;
            int size = Math.Max(Math.Min(ClientSize.Width - legendWidth, ClientSize.Height) - 20, 10);
            Rectangle pie = new Rectangle(10, (ClientSize.Height - size) / 2, size, size);
            float start = 0;
            for (int i = 0; i < amounts.Length; i++)
            {
                using (Brush brush = new SolidBrush(SliceColor(i, amounts.Length)))
                {
                    float sweep = total > 0 ? (float)(360 * amounts[i] / total) : 0;
                    if (sweep > 0)
                    {
                        e.Graphics.FillPie(brush, pie, start, sweep);
                    }

                    start += sweep;
                    if (Legend.Visible)
                    {
                        int y = 10 + i * (Font.Height + 4);
                        e.Graphics.FillRectangle(brush, ClientSize.Width - legendWidth, y, 10, 10);
                        string label = labels == null ? Convert.ToString(amounts[i]) : Convert.ToString(table.Rows[i][labels]);
                        e.Graphics.DrawString(label, Font, Brushes.Black, ClientSize.Width - legendWidth + 14, y - 2);
                    }
                }
            }
        }
    }
}
