/*
 * Inverts a boolean into a Visibility for WPF bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Intuit.Dalvevik.Map.ViewModel
{
    /// <summary>
    /// The opposite of BooleanToVisibilityConverter: true collapses the element, false (or null)
    /// shows it.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class NotBooleanVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a bool, such as the string "true", shows the element.
            return value is bool && (bool)value ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both Collapsed and Hidden give true; Visible or a value that is not a Visibility
            // gives false.
            return value is Visibility && (Visibility)value != Visibility.Visible;
        }
    }
}
