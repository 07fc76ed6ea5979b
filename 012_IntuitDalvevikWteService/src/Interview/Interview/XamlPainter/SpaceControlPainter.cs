/*
 * Paints a spacer as an empty Rectangle, 11 pixels high, placed in the spacer's grid cell.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter {
    //===============================================================
    //  Public class
    //===============================================================
    public class SpaceControlPainter : IControlPainter {
        #region Fields
        private Cell myCell;
        private Spacer mySpacer;
        #endregion //Fields
        
        #region Constructors
        public SpaceControlPainter(Spacer spacer, Cell cell) {
            myCell = cell;
            mySpacer = spacer;
        }
        #endregion //Constructors
        
        #region Public Methods
        public FrameworkElement PaintControl(FrameworkElement parent) {
            Rectangle rect = new Rectangle();
            
            PainterUtil.AddGridAttributes(rect, myCell);
            int width = mySpacer.Width;
            // The spacer width is a percentage of ContentWidth: 20 with a content width of 757
            // gives 151.4. Zero or negative gives no width, leaving only the fixed height.
            if (width > 0) {
                rect.Width = (PainterUtil.ContentWidth * width) / 100;
            }
            else {
                rect.Width = 0.0;
            }
            rect.Height = 11;

            // With ShowCells on, the spacer is tinted at 30% opacity so its extent shows while
            // checking layout.
            if (PainterUtil.ShowCells) {
                rect.Fill = new SolidColorBrush(Colors.CadetBlue){Opacity = 0.30};
            }

            return rect;
        }
        #endregion //Public Methods
    }
}
