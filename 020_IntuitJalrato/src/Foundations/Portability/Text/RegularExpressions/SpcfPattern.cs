namespace Intuit.Jalrato.Foundations.Portability.Text.RegularExpressions {
    /// <summary>
    /// <code>SpcfPattern</code> provides a regular expression's pattern-matching
    /// interface.
    /// 
    /// @version 1.0
    /// 
    /// @since SPC-F 1.4, September 2, 2005
    /// </summary>
    internal abstract class SpcfPattern {
		/// <summary>
		/// No flags are set
		/// </summary>
        public const int None = 0;	

		/// <summary>
		///  Case-insensitive matching
		/// </summary>
        public const int CaseInsensitive = 1;
        
        /// <summary>
		/// A new line character (&#92;n) is matched by the any character metacharacter
		/// (.)
		/// </summary>
		public const int SingleLine = 2;

        /// <summary>
        /// The begin-of-line and end-of-line metachecharacters (^ and $)
        /// (<b>JAVA default is to only match at the beginning and end
        /// of the entire input string</b>)
        /// </summary>
        public const int MultiLine = 4;

        /// <summary>
        /// Comments and extras whitespace are ignored after <code>#</code>.
        /// This will work ONLY if there is no white space characters within comments.
        /// </summary>
        public const int Comments = 8;

        /// <summary>
        /// Creates and return <code>SpcfPattern</code> instance.
        /// 
        /// <param name="regex">a regular expression string</param>
        /// 
        /// <result><code>SpcfPattern</code></result>
        /// </summary>
        public static SpcfPattern CreateInstance(string regex) {
            // The concrete pattern type comes from the factory; this overload passes no option
            // flags.
            return SpcfFactory.Instance.CreateRegexPattern(regex);
        }

        /// <summary>
        /// Creates and return <code>SpcfPattern</code> instance.
        /// 
        /// <param name="regex">a regular expression string</param>
        /// <param name="options">a bit mask flags that alter pattern matching</param>
        /// 
        /// <result><code>SpcfPattern</code></result>
        /// </summary>
        public static SpcfPattern CreateInstance(string regex, int options) {
			// The options value goes to the factory unchanged; any filtering happens when the
			// pattern is constructed.
			return SpcfFactory.Instance.CreateRegexPattern(regex, options);
		}

        /// <summary>
        /// This method returns an associated <code>SpcfMatcher</code> for matching
        /// against the input character sequence.
        /// 
        /// <param name="input">the character sequence to be matched</param>
        /// 
        /// <result>a <code>SpcfMatcher</code></result>
        /// </summary>
        public abstract SpcfMatcher Matcher(string input);

		/// <summary>
		/// This method uses the default match options.
		/// 
		/// <param name="regex">the expression to be compiled</param>
		/// 
		/// <returns>a pattern</returns>
		/// </summary>
        protected SpcfPattern(string regex) : this(regex, 0) {
        }

        /// <summary>
        /// This initializer runs before the constructor body, which then overwrites it with the
        /// checked options.
        /// </summary>
        private int mOptions = 0;

        /// <summary>
        /// This method constructs a pattern based on the specified regular
        /// expression and options (match flags).  The pattern should follow the
        /// specification from http://www.perldoc.com/perl5.8.0/pod/perlre.html
        /// 
        /// <param name="regex">the expression to be compiled</param>
        /// <param name="options">a bit mask flags that alter pattern matching</param>
        /// </summary>
        protected SpcfPattern(string regex, int options) {
        	// A null regex fails first, before the options are looked at.
        	SpcfParamValidator.CheckIsNotNull(regex, "regex");
            // Rebuilds the mask from only the four known flags, so any other bit makes it differ
            // from options. For example, 5 (CaseInsensitive and MultiLine) passes, 0 (None)
            // passes, and 16 filters to 0 and throws.
            int filteredOptions = 0;

            if ((options & CaseInsensitive) == CaseInsensitive) {
                filteredOptions |= CaseInsensitive;
            }

            if ((options & SingleLine) == SingleLine) {
                filteredOptions |= SingleLine;
            }

            if ((options & MultiLine) == MultiLine) {
                filteredOptions |= MultiLine;
            }

            if ((options & Comments) == Comments) {
                filteredOptions |= Comments;
            }

			// Throws with the default message; it does not name the rejected bits.
			if (filteredOptions != options) {
                throw new SpcfIllegalArgumentException();
            }

			// The options are stored before the regex check. If Validate throws on a possessive
			// quantifier or unbalanced brackets, construction fails and no instance is handed out.
			mOptions = options;

            // SPC-F does not support possessive quantifiers yet...
            // So catch this problem at parse time...
            SpcfRegexValidator.Validate(regex);
		}

        /// <summary>
        /// This method returns the options
        /// 
        /// <returns>options</returns>
        /// </summary>
        public virtual int Options {
            // Always one of the four flags or a combination of them, because the constructor
            // rejected every other bit.
            get {
                return mOptions;
            }
        }

        /// <summary>
        /// This method returns the regular expression pattern.
        /// 
        /// <returns>a regular expression pattern</returns>
        /// </summary>
        public abstract string Regex {
            get;
        }

        /// <summary>
        /// Returns the expression text only; the options are not included.
        /// </summary>
        public override string ToString() {
            return Regex;
		}
	}
}
