// Stand-in for the appearance and style types of Infragistics.UltraChart (Resources.Appearance, Shared.Styles) that a chart's designer code sets.
using System.Collections.Generic;
using System.Drawing;

namespace Infragistics.UltraChart.Shared.Styles
{
    /// <summary>
    /// Four chart types only, while UltraChart's ChartType has many more, such as AreaChart and
    /// ScatterChart, which do not compile against this stub.
    /// </summary>
    public enum ChartType { ColumnChart, BarChart, LineChart, PieChart }
    public enum ColorModels { CustomLinear, CustomSkin }
    public enum PaintElementType { None, SolidFill, Gradient }
    public enum AxisLabelLayoutBehaviors { None, Auto }
    public enum TextOrientation { Horizontal, VerticalLeftFacing, VerticalRightFacing, Custom }
    public enum LineDrawStyle { Solid, Dash, Dot }
    public enum AxisTickStyle { Smart, Percentage, DataInterval }
    public enum LegendLocation { Left, Right, Top, Bottom }
    public enum LineCapStyle { NoAnchor, ArrowAnchor, RoundAnchor }
    public enum TooltipOverflow { None, ChartArea, ClientArea }
}

namespace Infragistics.UltraChart.Resources.Appearance
{
    using Infragistics.UltraChart.Shared.Styles;

    public class PaintElement
    {
        public PaintElementType ElementType { get; set; }
        public Color Fill { get; set; }
    }

    public class Margins
    {
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }

    public class LabelLayout
    {
        public AxisLabelLayoutBehaviors Behavior { get; set; }
    }

    public class LabelStyle
    {
        public Font Font { get; set; }
        public Color FontColor { get; set; }
        public string FormatString { get; set; }
        public StringAlignment HorizontalAlign { get; set; }
        public StringAlignment VerticalAlign { get; set; }
        public LabelLayout Layout { get; } = new LabelLayout();
        public TextOrientation Orientation { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class AxisLabelAppearance : LabelStyle
    {
        public string ItemFormatString { get; set; }
        public LabelStyle SeriesLabels { get; } = new LabelStyle();
    }

    public class GridLinesAppearance
    {
        public byte AlphaLevel { get; set; }
        public Color Color { get; set; }
        public LineDrawStyle DrawStyle { get; set; }
        public bool Visible { get; set; }
    }

    public class AxisItem
    {
        public AxisLabelAppearance Labels { get; } = new AxisLabelAppearance();
        public int LineThickness { get; set; }
        public GridLinesAppearance MajorGridLines { get; } = new GridLinesAppearance();
        public GridLinesAppearance MinorGridLines { get; } = new GridLinesAppearance();
        public double TickmarkInterval { get; set; }
        public AxisTickStyle TickmarkStyle { get; set; }
        public bool Visible { get; set; }
    }

    public class AxisAppearance
    {
        public Color BackColor { get; set; }
        public PaintElement PE { get; set; }
        public AxisItem X { get; } = new AxisItem();
        public AxisItem Y { get; } = new AxisItem();
        public AxisItem Z { get; } = new AxisItem();
        public AxisItem X2 { get; } = new AxisItem();
        public AxisItem Y2 { get; } = new AxisItem();
        public AxisItem Z2 { get; } = new AxisItem();
    }

    public class BorderAppearance
    {
        public int Thickness { get; set; }
    }

    public class ColorAppearance
    {
        public byte AlphaLevel { get; set; }
        public Color ColorBegin { get; set; }
        public Color ColorEnd { get; set; }
        public Color[] CustomPalette { get; set; }
        public ColorModels ModelStyle { get; set; }
    }

    public class ColumnAppearance
    {
        public int SeriesSpacing { get; set; }
    }

    public class ColumnLineChartAppearance
    {
        public ColumnAppearance Column { get; } = new ColumnAppearance();
    }

    /// <summary>
    /// Empty here, unlike UltraChart's class of the same name, which carries the doughnut chart's
    /// options; designer code that sets any of them will not compile.
    /// </summary>
    public class DoughnutChartAppearance
    {
    }

    /// <summary>
    /// Carries no settings here, while UltraChart's GradientEffect has properties that shape the
    /// gradient.
    /// </summary>
    public class GradientEffect
    {
    }

    public class EffectsCollection : List<object>
    {
    }

    public class EffectsAppearance
    {
        public EffectsCollection Effects { get; } = new EffectsCollection();
    }

    public class LineStyle
    {
        public LineCapStyle EndStyle { get; set; }
    }

    public class GanttChartAppearance
    {
        public PaintElement CompletePercentagesPE { get; set; }
        public PaintElement EmptyPercentagesPE { get; set; }
        public LineStyle LinkLineStyle { get; } = new LineStyle();
        public LabelStyle OwnersLabelStyle { get; } = new LabelStyle();
    }

    public class LegendAppearance
    {
        public Color BorderColor { get; set; }
        public LegendLocation Location { get; set; }
        public Margins Margins { get; } = new Margins();
        public int SpanPercentage { get; set; }
        public bool Visible { get; set; }
    }

    public class PieLabelStyle : LabelStyle
    {
        public bool LeaderLinesVisible { get; set; }
    }

    public class PieChartAppearance
    {
        public PieLabelStyle Labels { get; } = new PieLabelStyle();
        public double OthersCategoryPercent { get; set; }
    }

    public class RadarChartAppearance
    {
        public float SplineTension { get; set; }
    }

    /// <summary>
    /// Empty here, like the next class, while UltraChart's 3D spline appearances carry settings for
    /// their charts.
    /// </summary>
    public class SplineAreaChart3DAppearance
    {
    }

    public class SplineChart3DAppearance
    {
    }

    public class TitleAppearance
    {
        public Font Font { get; set; }
        public Margins Margins { get; } = new Margins();
        public bool Visible { get; set; } = true;
    }

    public class TooltipsAppearance
    {
        public Font Font { get; set; }
        public string FormatString { get; set; }
        public Color HighlightFillColor { get; set; }
        public Color HighlightOutlineColor { get; set; }
        public TooltipOverflow Overflow { get; set; }
    }

    public class View3DAppearance
    {
        public float Scale { get; set; }
        public float XRotation { get; set; }
    }

    public class TreeMapChartAppearance
    {
        public object IndexOrder { get; set; }
        public LabelStyle LabelStyle { get; } = new LabelStyle();
    }
}
