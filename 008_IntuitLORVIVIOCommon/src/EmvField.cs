using System;
using System.Globalization;

namespace Intuit.LORVIVIO.Common
{
    /// <summary>
    /// One fixed-width field of a parameter file line: its type and width, and the text read for it.
    /// </summary>
    public class EmvField
    {
        public Type FieldType { get; set; }
        public int ParsedLength { get; set; }
        public string ParsedValue { get; set; }

        /// <summary>
        /// Dates are written yyyyMMdd (blank gives null); other types convert from the text, so a
        /// number field holding letters throws.
        /// </summary>
        public object ConvertValue()
        {
            if (FieldType == typeof(DateTime))
            {
                if (ParsedValue.Length == 0)
                    return null;
                return DateTime.ParseExact(ParsedValue, "yyyyMMdd", CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(ParsedValue, FieldType, CultureInfo.InvariantCulture);
        }
    }
}
