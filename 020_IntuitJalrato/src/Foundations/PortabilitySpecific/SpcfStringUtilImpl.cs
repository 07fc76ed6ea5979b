/*
 * Supplies the .NET behaviour behind the SpcfStringUtil string operations: case-insensitive
 * compare, encoding to bytes, character copy, case conversion, and regex replace and split. The
 * three regex methods first pass the pattern through ValidateAndTransformRegex. They then compile
 * it with ExplicitCapture and turn .NET ArgumentException into SpcfIllegalArgumentException.
 * Arguments are checked for null before use, and .NET range errors surface as
 * SpcfIndexOutOfBoundsException.
 */
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Text.RegularExpressions;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Text;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Text.RegularExpressions;
using TextEncoding = Intuit.Jalrato.Foundations.Portability.Text.SpcfEncoding;
using LocaleInfo = Intuit.Jalrato.Foundations.Portability.Text.SpcfLocaleInfo;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific
{
	internal class SpcfStringUtilImpl : SpcfStringUtil
	{
		#region Protected Methods

		#region DoCompareStringsIgnoreCase
		protected override int DoCompareStringsIgnoreCase(string strA, string strB)
		{
			CheckIsNotNull(strA, "strA");
			CheckIsNotNull(strB, "strB");
			// The true argument ignores case, and the comparison uses the current culture rather
			// than ordinal order.
			return string.Compare(strA, strB, true);
		}
		#endregion DoCompareStringsIgnoreCase

		#region DoGetBytes
		protected override byte[] DoGetBytes(string s, TextEncoding encoding)
		{
			CheckIsNotNull(s, "s");
			System.Text.Encoding c = null;
			if(encoding != null)
			{
				c = SpcfEncodingUtility.GetEncoding(encoding.Encoding);
			}
			else
			{
				// fall to default it encoding was not provided
				c = System.Text.Encoding.Default;
			}
			// Uses the mapped encoding, or Encoding.Default when encoding is null, as the
			// builder's byte constructor also does.
			return c.GetBytes(s);
		}
		#endregion DoGetBytes
		#region DoGetChars
		protected override void DoGetChars(string s, int srcBegin, int srcEnd, 
			char[] dst, int dstBegin)
		{
			CheckIsNotNull(s, "s");
			CheckIsNotNull(dst, "dst");
			try
			{
				// srcEnd is exclusive. For example, srcBegin 2 and srcEnd 5 copy 3 characters into
				// dst starting at dstBegin. If srcEnd is below srcBegin the count goes negative,
				// and CopyTo's range error is rethrown.
				s.CopyTo(srcBegin, dst, dstBegin, (srcEnd - srcBegin));
			}
			catch(System.ArgumentOutOfRangeException e)
			{
				throw new SpcfIndexOutOfBoundsException(e);
			}
		}
		#endregion DoGetChars

		#region DoGetReplaceAll
		protected override string DoGetReplaceAll(string s, string regex, string replacement, 
			bool escapeMetaCharacters)
		{
			CheckIsNotNull(s, "s");
			CheckIsNotNull(regex, "regex");
			CheckIsNotNull(replacement, "replacement");

			regex = ValidateAndTransformRegex(regex, escapeMetaCharacters);

			try
			{
				// ExplicitCapture makes unnamed groups non-capturing, so a replacement such as $1
				// finds no group; only named groups can be referenced.
				System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(regex, 
					System.Text.RegularExpressions.RegexOptions.ExplicitCapture);
				return r.Replace(s, replacement);
			}
			catch(System.ArgumentException e)
			{
				throw new SpcfIllegalArgumentException(e);
			}
		}
		#endregion DoGetReplaceAll

		#region DoGetReplaceFirst
		protected override string DoGetReplaceFirst(string s, string regex,
			string replacement, bool escapeMetaCharacters)
		{
			CheckIsNotNull(s, "s");
			CheckIsNotNull(regex, "regex");
			CheckIsNotNull(replacement, "replacement");

			regex = ValidateAndTransformRegex(regex, escapeMetaCharacters);

			try
			{
				System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(regex, 
					System.Text.RegularExpressions.RegexOptions.ExplicitCapture);
				// A count of 1 limits the replacement to the first match.
				return r.Replace(s, replacement, 1);
			}
			catch(System.ArgumentException e)
			{
				throw new SpcfIllegalArgumentException(e);
			}
		}
		#endregion DoGetReplaceFirst
		#region DoSplit
		protected override string[] DoSplit(string s, string regex, int limit,
			bool escapeMetaCharacters)
		{
			CheckIsNotNull(s, "s");
			CheckIsNotNull(regex, "regex");
			// A negative limit is rejected. Regex.Split treats 0 as no limit and 1 as returning
			// the input whole; for example, limit 2 on "a,b,c" with "," gives "a" and "b,c".
			if(limit < 0)
			{
					throw new SpcfIndexOutOfBoundsException();
			}

			regex = ValidateAndTransformRegex(regex, escapeMetaCharacters);

			try
			{
				// Without ExplicitCapture, text matched by unnamed groups in the separator would
				// be inserted into the result array.
				System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(regex,
					System.Text.RegularExpressions.RegexOptions.ExplicitCapture);
				return r.Split(s, limit);
			}
			catch(System.ArgumentException e)
			{
				throw new SpcfIllegalArgumentException(e);
			}
		}
		#endregion DoSplit

		#region DoToLowerCase
		protected override string DoToLowerCase(string s, LocaleInfo locale)
		{
			CheckIsNotNull(s, "s");

			string resultString;
			if(locale == null)
			{
				resultString = s.ToLower();
			}
			else
			{
				System.Globalization.CultureInfo cultureInfo = 
					SpcfLocaleInfoUtility.GetCultureInfo(locale);
				resultString = s.ToLower(cultureInfo);
			}
			return resultString;
		}
		#endregion DoToLowerCase

		#region DoToUpperCase
		protected override string DoToUpperCase(string s, LocaleInfo locale)
		{
			CheckIsNotNull(s, "s");

			string resultString;
			if(locale == null)
			{
				resultString = s.ToUpper();
			}
			else
			{
				System.Globalization.CultureInfo cultureInfo = 
					SpcfLocaleInfoUtility.GetCultureInfo(locale);
				resultString = s.ToUpper(cultureInfo);
			}
			return resultString;
		}
		#endregion DoToUpperCase
		#endregion Protected Methods

		#region Private Methods

		#region ValidateAndTransformRegex
		/// <summary>
		/// Escaping turns every metacharacter into a literal, so "a.b" matches only that exact text
		/// and skips validation. Otherwise the pattern is validated, and the string returned by the
		/// decorator's Decorate() replaces it. A syntax error from either step becomes
		/// SpcfIllegalArgumentException.
		/// </summary>
		private string ValidateAndTransformRegex(string regex, bool escapeMetaCharacters)
		{
			if (escapeMetaCharacters == true)
			{
				regex = System.Text.RegularExpressions.Regex.Escape(regex);
			}
			else
			{
				try
				{
					SpcfRegexValidator.Validate(regex);
					SpcfPOSIXCharClassDecorator decorator = 
						new SpcfPOSIXCharClassDecorator();
					decorator.RegexPattern = regex;
					regex = decorator.Decorate();
				}
				catch (Intuit.Jalrato.Foundations.Portability.Text.RegularExpressions.SpcfPatternSyntaxException e)
				{
					throw new SpcfIllegalArgumentException(e);
				}
			}
			return regex;
		}
		#endregion ValidateAndTransformRegex
		#endregion Private Methods
	}
}
