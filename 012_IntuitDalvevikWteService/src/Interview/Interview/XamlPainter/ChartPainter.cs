/*
 * Builds the WPF element for a chart screen control. PaintControl picks a ColumnChart or PieChart
 * from the chart's ChartType, then hands that element and its layout cell to PainterUtil's
 * grid-attribute and alignment helpers before returning it.
 */
using System.Windows;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF;


namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    public class ChartPainter:IControlPainter
    {
        Screens.Chart myChart;
        Screens.Cell myCell;

        public ChartPainter(Screens.Chart chart, Screens.Cell cell)
        {
            myChart = chart;
            myCell = cell;
        }

        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            FrameworkElement elementChart = null;
                

            switch(myChart.ChartType)
            {
                case ChartType.COLUMN:
                    elementChart = new ColumnChart(myChart);
                break;

                case ChartType.PIE:
                    elementChart = new PieChart(myChart);
                break;

                // Any chart type other than COLUMN or PIE falls back to a column chart, so a chart
                // element is always created.
                default:
                   elementChart = new ColumnChart(myChart);
                break;
            }


            PainterUtil.AddGridAttributes(elementChart, myCell);
            PainterUtil.AddAlignment(elementChart, myCell);

            return elementChart;

        }
    }
}
