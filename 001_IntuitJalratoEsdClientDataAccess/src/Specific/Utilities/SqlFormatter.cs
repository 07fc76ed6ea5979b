using System;
using System.Globalization;

namespace Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities
{
    /// <summary>
    /// Utility for formatting SQL queries.
    /// </summary>
    public static class SqlFormatter
    {
        private const string NULL_STRING = "NULL";
        private const string TRUE_STRING = "1";
        private const string FALSE_STRING = "0";
        /// <summary>
        /// The "zzz" offset is required. Parsing an input without an offset throws FormatException.
        /// </summary>
        private const string ISO_8601_DATE_TIME_FORMAT = "yyyy-MM-ddTHH:mm:sszzz";                  // Example: 2008-08-19T11:03:00-05:00
        /// <summary>
        /// The embedded quotes wrap the output in single quotes, for example '2008-08-19 16:03:00'.
        /// </summary>
        private const string QUERY_DATE_TIME_FORMAT = "\"'\"yyyy-MM-dd HH:mm:ss\"'\"";              // Used to escape double and single quotes

        /// <summary>
        /// Converts a ansi strings as a SQL formatted string while also escaping internal single quotes.
        /// </summary>
        /// <param name="value">Value to format.</param>
        /// <returns>Formatted string.</returns>
        public static string FormatString(string value)
        {
            if (value == null)
            {
                return NULL_STRING;
            }

            // Doubling single quotes keeps the value a single literal: O'Brien becomes 'O''Brien'.
            return string.Format("'{0}'", value.Replace("'", "''"));
        }

        /// <summary>
        /// Converts a ansi strings as a SQL formatted string while also escaping internal single quotes.
        /// </summary>
        /// <param name="value">Value to format.</param>
        /// <returns>Formatted string.</returns>
        public static string FormatNonNullableString(string value)
        {
            // Null becomes '' instead of NULL, for columns that must not hold NULL.
            return FormatString(value == null ? string.Empty : value);
        }

        /// <summary>
        /// Converts a string generated via <see cref="DateTimeOffset.ToString(string)"/> 
        /// with the exact format "yyyy-MM-ddTHH:mm:sszzz" to a string formatted specifically for SQL.
        /// </summary>
        /// <param name="value">Value to format.</param>
        /// <returns>Formatted string.</returns>
        public static string FormatIso8601DateTimeString(string value)
        {
            if (value == null)
            {
                return NULL_STRING;
            }

            // ParseExact with the invariant culture requires exactly this layout. Any other shape
            // throws FormatException.
            var date = DateTime.ParseExact(value, ISO_8601_DATE_TIME_FORMAT, DateTimeFormatInfo.InvariantInfo);
            // The value is stored in UTC: 2008-08-19T11:03:00-05:00 becomes '2008-08-19 16:03:00'.
            // Like FormatDateTime, this call uses the invariant culture.
            return date.ToUniversalTime().ToString(QUERY_DATE_TIME_FORMAT, DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Converts a nullable int to its SQL formatted string.
        /// </summary>
        /// <param name="value">Value to format.</param>
        /// <returns>Formatted string.</returns>
        public static string FormatNullableInt(int? value)
        {
            if (!value.HasValue)
            {
                return NULL_STRING;
            }

            // ToString() without a culture uses the current culture.
            return value.Value.ToString();
        }

        /// <summary>
        /// Converts a nullable float to its proper SQL formatted string.
        /// </summary>
        /// <param name="value">Value to format.</param>
        /// <returns>Formatted string.</returns>
        public static string FormatNullableFloat(float? value)
        {
            if (!value.HasValue)
            {
                return NULL_STRING;
            }

            // The invariant culture keeps "." as the decimal separator, so a value such as 1.5
            // cannot come out as 1,5 and break the SQL.
            return value.Value.ToString(NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Converts a nullable bool to its proper SQL formatted string.
        /// </summary>
        /// <param name="value">Value to format.</param>
        /// <returns>Formatted string.</returns>
        public static string FormatNullableBoolean(bool? value)
        {
            if (!value.HasValue)
            {
                return NULL_STRING;
            }

            return FormatBoolean(value.Value);
        }

        /// <summary>
        /// Converts a DateTime to its proper SQL formatted string.
        /// </summary>
        /// <param name="value">Value to format.</param>
        /// <returns>Formatted string.</returns>
        public static string FormatDateTime(DateTime value)
        {
            // The value is converted to UTC before formatting. A DateTime of Unspecified kind is
            // treated as local time.
            return value.ToUniversalTime().ToString(QUERY_DATE_TIME_FORMAT, DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Converts a nullable DateTime to its proper SQL formatted string.
        /// </summary>
        /// <param name="value">Value to format.</param>
        /// <returns>Formatted string.</returns>
        public static string FormatNullableDateTime(DateTime? value)
        {
            if (!value.HasValue)
            {
                return NULL_STRING;
            }

            return FormatDateTime(value.Value);
        }

        /// <summary>
        /// Converts a boolean to its proper SQL formatted string.
        /// </summary>
        /// <param name="value">Value to format.</param>
        /// <returns>Formatted string.</returns>
        public static string FormatBoolean(bool value)
        {
            // Booleans are written as 1 or 0 to suit bit columns.
            return value ? TRUE_STRING : FALSE_STRING;
        }

        /// <summary>
        /// Formats a <see cref="Uri"/> and escapes the necessary characters.
        /// </summary>
        /// <param name="value">Value to format.</param>
        /// <returns>Formatted string.</returns>
        public static string FormatUri(Uri value)
        {
            if (value == null)
            {
                return NULL_STRING;
            }

            return SqlFormatter.FormatString(value.ToString());
        }

        /// <summary>
        /// Parses raw SQL commands.
        /// </summary>
        public static string[] ParseCommandText(string commandText)
        {
            // This is a plain split on ';' that ignores quoting, so a semicolon inside a string
            // literal splits the statement. Empty fragments are dropped.
            return commandText.Trim().Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
