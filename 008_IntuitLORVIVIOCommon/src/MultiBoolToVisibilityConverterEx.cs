/*
 * Turns several bound values into one WPF Visibility: Visible only when every value is a boolean
 * true, otherwise Collapsed, and the "reverse" parameter swaps the two results.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
using System.Linq;

namespace Intuit.LORVIVIO.Common
{
    [SuppressMessage("DocumentationRules", "*:*")]
    public class MultiBoolToVisibilityConverterEx : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the exact string "reverse" flips the result; null or any other parameter keeps
            // the normal mapping.
            var reverse = parameter is string && (string)parameter == "reverse";

            if (values != null)
            {
                // An empty array counts as not all true, so it is hidden.
                if (values.Length == 0)
                {
                    return (reverse ? Visibility.Visible : Visibility.Collapsed);
                }
                // Null or non-bool entries count as false, so {true, "x"} gives Collapsed.
                if (values.Any(t => !(t is bool) || !((bool)t)))
                {
                    return (reverse ? Visibility.Visible : Visibility.Collapsed);
                }
                else
                {
                    return (reverse ? Visibility.Collapsed : Visibility.Visible);
                }
            }
            return (reverse ? Visibility.Visible : Visibility.Collapsed);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding can only run one way.
            throw new NotSupportedException();
        }
    }
}
