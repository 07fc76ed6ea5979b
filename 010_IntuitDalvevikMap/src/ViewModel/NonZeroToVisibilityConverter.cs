/*
 * Binding converter that hides an element when a bound double equals zero and shows it otherwise;
 * the value must be a boxed double, or the cast throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Intuit.Dalvevik.Map.ViewModel
{
	[ValueConversion(typeof(Visibility), typeof(double))]
	public class NonZeroToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var number = (double)value;
			return number == 0 ? Visibility.Collapsed : Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
