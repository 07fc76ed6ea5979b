/*
 * Formats string or double values as currency for WPF bindings and parses currency text back,
 * yielding a number string or a double to match the binding target; any other input gives an empty
 * string or null.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Intuit.Dalvevik.Wte.Service.DeductionValuation.ViewModel
{
	public class DollarConverter : IValueConverter
	{
		public object Convert(object value, Type targetType,
			object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is string)
			{
				if (!string.IsNullOrEmpty((string)value))
				{
					return string.Format("{0:C}", System.Convert.ToDouble((string)value));
				}
			}
			else if (value is double)
			{
				return string.Format("{0:C}", (double)value);
			}
			return "";
		}

		public object ConvertBack(object value, Type targetType,
			object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is string)
			{
				if (!string.IsNullOrEmpty((string)value) && targetType == typeof(string))
				{
					double d = 0.0;
					// A failed parse leaves 0: under en-US, "$1,234.50" gives "1234.5" and "abc"
					// gives "0".
					double.TryParse((string)value, NumberStyles.Currency, CultureInfo.CurrentCulture, out d);
					return d.ToString();
				}
				else if (targetType == typeof(double))
				{
					double d = 0.0;
					double.TryParse((string)value, NumberStyles.Currency, CultureInfo.CurrentCulture, out d);
					return d;
				}
			}
			return null;
		}
	}
}
