using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Intuit.Dalvevik.Map.ViewModel
{
    /// <summary>
    /// Turns an image name (with or without its extension) into the product's image of that name,
    /// looked up through ImageCache; null when there is none.
    /// </summary>
    public class FindImageConverter : IValueConverter
    {
        public BitmapImage FindImage(string imageName)
        {
            return ImageCache.SearchImage(imageName);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return FindImage(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
