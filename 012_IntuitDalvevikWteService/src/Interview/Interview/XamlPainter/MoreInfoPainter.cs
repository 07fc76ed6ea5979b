/*
 * Paints a MoreInfo cell item as a TextBlock placed by the cell's grid position and alignment; the
 * TextBlock always starts with empty text, and the MoreInfo object kept by the constructor is not
 * read while painting.
 */
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using TextBlock = System.Windows.Controls.TextBlock;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    public class MoreInfoPainter : IControlPainter
    {
        private MoreInfo myMoreInfo;
        private Cell myCell;

        public MoreInfoPainter(MoreInfo moreInfo, Cell cell)
        {
            myMoreInfo = moreInfo;
            myCell = cell;
        }

        #region IControlPainter Members

        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            TextBlock moreInfo = new TextBlock();

            PainterUtil.AddGridAttributes(moreInfo, myCell);

            PainterUtil.AddAlignment(moreInfo, myCell);

            moreInfo.Text = "";

            return moreInfo;
        } 

        #endregion
    }
}
