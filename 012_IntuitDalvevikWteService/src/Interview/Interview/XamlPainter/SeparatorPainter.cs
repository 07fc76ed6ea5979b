/*
 * Paints a separator as a SeparatorUC, using the separator style named in the model. Its width is
 * either a percentage of the content width or stretched across the cell.
 */
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.ControlStyles;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using System.Windows;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    class SeparatorPainter : IControlPainter
    {
        private Separator mySeparator;
        private Cell myCell;

        public SeparatorPainter( Separator separator, Cell cell )
        {
            mySeparator = separator;
            myCell = cell;
        }

        public FrameworkElement PaintControl( FrameworkElement parent )
        {
            // An empty or unknown style name still yields a default style from GetSeparatorStyle,
            // so the control always gets a style.
            SeparatorUC separatorWpf = new SeparatorUC( 
                InterviewGraphicsStyles.Instance.GetSeparatorStyle( mySeparator.Style ) );

            PainterUtil.AddGridAttributes( separatorWpf, myCell );
            PainterUtil.AddAlignment( separatorWpf, myCell );
            int width = mySeparator.Width;
            // A positive Width is a percentage of PainterUtil.ContentWidth; for example, 50 with a
            // ContentWidth of 600 gives 300. Zero or a negative value stretches the separator
            // across the cell instead.
            if( width > 0 )
            {
                separatorWpf.Width = PainterUtil.ContentWidth * width / 100.0;
            }
            else
            {
                separatorWpf.HorizontalAlignment = HorizontalAlignment.Stretch;
            }

            return separatorWpf;
        }
    }
}
