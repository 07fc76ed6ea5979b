using System;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Text;
using Intuit.Jalrato.Foundations.Portability.Util;
using System.Resources;

using Intuit.Jalrato.Foundations.PortabilitySpecific.Util;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Text
{
    /// <summary>
    /// Maps portable date patterns onto .NET format strings, keeping both the caller's pattern and
    /// its compiled form, and formats and parses through the culture held in mLocale.
    /// </summary>
    internal class SpcfDateFormatImpl : SpcfDateFormat
    {
        public SpcfDateFormatImpl()
        {
            mLocale = CultureInfo.CurrentCulture;
        }

        /// <summary>
        /// A null localeInfo falls back to the current culture inside GetCultureInfo.
        /// </summary>
        public SpcfDateFormatImpl(SpcfLocaleInfo localeInfo)
        {
            mLocale = SpcfLocaleInfoUtility.GetCultureInfo(localeInfo);
        }

        /// <summary>
		/// Sets the specific <see cref="SpcfDateFormat"/> formatting pattern for the specific format style and returns the locale specific equivalent or null if not succesfull.
		/// </summary>
		/// <param name="dateEnum">The date format enumeration.  Cannot be null.</param>
		/// <returns>
		/// The old pattern or null if no prior existed.
		/// </returns>
		/// <exception cref="SpcfNullPointerException">dateEnum is null.</exception>
        public override string SetPattern(SpcfDateEnum dateEnum)
        {
            SpcfParamValidator.CheckIsNotNull(dateEnum, "dateEnum");
            string oldPattern = null;

            // Any other enum value leaves the current pattern untouched and returns null.
            if (SpcfDateEnum.ShortFormat == dateEnum)
            {
                oldPattern = SetPattern("d");
            }
            else if (SpcfDateEnum.LongFormat == dateEnum)
            {
                oldPattern = SetPattern("D");
            }

            return oldPattern;
        }

        /// <summary>
		/// Sets the specific <see cref="SpcfDateFormat"/> formatting pattern for the specific format style and returns the locale specific equivalent or null if not succesfull.
		/// </summary>
		/// <param name="timeEnum">The time format enumeration.  Cannot be null.</param>
		/// <returns>
		/// The old pattern or null if no prior existed.
		/// </returns>
		/// <exception cref="SpcfNullPointerException">timeEnum is null.</exception>
        public override string SetPattern(SpcfTimeEnum timeEnum)
        {
            SpcfParamValidator.CheckIsNotNull(timeEnum, "timeEnum");
            string oldPattern = null;

            if (SpcfTimeEnum.ShortFormat == timeEnum)
            {
                oldPattern = SetPattern("t");
            }
            else if (SpcfTimeEnum.LongFormat == timeEnum)
            {
                oldPattern = SetPattern("T");
            }

            return oldPattern;
        }

        /// <summary>
		/// Sets the specific <see cref="SpcfDateFormat"/> formatting pattern for the specific format style and returns the locale specific equivalent or null if not succesfull.
		/// </summary>
		/// <param name="dateEnum">The date format enumeration.  Cannot be null.</param>
		/// <param name="timeEnum">The time format enumeration.  Cannot be null.</param>
		/// <returns>
		/// The old pattern or null if no prior existed.
		/// </returns>
		/// <exception cref="SpcfNullPointerException">dateEnum or timeEnum is null.</exception>
        public override string SetPattern(SpcfDateEnum dateEnum, SpcfTimeEnum timeEnum)
        {
            SpcfParamValidator.CheckIsNotNull(dateEnum, "dateEnum");
            SpcfParamValidator.CheckIsNotNull(timeEnum, "timeEnum");
            string oldPattern = null;

            // Only the four date and time pairings below are mapped; any other pairing returns
            // null and changes nothing.
            if (SpcfDateEnum.LongFormat == dateEnum && SpcfTimeEnum.ShortFormat == timeEnum)
            {
                oldPattern = SetPattern("f");
            }
            else if (SpcfDateEnum.LongFormat == dateEnum && SpcfTimeEnum.LongFormat == timeEnum)
            {
                oldPattern = SetPattern("F");
            }
            else if (SpcfDateEnum.ShortFormat == dateEnum && SpcfTimeEnum.ShortFormat == timeEnum)
            {
                oldPattern = SetPattern("g");
            }
            else if (SpcfDateEnum.ShortFormat == dateEnum && SpcfTimeEnum.LongFormat == timeEnum)
            {
                oldPattern = SetPattern("G");
            }

            return oldPattern;
        }

        /// <summary>
		/// Sets the specific <see cref="SpcfDateFormat"/> formatting pattern for the specific format style and returns the locale specific equivalent or null if not succesfull.
		/// </summary>
		/// <param name="dateTimeEnum">The date time format enumeration.  Cannot be null.</param>
		/// <returns>
		/// The old pattern or null if no prior existed.
		/// </returns>
		/// <exception cref="SpcfNullPointerException">dateTimeEnum is null.</exception>
        public override string SetPattern(SpcfDateTimeEnum dateTimeEnum)
        {
            SpcfParamValidator.CheckIsNotNull(dateTimeEnum, "dateTimeEnum");
            string oldPattern = null;

            // Iso8601 maps to "s", which compiles to a fixed pattern with milliseconds, not to the
            // standard .NET sortable format.
            if (SpcfDateTimeEnum.Iso8601 == dateTimeEnum)
            {
                oldPattern = SetPattern("s");
            }
            else if (SpcfDateTimeEnum.Rfc1123 == dateTimeEnum)
            {
                oldPattern = SetPattern("r");
            }

            return oldPattern;
        }

        /// <summary>
		/// Sets the pattern of this format, compiling it to its locale specific equivalent representation.
		/// </summary>
		/// <param name="pattern">The pattern.  Cannot be null.</param>
		/// <returns>
		/// The old pattern.
		/// </returns>
		/// <exception cref="SpcfNullPointerException">The pattern is null.</exception>
		/// <exception cref="SpcfFormatException">Thrown if the pattern is not valid.</exception>
        public override string SetPattern(string pattern)
        {
            // The caller's pattern is stored only after compiling succeeds, so an invalid pattern
            // throws and leaves both stored patterns as they were.
            string oldPattern = mUserPattern;

            // Perform the "compiling" of the pattern first
            mCompiledPattern = CompilePattern(pattern);

            // Set the new user pattern after compiling
            mUserPattern = pattern;

            return oldPattern;
        }

		/// <summary>
		/// Compiles the pattern into a Microsoft specific "digestable" format for exceptions.
		/// </summary>
		/// <param name="pattern">The pattern.  Cannot be null.</param>
		/// <returns>
		/// The compiled pattern.
		/// </returns>
		/// <exception cref="SpcfNullPointerException">pattern is null.</exception>
		/// <exception cref="SpcfIllegalArgumentException">pattern is empty.</exception>
		/// <exception cref="SpcfFormatException">Thrown if the pattern is not valid.</exception>
        private string CompilePattern(string pattern)
        {
            // A one-character pattern is treated as a standard format letter, so "y" alone throws
            // here rather than being compiled as a custom year.
            string retvalCompiledPattern = null;

            // Need to make sure we actually have a non-null reference to work with
            SpcfParamValidator.CheckIsNotNullOrEmptyString(pattern, "pattern");

            // Check for single value/character patterns
            if (pattern.Length == 1)
            {
                retvalCompiledPattern = CompileStandardCharacterPattern(pattern[0]);
            }
            else
            {
                retvalCompiledPattern = CompileCustomPattern(pattern);
            }

            return retvalCompiledPattern;
        }

        /// <summary>
		/// Compiles the standard character pattern into a Microsoft specific "digestable" format for exceptions.
		/// </summary>
		/// <param name="patternChar">The pattern character.</param>
		/// <returns>
		/// The compiled pattern.
		/// </returns>
		/// <exception cref="SpcfFormatException">Thrown if the character is not a standard pattern character.</exception>
        private string CompileStandardCharacterPattern(char patternChar)
        {
            // Check and see if the character is an acceptable format type
            if (sStandardPatternChars.IndexOf(patternChar) == -1)
            {
                // Only the letters in sStandardPatternChars are accepted; other single characters
                // such as "x" or "1" throw.
                throw new SpcfFormatException("Illegal pattern character '" + patternChar + "'");
            }

            string stringChar = patternChar.ToString();

            switch (patternChar)
            {
                // 's' and 'S' both become the fixed UTC form, for example
                // 2020-03-04T05:06:07.089Z; the other letters pass through as .NET standard
                // formats.
                case 's':
                case 'S':
                    stringChar = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'";
                    break;
            }
            
            return stringChar;
        }

        /// <summary>
		/// Compiles the custom pattern into a Microsoft specific "digestable" format for exceptions.
		/// </summary>
		/// <param name="pattern">The pattern.  Cannot be null.</param>
		/// <returns>
		/// The compiled pattern.
		/// </returns>
		/// <exception cref="SpcfFormatException">Thrown if the pattern is not valid.</exception>
        private string CompileCustomPattern(string pattern)
        {
            StringBuilder compiledValue = new StringBuilder();
            int patternLength = pattern.Length;

            for (int index = 0; index < patternLength; ++index)
            {
                char patternChar = pattern[index];
                // Handle quoted literals -- copy to compiled pattern
                if (patternChar == '\'')
                {
                    bool terminatedQuote = false;

                    // The opening quote is copied so the compiled pattern keeps the literal quoted
                    // for .NET.
                    compiledValue.Append(patternChar);
                    
                    // Copy everything up to and including the closing quote
                    if (index++ != patternLength)
                    {
                        // Copies up to and including the closing quote; reaching the end of the
                        // pattern first leaves terminatedQuote false.
                        while (index < patternLength)
                        {
                            patternChar = pattern[index];
                            compiledValue.Append(patternChar);

                            if (patternChar == '\'')
                            {
                                terminatedQuote = true;
                                break;
                            }

                            ++index;
                        }
                    }

                    // Need to make sure we terminated the chars and catch this anomoly
                    if (!terminatedQuote)
                    {
                        throw new SpcfFormatException("Unterminated quote");             
                    }
                    
                    // Go to to the next iteration
                    continue;
                }

                // Check for the character substitution
                if ((patternChar >= 'a' && patternChar <= 'z') || (patternChar >= 'A' && patternChar <= 'Z'))
                {
                    if (sCustomPatternChars.IndexOf(patternChar) == -1)
                    {
                        throw new SpcfFormatException("Illegal pattern character '" + patternChar + "'");
                    }

                    // Counts a run of the same letter, so "yyyy" reaches the helper once with
                    // charCount 4 and index ends on the last letter of the run.
                    int charCount = 1;
                    
                    for (int i = index + 1; i < patternLength; ++i)
                    {
                        char c = pattern[i];
                        if (c != patternChar)
                        {
                            break;
                        }
                        ++index;
                        ++charCount;
                    }
   
                    // Call the char compilation helper
                    CompileCustomCharacterPattern(patternChar, charCount, compiledValue);
                }
                else
                {
                    compiledValue.Append(patternChar);
                }
            }

            return compiledValue.ToString();
        }

        /// <summary>
		/// Compiles the custom character pattern into a Microsoft specific "digestable" format for exceptions.
		/// </summary>
		/// <param name="patternChar">The pattern character(s).</param>
		/// <param name="charCount">The number of pattern characters ex.. y vs yy vs yyy.</param>
		/// <param name="compiledPattern">The compiled pattern.</param>
        private void CompileCustomCharacterPattern(char patternChar, int charCount, StringBuilder compiledPattern)
        {
            switch (patternChar)
            {
                // These fields accept one or two letters in .NET, so a run of three or more is cut
                // down to two, for example "sss" becomes "ss".
                case 'h':
                case 'H':
                case 'd':
                case 'm':
                case 's':
                    // Remove duplicate chars just leaving one if the char count is 1, otherwise append two chars for the non 1 size pattern
                    if (charCount == 1)
                    {
                        compiledPattern.Append(patternChar);
                    }
                    else
                    {
                        compiledPattern.Append(patternChar);
                        compiledPattern.Append(patternChar);
                    }
                    break;
                case 'a':
                    // 'a' is the AM/PM marker, which .NET writes as "tt" whatever the run length.
                    compiledPattern.Append("tt");
                    break;
                case 'S':
                    // 'S' becomes exactly three fractional digits whatever the run length, and
                    // Format and Parse then treat "fff" specially.
                    compiledPattern.Append("fff");
                    break;
                case 'y':
                    // Check for the two digit year
                    if (charCount == 1 || charCount == 2 || charCount == 3)
                    {
                        compiledPattern.Append("yy");
                    }
                    else if (charCount >= 4)
                    {
                        compiledPattern.Append("yyyy");
                    }
                    break;
                case 'M':
                    // Handle the 1 - 5-digit month synatx here
                    for (int i = 0; i < charCount && i <= 4; ++i)
                    {
                        compiledPattern.Append("M");
                    }
                    break;
                case 'E':
                    // We do not have a generic day, so need to special handle E -> EEEE
                    if (charCount >= 4)
                    {
                        compiledPattern.Append("dddd");
                    }
                    else
                    {
                        compiledPattern.Append("ddd");
                    }

                    break;
            }
        }

		/// <summary>
		/// Formats the given Calendar.
		/// </summary>
		/// <param name="date">The date.  Cannot be null.</param>
		/// <returns>
		/// The string formatting of the calendar.
		/// </returns>
		/// <exception cref="SpcfNullPointerException">The date was null.</exception>
		/// <exception cref="SpcfClassCastException">The date is not of the platform specific calendar type.</exception>
		/// <exception cref="SpcfFormatException">The pattern has not been set or an unknown formatting exception was thrown.</exception>
        public override string Format(SpcfCalendar date)
        {
            SpcfParamValidator.CheckIsNotNull(date, "date");
            
            if (mCompiledPattern == null)
            {
                // Thrown when no pattern has been set yet.
                throw new SpcfFormatException();
            }

            string returnValue = "";

            try
            {
			    // Create a date time object with the right components
			    DateTime cloneDate = ((SpcfCalendarImpl)date).ToSpecific();
                // Any "fff" outside quotes is replaced with the millisecond number before .NET
                // formatting.
                string fixedupPattern = FormatMillisecondsPattern(mCompiledPattern, cloneDate);
                returnValue = cloneDate.ToString(fixedupPattern, mLocale);    
            }
            catch (InvalidCastException ice)
            {
                throw new SpcfClassCastException(ice);
            }
            catch (System.FormatException fe)
            {
                throw new SpcfFormatException(fe);
            }

            return returnValue;
        }

		/// <summary>
		/// Fixes up the datetime text for anomoluies of data vs. pattern comparisions.
		/// </summary>
		/// <param name="pattern">The compiled pattern.  Cannot be null.</param>
		/// <param name="dateTimeText">The datetime text, as a string representation.  Cannot be null.</param>
		/// <returns>
		/// The fix up date time text.
		/// </returns>
		/// <exception cref="SpcfFormatException">An invalid state in the pattern may have been encountered, thus parsing will fail.</exception>
        private static String FixupDateTimeText(String pattern, String dateTimeText)
        {
            // The standard "f" pattern is used as it is, with no fixup.
            if (pattern.Equals("f"))
			{
			    return dateTimeText;
			}

			StringBuilder buffer = new StringBuilder();

			// This first pass checks quotes and takes 2 from the pattern length for each quoted
			// section, so maxLength is the pattern length less the quote characters.
			int maxLength = pattern.Length;
            bool terminatedQuote = false;
			for (int index = 0; index < pattern.Length; ++index)
			{
				terminatedQuote = false;
				if (pattern[index] == '\'')
				{
					index++;
					while (index < pattern.Length)
					{
						if (pattern[index] == '\'')
						{
						    terminatedQuote = true;
						    break;
						}
						++index;
					}

					if (!terminatedQuote)
					{
						throw new SpcfFormatException("Unterminated quote");
					}

					maxLength -= 2;
				}
			}

			// Need to start at pattern index zero again
			int patternIndex = 0;
		    int dateTimeIndex = 0;
			// Walks the pattern and the text together, copying the text one character at a time.
			for (; patternIndex < pattern.Length && dateTimeIndex < dateTimeText.Length; ++patternIndex)
			{
			    char patternChar = pattern[patternIndex];
                if (patternChar == '\'')
                {
                    terminatedQuote = false;
                    if (patternIndex++ != pattern.Length && dateTimeIndex != dateTimeText.Length)
                    {
                        while (patternIndex < pattern.Length && dateTimeIndex < dateTimeText.Length)
                        {
                            patternChar = pattern[patternIndex];
                            if (patternChar == '\'')
                            {
                                terminatedQuote = true;
                                break;
                            }

                            // Characters inside a quoted literal are copied from the text one for
                            // one.
                            buffer.Append(dateTimeText[dateTimeIndex]);
                            ++patternIndex;
                            ++dateTimeIndex;
                        }
                    }

                    if (!terminatedQuote)
                    {
                        throw new SpcfFormatException("Unterminated quote");
                    }

			        continue;
			    }

				// At an "fff" field, when the text is shorter than maxLength, zeros are inserted
				// for the difference before the current character; for example, a text two
				// characters short gets "00" here.
				if (patternChar == 'f' &&
				    patternIndex < (pattern.Length - 2) && 
					pattern[patternIndex + 1] == 'f' && 
					pattern[patternIndex + 2] == 'f' && 
					dateTimeIndex < (pattern.Length - 1))
				{
					// Generate zeros to satisfy deviation in length due to the anomoly in Microsoft's implementation
					// of the DateTime object and the ISO8601 standard interpretations.
					if ((maxLength - dateTimeText.Length) > 0)
					{
						for (int generateZerosIndex = 0; generateZerosIndex < maxLength - dateTimeText.Length; ++generateZerosIndex)
						{
							buffer.Append('0');
						}

						buffer.Append(dateTimeText[dateTimeIndex]);
					}
				}
				else
				{
					buffer.Append(dateTimeText[dateTimeIndex]);
				}

			    ++dateTimeIndex;
			}

			return buffer.ToString();
        }

		/// <summary>
		/// Formats the milliseconds pattern for unpredictabilites within the Microsoft DateTime object and the SPC-F proposed standard.
		/// </summary>
		/// <param name="pattern">The compiled pattern.</param>
		/// <param name="date">The date.  Cannot be null.</param>
		/// <returns>
		/// The reformatted pattern, with milliseconds amended for better parsing.
		/// </returns>
        private static string FormatMillisecondsPattern(string pattern, DateTime date)
        {
            // Patterns without "fff" need no change.
            if (!pattern.Contains("fff"))
            {
                return pattern;
            }

            StringBuilder buffer = new StringBuilder(pattern.Length);
            int endOfChars = pattern.Length;
            // It is in our definite interest to start at patternChar index zero again
            // We just need to traverse the changes
            for (int patternIndex = 0; patternIndex < endOfChars; ++patternIndex)
            {
                char patternChar = pattern[patternIndex];

                if (patternChar == '\'')
                {
                    // Quoted literals are copied unchanged, quotes included, so an 'f' inside them
                    // is kept.
                    buffer.Append(patternChar);

                    // We need to append all the patternChars from the single-quoted string
                    if (patternIndex++ != endOfChars)
                    {
                        while (patternIndex < endOfChars)
                        {
                            patternChar = pattern[patternIndex];
                            buffer.Append(patternChar);
                            if (patternChar == '\'')
                            {
                                break;
                            }

                            ++patternIndex;
                        }
                    }

                    continue;
                }

                // Check for the f as a substitute for milliseconds pattern
                if (patternChar == 'f')
                {
                    // Writes the milliseconds as three zero-padded digits, so 5 ms gives
                    // "005"; the result is then a literal to .NET only while it holds no format
                    // letters.
                    buffer.Append(date.Millisecond.ToString("000", CultureInfo.InvariantCulture));

                    // Assume we have an fff pattern, so lets just skip f + 2 chars
                    patternIndex += 2;
                }
                else
                {
                    buffer.Append(patternChar);
                }
            }

            return buffer.ToString();
        }

		/// <summary>
		/// Compiles the iso8601 pattern into a valid parsing idiom for the DateTime object reconciliation.
		/// </summary>
		/// <param name="dateTimeText">The datetime text.  Cannot be null.</param>
		/// <returns>
		/// The number of milliseconds determined from the pattern.
		/// </returns>
		/// <exception cref="SpcfFormatException">Thrown if not a valid SPC formatted string date time representation.</exception>
        private int CompileISO8601PatternForParsing(ref string dateTimeText)
        {
            // Check for milliseconds, just as the parsing routine would
            // We will manually update the output after parsing, since Microsoft has anomolies with this character in one instance
            // vs. its proposed implementation in another.  We have to use the fff same as the ISO8601 SPC standard, instead of
            // their single f.
		    string originalText = dateTimeText;
		    string millisecondsText = null;
            // The text after the first dot, with its trailing character, holds the fractional
            // part; for "2020-03-04T05:06:07.089Z" it is "089Z".
            int indexOfDot = dateTimeText.IndexOf('.');
		    if (indexOfDot != -1)
            {
		        originalText = dateTimeText.Substring(0, indexOfDot);
                millisecondsText = dateTimeText.Substring(indexOfDot + 1, dateTimeText.Length - indexOfDot - 1);
            }

            // Microsoft really doesn't allow much flexibility here on the date portions only that it have milliseconds
            // and hours in an incremental pattern.  Hours, must actually follow an increase in date component units of time.  
            // Otherwise, neither the parsing, nor formatting algorithms seem to work concordantly.
            StringBuilder compiledPattern = new StringBuilder();
            string regexPattern = null;
            // The accepted forms are told apart by the length of the text before any dot: 20 ends
            // in seconds and Z, 19 is seconds followed by a fraction, 17 ends in minutes, 14 in
            // hours, and 11 is the date alone.
            switch (originalText.Length)
            {
                case 20:
                    compiledPattern.Append("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'");
                    regexPattern = "(\\d\\d\\d\\d-\\d\\d-\\d\\dT\\d\\d:\\d\\d:\\d\\dZ)";
                    break;
                case 19:
                    compiledPattern.Append("yyyy'-'MM'-'dd'T'HH':'mm':'ss");
                    // For the length 19 form the regex needs the fraction and Z, while the .NET
                    // pattern covers only the part before the dot, which is all that is passed on
                    // to parsing.
                    regexPattern = "(\\d\\d\\d\\d-\\d\\d-\\d\\dT\\d\\d:\\d\\d:\\d\\d.\\d+Z)";
                    break;
                case 17:
                    compiledPattern.Append("yyyy'-'MM'-'dd'T'HH':'mm'Z'");
                    regexPattern = "(\\d\\d\\d\\d-\\d\\d-\\d\\dT\\d\\d:\\d\\dZ)";
                    break;
                case 14:
                    compiledPattern.Append("yyyy'-'MM'-'dd'T'HH'Z'");
                    regexPattern = "(\\d\\d\\d\\d-\\d\\d-\\d\\dT\\d\\dZ)";
                    break;
                case 11:
                    compiledPattern.Append("yyyy'-'MM'-'dd'Z'");
                    regexPattern = "(\\d\\d\\d\\d-\\d\\d-\\d\\dZ)";
                    break;
            }

            // Determine whether or not we have a valid date and time string, validation only valid ISO8601 format
            bool validPattern = false;
            int milliseconds = 0;
		    // Regex.IsMatch is not anchored, so the text must contain the form rather than be
		    // exactly it.
		    if (regexPattern != null && Regex.IsMatch(dateTimeText, regexPattern))
            {
		        validPattern = true;

                // Check all the factors that can make the date invalid
		        if (millisecondsText != null)
                {
                    // The DateTime object interprets ISO8601 any millisecond (f) pattern as reserved time in the array, instead of dropping off the millisecond
                    // component as stated by the SPC findings.  So, in keeping with that convention, we have to manually implement the dropping of the milliseconds
                    // component and use it externally, when we have fff specified.
                    // Get rid of the Z
                    // The ISO8601 standard states that any fractional value may be appended to the lsb (less significant bit),
                    // which for our purposes is Millisecond, so we drop this component of the ISO8601 string as opposed to the 
                    // implementation from Microsoft 
                    try
                    {
                        // Drops the trailing character, normally the Z, and parses the first three
                        // fraction digits, padded with zeros, so "089Z" gives 89 and "5Z" gives 500;
                        // a failed parse makes the text invalid.
                        milliseconds = Int32.Parse((millisecondsText.Remove(millisecondsText.Length - 1) + "00").Substring(0, 3));
                        
                        // Update the date time text with the truncated pattern for parsing
                        dateTimeText = dateTimeText.Substring(0, indexOfDot);
                    }
                    catch
                    {
                        validPattern = false;
                    }
                }
            }

            // Ensure our pattern is valid prior to a catastophic parsing failure
            if (!validPattern)
            {
                throw new SpcfFormatException("Not a valid SPC-F supported ISO8601 formatted date-time string.");
            }

            // Set the entire compiled pattern to the proper format
            mCompiledPattern = compiledPattern.ToString();
            return milliseconds;
        }

		/// <summary>
		/// Parses the given text based on the pattern associated with this object.
		/// </summary>
		/// <param name="text">The text to be parsed.  Cannot be null.</param>
		/// <returns>
		/// The date and time portions of the text parsed.
		/// </returns>
		/// <exception cref="SpcfNullPointerException">The text was null.</exception>
		/// <exception cref="SpcfFormatException">The pattern has not been set or an unknown formatting exception was thrown.</exception>
        public override SpcfCalendar Parse(string text)
        {
            SpcfParamValidator.CheckIsNotNull(text, "text");

            // Ensure we can even parse the string
            if (mCompiledPattern == null)
            {
                throw new SpcfFormatException();
            }

            SpcfCalendarImpl lintDate = null;
            string formatPattern = mCompiledPattern;

            try
            {
                string dateTimeText = text;
                int milliseconds = 0;
                
                // Date time parsing appears to work differently than the other date time constructs
                if (mUserPattern == "s" || mUserPattern == "S")
                {
                    // Compile and set our ISO pattern so Microsoft allows us to parse SPC, since SPC is a superset to a proper ISO8601 date (drops
                    // the timezone, since Microsoft really doesn't seem to understand offsets, and, as such, parsing is messed up).
                    // We allow any form of ISO8601 from 'years' -> 'milliseconds', but not any lower than milliseconds and all have Z at the end.
				    // Actually, the CompileISO8601PatternForParsing() returns the dropped millisecond value that must be assimilated to the date, again, due to
                    // the anomolies in Microsoft's DateTime approach.
                    milliseconds = CompileISO8601PatternForParsing(ref dateTimeText);
                }

    			// Parse the text to a date
			    DateTime date;
                try
                {
			        // NoCurrentDateDefault makes a time with no date parse as 0001-01-01, which
			        // the year fix below depends on.
			        date = DateTime.ParseExact(dateTimeText, mCompiledPattern, mLocale, DateTimeStyles.AllowLeadingWhite |
				    DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.NoCurrentDateDefault);    
                }
                catch (System.FormatException)
                {
                    // The anomalies mentioned above with peculiarities with Microsoft's handling of milliseconds, the following is required to ensure the date gets
                    // properly parsed within the framework.
                    date = DateTime.ParseExact(FixupDateTimeText(mCompiledPattern, dateTimeText), mCompiledPattern, mLocale, DateTimeStyles.AllowLeadingWhite |
				    DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.NoCurrentDateDefault);    
                }

			    // If we have a millisecond difference, update the date accordingly, since Microsoft
			    // has some creepy behavior around how they interpret 'fff' vs 'f' for milliseconds.
                if (milliseconds > 0)
                {
				    // In order to achieve one of the anomolies with the microsoft date implementation
				    // create another date for milliseconds if they are stupid, due to their bizareness with 
				    // 'fff' vs. 'f' inclusions as a part of the date description
				    date = date.AddMilliseconds(milliseconds);
                }

			    // Default the date to the proper millenium, if not entered.  The base line is 1969, since the epoch
			    // pattern really starts at January 1, 1970.
                if (date.Year == 1 && date.Month == 1 && date.Day == 1)
                {
				    date = date.AddYears(1969);
                }

                lintDate = new SpcfCalendarImpl(date);
            }
            catch (System.FormatException fe)
            {
                throw new SpcfFormatException(fe);
            }
            finally
            {
                mCompiledPattern = formatPattern;
            }

            return lintDate;
        }
        
        private static string sCustomPatternChars = "yMdhHmsEaS";
        private static string sStandardPatternChars = "dDfFgGrRsStT";

        private string mUserPattern;
        private string mCompiledPattern;
        protected CultureInfo mLocale;
    }
}
