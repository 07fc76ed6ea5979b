using System;
using System.Windows.Data;

namespace Intuit.LORVIVIO.Common
{
    /// <summary>
    /// Returns the value of the bounded property, unless it's null or empty, in which case it returns '<Empty>'
    /// The converter parameter can be used to set it to an empty string or any value you want
    /// </summary>
  public class EmptyStringToEmptyText : IValueConverter
  {
    private const string Empty = "<Empty>";
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      var val = (string)value;
      if(!String.IsNullOrEmpty(val))
          return value;

        // A converter parameter replaces the placeholder, even when it is an empty string.
        if (parameter != null)
            return parameter.ToString();

        return Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Only text equal to the shown placeholder, or to the parameter when one is given, turns
      // back into an empty string.
      if (value is string && String.Compare((string) value, parameter == null ? Empty : parameter.ToString()) == 0)
        return "";
      return value;
    }
  }
}
