using System;

using Intuit.Jalrato.Foundations;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Text;

namespace Intuit.Jalrato.Foundations.Portability.Text {
	/*************************************************************************/

	/// <summary> 
	/// If the constructor arguments explained in this JavaDoc type are invalid,
	/// the instance may not be created.
	/// 
	/// This class is for Not Available in .NET framework
	/// 
	/// Certain elements in a Pattern may be ignored and cause no error. For example,
	/// given the pattern "#.0#%" the trailing pound symbol will be ignored.
	/// 
	/// The preferred way to get the canonical format for a particular formats object is
	/// to call a static format method (Format method).
	/// 
	/// When formatting, the default number format context properties are
	/// used. The default number format context properties can affect how
	/// the format method behaves.  For example, if maximumIntDigits is 3, and
	///    you format the number 12345, the result will be 345.  Alternatively,
	///    you could create a new context and call various context method on it
	///    to modify its properties.  For example, one such method is
	///    Context.setMaxIntDigits.
	/// The number format context could modify the priority of the pattern. For
	/// example, a currency number format context may set the Context.setNegativePrefix
	///property to a different value than the number format context Pattern
	/// which can result in a number to be formatted differently. In this case,
	/// the minusSign property within the Context formats the
	/// negative number instead of the pattern.
	/// 
	/// </summary>
	internal abstract class SpcfNumberFormat {

		/// <summary> Set a number format pattern</summary>
		/// <param name="pattern">     number format pattern to set
		/// 
		/// </param>
		/// <returns> a string containing the formatted value.
		/// 
		/// </returns>
		public abstract string SetPattern(string pattern);

		/// <summary> Format a double to produce a string.
		/// 
		/// 
		/// </summary>
		/// <param name="number">      double number to format
		/// 
		/// </param>
		/// <returns> a string containing the formatted value.
		/// 
		/// </returns>
		public abstract string Format(double number);

		/// <summary> Format a long to produce a string.
		/// 
		/// 
		/// </summary>
		/// <param name="number">      long number to format
		/// 
		/// </param>
		/// <returns> a string containing the formatted value.
		/// 
		/// </returns>
		public abstract string Format(long number);

		/// <summary> parses text from the beginning of the given string to produce a number.
		/// 
		/// 
		/// </summary>
		/// <param name="text">        - the string to be parsed
		/// 
		/// </param>
		/// <returns> A double value representing the value of the text
		/// 
		/// </returns>
		protected abstract double DoParseDouble(string text);

		/// <summary> parses text from the beginning of the given string to produce a number.
		/// 
		/// 
		/// </summary>
		/// <param name="text">        - the string to be parsed
		/// 
		/// </param>
		/// <returns> A long value representing the value of the text
		/// 
		/// </returns>
		protected abstract long DoParseLong(string text);

		/// <summary>
		/// Instances come from SpcfFactory.Instance. Each static helper below builds its own fresh
		/// instance, so a pattern set in one call never carries over into another.
		/// </summary>
		public SpcfNumberFormat() { }

		/// <summary> Creates a formatted number
		/// 
		/// This is a convenience method to create a string based on
		/// a number and a desired formatted pattern
		/// 
		/// </summary>
		/// <param name="number">      double number to format
		/// 
		/// </param>
		/// <param name="pattern">     string pattern
		/// 
		/// </param>
		/// <returns> a string containing the formatted value.
		/// 
		/// </returns>
		public static string Format(double number, System.String pattern) {
			// SetPattern must run before Format, because the new instance starts with only the
			// default context. The string that SetPattern returns is ignored here.
			SpcfNumberFormat numberFormat = Intuit.Jalrato.Foundations.Portability.SpcfFactory.Instance.CreateNumberFormat();
			numberFormat.SetPattern(pattern);

			return numberFormat.Format(number);
		}

		/// <summary> Creates a formatted number
		/// 
		/// This is a convenience method to create a string based on
		/// a number and a desired formatted pattern
		/// 
		/// </summary>
		/// <param name="number">      long number to format
		/// 
		/// </param>
		/// <param name="pattern">     string pattern
		/// 
		/// </param>
		/// <returns> a string containing the formatted value.
		/// 
		/// </returns>
		public static string Format(long number, string pattern) {
			// Follows the same sequence as the double overload: a new instance, then the pattern
			// is applied, then the number is formatted.
			SpcfNumberFormat numberFormat = Intuit.Jalrato.Foundations.Portability.SpcfFactory.Instance.CreateNumberFormat();
			numberFormat.SetPattern(pattern);

			return numberFormat.Format(number);
		}

		/// <summary> parses text from the beginning of the given string to produce a double.
		/// 
		/// 
		/// </summary>
		/// <param name="text">        - the string to be parsed
		/// 
		/// </param>
		/// <returns> A double value representing the value of the text
		/// 
		/// </returns>
		public static double ParseDouble(string text) {
			// Parsing uses a default-context instance with no locale and no pattern set. How bad
			// or partial text is handled depends on the platform's DoParseDouble.
			SpcfNumberFormat numberFormat = Intuit.Jalrato.Foundations.Portability.SpcfFactory.Instance.CreateNumberFormat();
			return numberFormat.DoParseDouble(text);
		}
		
		/// <summary> parses text from the beginning of the given string to produce a long.
		/// 
		/// 
		/// </summary>
		/// <param name="text">        - the string to be parsed
		/// 
		/// </param>
		/// <returns> A long value representing the value of the text
		/// 
		/// </returns>
		public static long ParseLong(string text) {
			// Works like ParseDouble but goes through DoParseLong. Text whose value falls outside
			// the long range is handled by the platform implementation.
			SpcfNumberFormat numberFormat = Intuit.Jalrato.Foundations.Portability.SpcfFactory.Instance.CreateNumberFormat();
			return numberFormat.DoParseLong(text);
		}
		
		/// <summary> Gets a number format with default context
		/// 
		/// </summary>
		/// <returns> a formatted string object.
		/// 
		/// </returns>
		public static SpcfNumberFormat CreateInstance() {
			// Each call returns a new instance, and the factory chooses its default context.
			return SpcfFactory.Instance.CreateNumberFormat();
		}
		
		/// <summary> Gets an number format using specific locale information.
		/// 
		/// 
		/// </summary>
		/// <param name="localeInfo">  Language/Country Local information
		/// 
		/// </param>
		/// <returns> a formatted string according to the values in the locale
		/// 
		/// </returns>
		public static SpcfNumberFormat CreateInstance(SpcfLocaleInfo localeInfo) {
			// The locale is passed through unchanged. A null localeInfo, which
			// GetLocaleInfoFromString can return, reaches the factory as is.
			return SpcfFactory.Instance.CreateNumberFormat(localeInfo);
		}
	}
}
