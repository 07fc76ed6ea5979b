/*
 * One-way binding converter that upper-cases strings using the binding's culture and passes every
 * other value, including null, through unchanged. ConvertBack returns its input as is.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Intuit.Dalvevik.Map.ViewModel
{
	[ValueConversion(typeof(string), typeof(string))]
	public class UppercaseConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string strValue = value as string;

			if(strValue != null)
			{
				return strValue.ToUpper(culture);
			}

			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}
	}
}
