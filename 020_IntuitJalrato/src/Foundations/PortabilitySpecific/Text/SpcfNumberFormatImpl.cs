/*
 * Formats numbers to text with a custom .NET numeric pattern and parses text back to double or
 * long, using the culture chosen at construction. SetPattern must be called before either Format
 * overload: it checks the pattern with ValidatePattern, derives a grouping size from it, and
 * stores both the pattern and the matching NumberFormatInfo. The parse methods ignore the pattern
 * and read text with the culture's own rules, turning a percent sign into a division by 100.
 */
using System;
using System.Globalization;
 
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Text;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Util;
 
namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Text
{
    #region SpcfNumberFormatImpl class
 
    internal class SpcfNumberFormatImpl : SpcfNumberFormat
    {
        #region Public API
 
        public SpcfNumberFormatImpl()
        {
            // Captures the culture current at construction; later changes to CurrentCulture do not
            // affect this instance.
            mLocale = CultureInfo.CurrentCulture;
        }
 
        public SpcfNumberFormatImpl(SpcfLocaleInfo localeInfo)
        {
            mLocale = SpcfLocaleInfoUtility.GetCultureInfo(localeInfo);
        }
 
        /// <summary>
        /// Returns the previously set pattern, which is null on the first call; on a validation
        /// failure the old pattern and format stay in place.
        /// </summary>
        public override string SetPattern(string pattern)
        {
            string ret = mPattern;
            SpcfParamValidator.CheckIsNotNullOrEmptyString(pattern, "pattern");
            string error = ValidatePattern(pattern);
            if (error != null)
            {
                throw new SpcfFormatException(error);
            }
            NumberFormatInfo netNumberFormat = mLocale.NumberFormat;
            int decimalDigits = -1;
            // The digit count after the last comma becomes the grouping size: "#,##0.00" has its
            // comma at 1 and period at 5, so 5 - 1 - 1 = 3; "#,####" has no period, so 6 - 1 - 1 =
            // 4.
            int comma = pattern.LastIndexOf(',');
            if (comma > 0)
            {
                int period = pattern.LastIndexOf('.');
                if (period >= 0)
                {
                    decimalDigits = period - comma - 1;
                }
                else
                {
                    decimalDigits = pattern.Length - comma - 1;
                }
            }
            if (decimalDigits > 0)
            {
                // Larger group sizes are rejected here.
                if (decimalDigits > 9)
                {
                    throw new SpcfFormatException("Pattern Numeric group size cannot be bigger than 9.");
                }
                // Clone gives a writable copy, so the culture's shared NumberFormatInfo is never
                // changed.
                netNumberFormat = (NumberFormatInfo)netNumberFormat.Clone();
                netNumberFormat.NumberGroupSizes = new int[] { decimalDigits };
            }
            mPattern = pattern;
            mNumberFormat = netNumberFormat;
            return ret;
        }
 
        /// <summary>
        /// Returns an error message, or null when the pattern has the form: optional prefix, a run
        /// of '#', '0', ',' and '.', then an optional suffix.
        /// </summary>
        private string ValidatePattern(string pattern)
        {
            // Matches only an 'E' followed entirely by zeros, such as "E00".
            if (pattern.Equals("E" + new string('0', pattern.Length - 1)))
            {
                return "Exponential notation formats are not supported.";
            }
            int i = 0;
            int currencyCount = 0;
            while (i < pattern.Length)
            {
                char c = pattern[i];
                // Letters, parentheses and the first char of the currency symbol may appear in the
                // prefix and suffix; only the first char of each culture symbol is compared.
                if (char.IsLetter(c) || c == ')' || c == '(' || c == mLocale.NumberFormat.CurrencySymbol[0])
                {
                    // ignore
                }
                else if (c == mLocale.NumberFormat.PercentSymbol[0])
                {
                    // Counts the percent symbol across prefix and suffix; two or more are rejected
                    // at the end.
                    currencyCount++;
                }
                else if (c == '#' || c == '0')
                {
                    break;
                }
                else
                {
                    return "Invalid prefix char '" + c + "' at position " + i + " in '" + pattern + "' pattern";
                }
                i++;
            }
            // The prefix loop reached the end without a '#' or '0', so there are no digit
            // placeholders.
            if (i == pattern.Length)
            {
                return "Pattern '" + pattern + "' doesn't contain the Numeric format";
            }
            bool fracUsed = false;
            bool zeroUsed = false;
            bool poundUsed = false;
            bool commaSeen = false;
            // Integer digits must be '#' before '0' ("#,##0" passes, "0#" fails) and fractional
            // digits '0' before '#' (".00#" passes, ".#0" fails).
            for (; i < pattern.Length; i++)
            {
                char c = pattern[i];
                if (c == '#')
                {
                    poundUsed = true;
                    commaSeen = false;
                    if (!fracUsed && zeroUsed)
                    {
                        return "Pattern '" + pattern + "' contains #s after the 0s in the Numeric integer format";
                    }
                }
                else if (c == '0')
                {
                    zeroUsed = true;
                    commaSeen = false;
                    if (fracUsed && poundUsed)
                    {
                        return "Pattern '" + pattern + "' contains 0s after the #s in the Numeric fractional format";
                    }
                }
                else if (c == ',')
                {
                    if (commaSeen)
                    {
                        return "Pattern '" + pattern + "' contains consecutive commas";
                    }
                    if (fracUsed)
                    {
                        return "Pattern '" + pattern + "' contains commas in the Numeric fractional format";
                    }
                    commaSeen = true;
                }
                else if (c == '.')
                {
                    if (fracUsed)
                    {
                        return "Pattern '" + pattern + "' contains multiple fractional points in the Numeric fractional format";
                    }
                    fracUsed = true;
                    poundUsed = false;
                    zeroUsed = false;
                    commaSeen = false;
                    // A period must be followed directly by a digit placeholder, so "0." and "0.,"
                    // are rejected.
                    if (i + 1 >= pattern.Length || (pattern[i + 1] != '0' && pattern[i + 1] != '#'))
                    {
                        return "Pattern '" + pattern + "' contains a fractional point not followed by a valid Numeric fractional format";
                    }
                }
                else
                {
                    break;
                }
            }
            // The suffix allows the same chars as the prefix; any other char, including a digit
            // placeholder after the suffix starts, is an error.
            for (; i < pattern.Length; i++)
            {
                char c = pattern[i];
                if (char.IsLetter(c) || c == ')' || c == '(' || c == mLocale.NumberFormat.CurrencySymbol[0])
                {
                    // ignore
                }
                else if (c == mLocale.NumberFormat.PercentSymbol[0])
                {
                    currencyCount++;
                }
                else
                {
                    return "Invalid prefix char '" + c + "' at position " + i + " in '" + pattern + "' pattern";
                }
            }
            if (currencyCount >= 2)
            {
                return "Pattern '" + pattern + "' contains multiple " + mLocale.NumberFormat.PercentSymbol + " chars";
            }
            return null;
        }
 
        public override string Format(double number)
        {
            // Both fields are set together by SetPattern, so this only fails before its first
            // successful call.
            if (mPattern == null || mNumberFormat == null)
            {
                throw new SpcfFormatException("SetPattern() has not been called to set a pattern before.");
            }
            string ret = number.ToString(mPattern, mNumberFormat);
            // Adds a leading '-' when the input is negative, or negative zero, but the formatted
            // text does not start with one, so the sign is never lost.
            if ((!(number < 0) && !SpcfMathImpl.IsNegativeZero(number)) || ret[0] == '-')
            {
                return ret;
            }
            return "-" + ret;
        }
 
        public override string Format(long number)
        {
            if (mPattern == null || mNumberFormat == null)
            {
                throw new SpcfFormatException("SetPattern() has not been called to set a pattern before.");
            }
            string ret = number.ToString(mPattern, mNumberFormat);
            // Same sign rule as the double overload; a long has no negative zero.
            if (number >= 0 || ret[0] == '-')
            {
                return ret;
            }
            return "-" + ret;
        }
 
        #endregion
 
        #region SpcfNumberFormat methods
 
        protected override double DoParseDouble(string text)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(text, "text");
            bool foundPercent = false;
            double val = 0;
            // Keeps the unaltered input for the error message, since text is changed below.
            string old = new string(text.ToCharArray());
            // Only the first occurrence of the culture's percent symbol is removed.
            int index = text.IndexOf(mLocale.NumberFormat.PercentSymbol);
            if (index > -1)
            {
                text = text.Remove(index, 1);
                foundPercent = true;
            }
            try
            {
                // Exponent notation is not allowed here, so text like "1E3" fails and is rethrown
                // as SpcfIllegalArgumentException.
                val = double.Parse(text, NumberStyles.AllowLeadingSign |
                                         NumberStyles.AllowDecimalPoint |
                                         NumberStyles.AllowThousands |
                                         NumberStyles.AllowCurrencySymbol, mLocale);
            }
            catch (Exception e)
            {
                throw new SpcfIllegalArgumentException("ParseDouble(" + old + ") failed.", e);
            }
            if (foundPercent)
            {
                // "12.5%" parses as 12.5 and returns 0.125.
                val = val / 100d;
            }
            return val;
        }
 
        protected override long DoParseLong(string text)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(text, "text");
            bool foundPercent = false;
            long val = 0;
            int index = text.IndexOf(mLocale.NumberFormat.PercentSymbol);
            if (index > -1)
            {
                text = text.Remove(index, 1);
                foundPercent = true;
            }
            try
            {
                // No decimal point is allowed, so "1.5" fails.
                val = long.Parse(text, NumberStyles.AllowLeadingSign |
                                       NumberStyles.AllowThousands |
                                       NumberStyles.AllowCurrencySymbol, mLocale);
            }
            catch (Exception e)
            {
                // Unlike DoParseDouble, this message shows the text after the percent symbol was
                // removed.
                throw new SpcfIllegalArgumentException("ParseLong(" + text + ") failed.", e);
            }
            if (foundPercent)
            {
                // Integer division truncates: "250%" gives 2 and "50%" gives 0.
                val = Convert.ToInt64(val / 100);
            }
            return val;
        }
 
        #endregion
 
        /// <summary>
        /// Set only by the constructors; used for validation and parsing.
        /// </summary>
        protected CultureInfo mLocale;
        /// <summary>
        /// Set only by SetPattern, and may be a clone carrying a custom grouping size.
        /// </summary>
        protected NumberFormatInfo mNumberFormat;
        private string mPattern;
    }
 
    #endregion
}
