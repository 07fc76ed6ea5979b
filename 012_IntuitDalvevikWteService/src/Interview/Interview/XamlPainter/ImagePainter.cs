using System.Windows;
using System.Windows.Automation;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter
{
    /// <summary>
    /// Paints a screen image from the product's images, found by name.
    /// </summary>
    public class ImagePainter : IControlPainter
    {
        private readonly Screens.Image myImage;
        private readonly Screens.Cell myCell;

        public ImagePainter(Screens.Image image, Screens.Cell cell)
        {
            myImage = image;
            myCell = cell;
        }

        public FrameworkElement PaintControl(FrameworkElement parent)
        {
            System.Windows.Controls.Image image = PaintImage(myImage.Source);
            PainterUtil.AddGridAttributes(image, myCell);
            PainterUtil.AddAlignment(image, myCell);
            return image;
        }

        /// <summary>An image not found paints empty.</summary>
        public System.Windows.Controls.Image PaintImage(string source)
        {
            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            image.Source = new FindImageConverter().FindImage(source);
            image.Stretch = System.Windows.Media.Stretch.None;
            image.SetValue(AutomationProperties.AutomationIdProperty, source ?? string.Empty);
            return image;
        }
    }
}
