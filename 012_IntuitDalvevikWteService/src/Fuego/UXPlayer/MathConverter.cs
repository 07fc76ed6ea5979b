using System;
using System.Windows.Data;

namespace Intuit.Dalvevik.Wte.Service.Fuego.UXPlayer
{
    /// <summary>
    /// Subtracts the value provided in ConverterParameter from the value being converted.
    /// </summary>
    /// <remarks>
    /// <para>
    /// A <see cref="MathConverter"/> is a <see cref="IValueConverter"/> which subtracts
    /// the <see cref="IValueConverter.Convert"/> value from the value provided via the value's
    /// <see cref="Binding.ConverterParameter"/> property Binding property.
    /// This is useful for DataTemplates and DataGrid ways of binding the value of an object
    /// into a control.
    /// </para>
    /// <example>
    /// Setting
    /// <code>
    /// &lt;WrapPanel Width="{Binding Path=RawColumnWidth, Converter={StaticResource mathconConverter}, ConverterParameter=-70}"&gt;
    /// </code>
    /// You'll result with WrappanelWidth = RawColumnWidht - 70
    /// </example>
    /// <para>
    /// When <see cref="Convert"/> can not cast the parameterized values, it returns the original
    /// provided value.
    /// </para>
    /// </remarks>
    public class MathConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Only parameters that contain "-" are handled. The first character is dropped, so "-70"
        /// becomes 70, which is subtracted from the value.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws NullReferenceException if no ConverterParameter is given, and likewise below
            // if value is null.
            if (parameter.ToString().Contains("-"))
            {
                // Remove(0,1) drops the first character whatever it is, so "10-5" becomes "0-5",
                // which fails to parse, and the value is returned unchanged.
                string numerical = parameter.ToString().Remove(0,1);
                double doubleValue = 0;
                double doubleParameter = 0;
                if (Double.TryParse(numerical, out doubleParameter) && (Double.TryParse(value.ToString(), out doubleValue)))
                {
                    // If the column is smaller than the width the converter subtracts from the
                    // creator could have some obscene (negative) calls. This is to make sure that
                    // when this happens the width is at least zero.
                    if (doubleValue < doubleParameter) return doubleValue;
                    // Example: value 300 with parameter "-70" gives 230. When value is less than
                    // 70, value is returned unchanged instead.
                    return doubleValue - doubleParameter;
                }
            }
            return value;
        }

        /// <summary>
        /// One-way only; the value is passed back unchanged.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        #endregion IValueConverter Members
    }
}
