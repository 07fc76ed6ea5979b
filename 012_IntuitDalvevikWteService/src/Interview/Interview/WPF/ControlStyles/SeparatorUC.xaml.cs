/*
 * Draws a separator line whose dash pattern, thickness and colour come from a SeparatorStyle. The
 * constructor builds the XAML-defined line first, then applies the style through the Style setter,
 * which restyles myLine each time it is assigned.
 */
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter;
using System.Windows.Controls;
using System.Windows.Media;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.ControlStyles
{
    /// <summary>
    /// Interaction logic for SeparatorUC.xaml
    /// </summary>
    public partial class SeparatorUC : UserControl
    {
        SeparatorStyle myStyle;

        public SeparatorUC(SeparatorStyle style)
        {
            InitializeComponent();
            Style = style;
        }

        public SeparatorStyle Style
        {
            get
            {
                return myStyle;
            }
            set
            {
                myStyle = value;
                // A null style is stored but leaves the line as it was.
                if (null == myStyle)
                    return;
                switch (myStyle.Stroke.Kind)
                {
                    case Stroke.KindTypes.Dots:
                        myLine.StrokeDashCap = PenLineCap.Round;
                        myLine.StrokeStartLineCap = PenLineCap.Round;
                        myLine.StrokeEndLineCap = PenLineCap.Round;
                        // A zero-length dash with round caps renders as a dot, followed by a gap
                        // two stroke thicknesses long.
                        myLine.StrokeDashArray = new DoubleCollection(new double[2] { 0, 2 });
                        break;
                    case Stroke.KindTypes.Dashes:
                        myLine.StrokeDashArray = new DoubleCollection(new double[2] { 3, 2 });
                        break;
                    case Stroke.KindTypes.Solid:
                        break;
                }
                // The dash array is scaled by this thickness: a Height of 2 turns Dashes into
                // 6-unit dashes with 4-unit gaps.
                myLine.StrokeThickness = myStyle.Stroke.Height;
                myLine.Stroke = new SolidColorBrush(myStyle.Stroke.Color);
            }
        }
    }
}
