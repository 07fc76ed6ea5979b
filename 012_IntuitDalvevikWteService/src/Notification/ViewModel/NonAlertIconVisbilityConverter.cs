/*
 * Inverse of AlertIconVisbilityConverter: any integer other than 1 gives Visible, and exactly 1
 * gives Hidden. The conversion is one-way, and ConvertBack returns null.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Intuit.Dalvevik.Wte.Service.Notification.ViewModel
{

    /// <summary>
    /// This is to handle the visibility of Bell Icon
    /// </summary>
    public class NonAlertIconVisbilityConverter : IValueConverter
    {
        public object Convert(object value, Type targettype, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a boxed int. A null or any other type throws
            // InvalidCastException.
            int val = (int)value;
            return (val != 1 ? Visibility.Visible : Visibility.Hidden);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
