/*
 * Maps an integer binding value to Visibility: exactly 1 gives Visible and any other number gives
 * Hidden, so the element keeps its layout space. The conversion is one-way, and ConvertBack
 * returns null.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Intuit.Dalvevik.Wte.Service.Notification.ViewModel
{
    /// <summary>
    /// This is to manage the visibility of Bell Icon
    /// </summary>
    public class AlertIconVisbilityConverter : IValueConverter
    {
        public object Convert(object value, Type targettype, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a boxed int. A null or any other type throws
            // InvalidCastException.
            int val = (int)value;
            return (val == 1 ? Visibility.Visible : Visibility.Hidden);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
