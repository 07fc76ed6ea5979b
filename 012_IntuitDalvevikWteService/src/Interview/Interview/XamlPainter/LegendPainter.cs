/*
 * Paints a Legend cell item as a LegendControl built from the legend, then applies the owning
 * cell's grid position and alignment through PainterUtil before returning it to the grid painter.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    public class LegendPainter : IControlPainter
    {
        private Legend myLegend;
        private Cell myCell;

        public LegendPainter(Legend legend, Cell cell)
        {
            myLegend = legend;
            myCell = cell;
        }

        #region IControlPainter Members

        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            LegendControl ctrl = new LegendControl(myLegend);

            // Grid placement is applied before alignment, both taken from the cell given to the
            // constructor.
            PainterUtil.AddGridAttributes(ctrl, myCell);
            PainterUtil.AddAlignment(ctrl, myCell);

            return ctrl;
        }

        #endregion
    }
}
