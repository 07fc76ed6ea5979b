using Intuit.Jalrato.Foundations.Portability.Util;

namespace Intuit.Jalrato.Foundations.Portability.Text {
    /// <summary>
    /// <code>SpcfDateFormat</code> is an interface that provides a way to format 
    /// dates and times in a platform and language neutral manner. Using 
    /// <code>SpcfDateFormat</code>, the date/time string can be processed based 
    /// on a variable pattern string specified.
    /// 
    /// The <code>SpcfDateEnum</code>, <code>SpcfTimeEnum</code>, and 
    /// <code>SpcfDateTimeEnum</code> are precreated, permanent formatting 
    /// patterns that can be applied for processing date/time strings.
    /// 
    /// @version 1.0
    /// 
    /// @since SPC-F 1.4, September 2, 2005
    /// </summary>
    internal abstract class SpcfDateFormat {
        
        /// <summary>
        /// This method sets this <code>SpcfDateFormat</code> instance to format
        /// the date using the pattern of a predefined <code>SpcfDateEnum</code>.
        ///
        /// <param name="dateEnum">
        /// a date-related pattern that include long and short date format.
        /// </param>
        ///
        /// <result>Date format patterns.</result>
        ///
        /// <seealso cref="SpcfDateEnum"/>
		/// </summary>
		public abstract string SetPattern(SpcfDateEnum dateEnum);

        /// <summary>
        /// This method Sets the specified format of this SpcfDateFormat instance to the format specified by the time.
        ///
        /// <param name="timeEnum">
        /// a time-related patern that only includes time format.
        /// </param>
        ///
        /// <result>Time format patterns.</result>
        ///
        /// <seealso cref="SpcfTimeEnum"/>
		/// </summary>
		public abstract string SetPattern(SpcfTimeEnum timeEnum);

        /// <summary>
        /// This method sets this <code>SpcfDateFormat</code> instance to format 
        /// the date and time using separate <code>SpcfDateEnum</code> and 
        /// <code>SpcfTimeEnum</code> patterns.
        ///
        /// <param name="dateEnum">
        /// The date-related pattern enumeration that include long and short 
        /// date format.
        /// </param>
        /// 
        /// <param name="timeEnum">
        /// The time-related pattern enumeration that include long and short 
        /// time format.
        /// </param>
        ///
        /// <result>Date and Time format patterns.</result>
        ///
        /// <seealso cref="SpcfDateEnum"/>
        /// <seealso cref="SpcfTimeEnum"/>
		/// </summary>
		public abstract string SetPattern(
                SpcfDateEnum dateEnum, 
                SpcfTimeEnum timeEnum);

        /// <summary>
        /// This method sets this <code>SpcfDateFormat</code> instance to format 
        /// the date as well as time to ISO-8601 or RFC1123 format.
        ///
        /// <param name="dateTimeEnum">
        /// The patterns include Rfc1123 and Iso8601 dateTimeEnum.
        /// </param>
        ///
        /// <result>Rfc1123 and Iso8601 format.</result>
        ///
        /// <seealso cref="SpcfDateTimeEnum"/>
		/// </summary>
		public abstract string SetPattern(SpcfDateTimeEnum dateTimeEnum);

		/// <summary>
		/// This method sets this <code>SpcfDateFormat</code> instance to format 
		/// the date using a user defined pattern.
		///
		/// <param name="pattern">a user defined pattern.</param>
		///
		/// <result>User defined date format pattern.</result>
		///
		/// <seealso cref="SpcfDateEnum"/>
		/// </summary>
		public abstract string SetPattern(string pattern);

		/// <summary>
		/// This method formats a date time/date/time into a date/time string 
		/// based upon the previously defined pattern.
		///
		/// <param name="date">The date that needs to be formatted.</param>
		///
		/// <result>The formatted string.</result>
		///
		/// <seealso cref="SpcfCalendar"/>
		/// </summary>
		public abstract string Format(SpcfCalendar date);

        /// <summary>
        /// This method parses the sepcified text until it terminates, and sets 
        /// this SpcfCalendar abstaract class accordingly.
        ///
        /// <param name="text">The source date time, date or time string.</param>
        ///
        /// <result>The formatted string.</result>
        ///
        /// <seealso cref="SpcfCalendar"/>
		/// </summary>
		public abstract SpcfCalendar Parse(string text);

        /// <summary>
        /// Holds no state of its own; the concrete type comes from the factory.
        /// </summary>
        public SpcfDateFormat() {
        }

        /// <summary>
        /// This static method is created for SPC-F 1.4 so that user don't have 
        /// to instantiate the object before using this method..
        ///
        /// <param name="date">Date that needs to be formatted.</param>
        /// <param name="dateEnum">
        /// The date-related pattern enumeration that include long and short 
        /// date format.
        /// </param>
        ///
        /// <result>The formatted string.</result>
        ///
        /// <seealso cref="SpcfCalendar"/>
        /// <seealso cref="SpcfDateEnum"/>
		/// </summary>
		public static string Format(SpcfCalendar date, SpcfDateEnum dateEnum) {
            // Each call builds a new formatter, so these static helpers share no pattern between
            // calls. The string SetPattern returns is dropped; only its effect on dateFormat
            // matters.
            SpcfDateFormat dateFormat = SpcfFactory.Instance.CreateDateFormat();
            // The pattern must be set before Format, because Format uses the previously defined
            // pattern.
            dateFormat.SetPattern(dateEnum);
            return dateFormat.Format(date);
		}

		/// <summary>
		/// This static method is created for SPC-F 1.4, so that user don't have 
		/// to instantiate the object before using this method..
		///
		/// <param name="date">Date that needs to be formatted.</param>
		/// <param name="timeEnum">
		/// The time-related pattern enumeration that include long and short 
		/// time format.
		/// </param>
		///
		/// <result>The formatted string.</result>
		///
		/// <created>August 9, 2005</created>
		///
		/// <seealso cref="SpcfCalendar"/>
		/// <seealso cref="SpcfTimeEnum"/>
		/// </summary>
		public static string Format(SpcfCalendar date, SpcfTimeEnum timeEnum) {
            // Same steps as the date overload, with a time pattern; a fresh formatter each call.
            SpcfDateFormat dateFormat = SpcfFactory.Instance.CreateDateFormat();
            dateFormat.SetPattern(timeEnum);
            return dateFormat.Format(date);
		}

		/// <summary>
		/// This static method is created for SPC-F 1.4, so that user don't have 
		/// to instantiate the object before using this method.
		///
		/// <param name="date">Date that needs to be formatted.</param>
		/// <param name="dateEnum">
		/// The date-related pattern enumeration that include long and short 
		/// date format.
		/// </param>
		/// <param name="timeEnum">
		/// The time-related pattern enumeration that include long and short 
		/// time format.
		/// </param>
		/// 
		/// <result>The formatted string.</result>
		///
		/// <seealso cref="SpcfCalendar"/>
		/// <seealso cref="SpcfDateEnum"/>
		/// <seealso cref="SpcfTimeEnum"/>
		/// </summary>
		public static string Format(SpcfCalendar date, SpcfDateEnum dateEnum, SpcfTimeEnum timeEnum) {
            // Date and time patterns are set in one call, so neither one replaces the other.
            SpcfDateFormat dateFormat = SpcfFactory.Instance.CreateDateFormat();
            dateFormat.SetPattern(dateEnum, timeEnum);
            return dateFormat.Format(date);
		}

		/// <summary>
		/// This static method is created for SPC-F 1.4, so that user don't have 
		/// to instantiate the object before using this method.
		///
		/// <param name="date">
		/// Date that needs to be formatted.
		/// </param>
		/// <param name="dateTimeEnum">
		/// The patterns include Rfc1123 and Iso8601 dateTimeEnum.
		/// </param>
		/// 
		/// <result>The formatted string.</result>
		///
		/// <seealso cref="SpcfCalendar"/>
		/// <seealso cref="SpcfDateTimeEnum"/>
		/// </summary>
		public static string Format(SpcfCalendar date, SpcfDateTimeEnum dateTimeEnum) {
            // Uses one combined date-time preset rather than separate date and time parts.
            SpcfDateFormat dateFormat = SpcfFactory.Instance.CreateDateFormat();
            dateFormat.SetPattern(dateTimeEnum);
            return dateFormat.Format(date);
		}

		/// <summary>
		/// This static method is created for SPC-F 1.4, so that user don't have 
		/// to instantiate the object before using this method.
		///
		/// <param name="date">Date that needs to be formatted.</param>
		/// <param name="pattern">a user defined pattern.</param>
		///
		/// <result>The formatted string.</result>
		///
		/// <seealso cref="SpcfCalendar"/>
		/// </summary>
		public static string Format(SpcfCalendar date, string pattern) {
            // The pattern goes to SetPattern unchanged; no check is made here.
            SpcfDateFormat dateFormat = SpcfFactory.Instance.CreateDateFormat();
            dateFormat.SetPattern(pattern);
            return dateFormat.Format(date);
		}

		/// <summary>
		/// This static method is created for SPC-F 1.4 so that user don't have 
		/// to instantiate the object before using this method.
		///
		/// <param name="text">The source date format string.</param>
		/// <param name="dateEnum">
		/// The date-related pattern enumeration that include long and short 
		/// date format.
		/// </param>
		///
		/// <result>The unformatted SpcfCalendar.</result>
		///
		/// <seealso cref="SpcfCalendar"/>
		/// <seealso cref="SpcfDateEnum"/>
		/// </summary>
		public static SpcfCalendar Parse(string text, SpcfDateEnum dateEnum) {
			// Parsing uses only the date pattern set just before, so text must follow that form.
			SpcfDateFormat dateFormat = SpcfFactory.Instance.CreateDateFormat();
			dateFormat.SetPattern(dateEnum);
			return dateFormat.Parse(text);
		}

		/// <summary>
		/// This static method is used for parsing the sepcified text until it 
		/// terminates. It is created for SPC-F 1.4 so that user don't have to 
		/// instantiate the object before using this method.
		///
		/// <param name="text">The source date format string.</param>
		/// <param name="dateEnum">
		/// The date-related pattern enumeration that include long and short 
		/// date format.
		/// </param>
		/// <param name="timeEnum">
		/// The time-related pattern enumeration that include long and short 
		/// time format.
		/// </param>
		///
		/// <result>The unformatted SpcfCalendar.</result>
		///
		/// <seealso cref="SpcfCalendar"/>
		/// <seealso cref="SpcfDateEnum"/>
		/// <seealso cref="SpcfTimeEnum"/>
		/// </summary>
		public static SpcfCalendar Parse(
                string text, 
                SpcfDateEnum dateEnum, 
                SpcfTimeEnum timeEnum) {
			// The text must carry both the date part and the time part in the combined pattern.
			SpcfDateFormat dateFormat = SpcfFactory.Instance.CreateDateFormat();
			dateFormat.SetPattern(dateEnum, timeEnum);
			return dateFormat.Parse(text);
		}

		/// <summary>
		/// This static method is used for parsing the sepcified text until it 
		/// terminates. It is created for SPC-F 1.4 so that user don't have to 
		/// instantiate the object before using this method.
		///
		/// <param name="text">The source date format string.</param>
		/// <param name="dateTimeEnum">
		/// The date time enumeration patterns.
		/// </param>
		///
		/// <result>The unformatted SpcfCalendar.</result>
		///
		/// <seealso cref="SpcfCalendar"/>
		/// <seealso cref="SpcfDateTimeEnum"/>
        /// <seealso cref="SpcfTimeEnum"/>
		/// </summary>
		public static SpcfCalendar Parse(
                string text, 
                SpcfDateTimeEnum dateTimeEnum) {
			// The text must follow the chosen preset; the result comes straight from the
			// instance's Parse.
			SpcfDateFormat dateFormat = SpcfFactory.Instance.CreateDateFormat();
			dateFormat.SetPattern(dateTimeEnum);
			return dateFormat.Parse(text);
		}

		/// <summary>
		/// This static method is created for SPC-F 1.4 so that user don't have 
		/// to instantiate the object before using this method..
		///
		/// <param name="text">The source date format string.</param>
		/// <param name="pattern">a user defined pattern.</param>
		///
		/// <result>The unformatted SpcfCalendar.</result>
		///
		/// <seealso cref="SpcfCalendar"/>
		/// </summary>
		public static SpcfCalendar Parse(string text, string pattern) {
			// The pattern goes to SetPattern unchanged; the text is parsed against exactly that
			// pattern.
			SpcfDateFormat dateFormat = SpcfFactory.Instance.CreateDateFormat();
			dateFormat.SetPattern(pattern);
			return dateFormat.Parse(text);
		}
        
        /// <summary>
        /// This static method create new instance of date format object.
        /// 
        /// <result>The new instance of SpcfDateFormat.</result>
        /// </summary>
        public static SpcfDateFormat CreateInstance() {
            // The new formatter has no pattern set by this code; call SetPattern before Format or
            // Parse.
            return SpcfFactory.Instance.CreateDateFormat();
        }   
        
        /// <summary>
        /// This static method create new instance of date format object.
        /// 
        /// <param name="localeInfo">A locale info object</param>
        /// <result>The new instance of SpcfDateFormat.</result>
        /// </summary>
        public static SpcfDateFormat CreateInstance(SpcfLocaleInfo localeInfo) {
            // The static Format and Parse helpers above use the factory call without a locale; use
            // this one when a locale must apply.
            return SpcfFactory.Instance.CreateDateFormat(localeInfo);
        }
	}
}
