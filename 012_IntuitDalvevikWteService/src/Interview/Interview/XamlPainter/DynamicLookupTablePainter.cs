/*
 * Paints a dynamic lookup table screen control by wrapping it in a WPF DltControl, built from the
 * model and its CoreControlId. That element and its cell then go to PainterUtil's grid-attribute
 * and alignment helpers.
 */
using System.Windows;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    public class DynamicLookupTablePainter:IControlPainter
    {
        Screens.DynamicLookupTable myDlt;
        Screens.Cell myCell;

        public DynamicLookupTablePainter(Screens.DynamicLookupTable dlt, Screens.Cell cell)
        {
            myDlt = dlt;
            myCell = cell;
        }

        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            DltControl dltControl = new DltControl(myDlt, myDlt.CoreControlId);

            PainterUtil.AddGridAttributes(dltControl, myCell);
            PainterUtil.AddAlignment(dltControl, myCell);        
            
            return dltControl;
        }
    }
}
