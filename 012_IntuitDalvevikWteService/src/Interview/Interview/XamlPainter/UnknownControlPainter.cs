/*
 * Paints a red-bordered placeholder showing the unhandled control type's name in red text, placed
 * at the cell's grid position, so the unknown item is visible on screen.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    public class UnknownControlPainter : IControlPainter
    {
        string myType;
        Screens.Cell myCell;

        public UnknownControlPainter(string type, Screens.Cell cell)
        {
            myType = type;
            myCell = cell;
        }

        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            // The 2-unit red border and the 4-unit text margin keep the type name readable inside
            // the box.
            Border ctl = new Border {
                BorderThickness = new Thickness(2.0),
                BorderBrush = new SolidColorBrush(Colors.Red)
            };
            PainterUtil.AddGridAttributes(ctl, myCell);

            TextBlock tb = new TextBlock {
                Margin = new Thickness(4.0),
                Foreground = new SolidColorBrush(Colors.Red),
                Text = myType
            };
            ctl.Child = tb;

            return ctl;
        }
        
    }
}
