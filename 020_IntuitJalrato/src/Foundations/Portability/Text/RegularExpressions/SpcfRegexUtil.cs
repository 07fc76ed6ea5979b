namespace Intuit.Jalrato.Foundations.Portability.Text.RegularExpressions {
    /// <summary>
    /// <code>SpcfRegexUtil</code> is a utility class that makes it easier
    /// to work with SPC-F regular expression.  It provides a number of
    /// static methods that helps in the processing of regular expressions.
    /// 
    /// @version 1.0
    /// 
    /// @since SPC-F 1.4, September 2, 2005
    /// </summary>
    internal sealed class SpcfRegexUtil {
    	/// <summary>
    	/// The private constructor allows no instances; every member is static.
    	/// </summary>
    	private SpcfRegexUtil() {
    	}
    	
        /// <summary>
        /// Indicates an escapement according to Perl regular expression.
        /// For example in perl format, <code>$</code> and <code>@</code> have special
        /// meanings.  They're used for defining local and global variable names.
        /// However, in an attempt to use them as ordinary characters, without
        /// their special meanings, can be accomplished either by prefixing them
        /// with an escape character, <code>\</code> (backward-slash), or enclose them
        /// within a character class or union (introduced by wrapping characters
        /// with <code>[]</code>).  Please note that the character 
        /// class and range are mutually exclusive.  For example, in Perl, 
        /// <code>\x45</code> has a special meaning, which is represented by 
        /// <code>E</code>.  However it can be treated as ordinary character by 
        /// changing into <code>[\x45]</code>.
        /// 
        /// <param name="inputRegex">a regular expression</param>
        /// <param name="metaChar">a meta character</param>
        /// <param name="metaCharIdx">
        /// an index on the regular expression that contains a meta character
        /// </param>
        /// 
        /// <returns><code>true</code> if its specified to be an escaped character, 
        /// otherwise returns <code>false</code></returns>
        /// </summary>
		public static bool IsEscaped(string inputRegex, char metaChar, int metaCharIdx) {
            // Escaping depends only on how many backslashes sit directly before metaCharIdx.
            bool rc = false;

            // A result of -1 means no backslash precedes the index; this also covers index 0,
            // where the lookup starts at -1.
            int continuousEscapeCount = BacktrackContinuousEscapeCount(inputRegex, metaCharIdx - 1);
            if (continuousEscapeCount > 0) {
                // if preceeding escape count (_including_ current meta character) is odd number,
                // it should be treated as escaped character
                if (continuousEscapeCount % 2 == 1) {
                    rc = true;
                }
            }

            return rc;
        }


        /// <summary>
        /// Backtracks <code>fromIdx</code> index on the specified <code>inputRegex</code>
        /// to find the number of continuous escape character.
        /// 
        /// <param name="inputRegex">a regular expression</param>
        /// <param name="fromIdx">backtrack from on the specified index</param>
        /// 
        /// <returns>the number of continuous escape character</returns>
        /// </summary>
        public static int BacktrackContinuousEscapeCount(string inputRegex, int fromIdx) {
            // Returns -1 when the start is out of range or is not a backslash, so 0 is never
            // returned; otherwise the result is at least 1.
            if (inputRegex == null || inputRegex.Length == 0 || fromIdx < 0 || fromIdx >= inputRegex.Length 
                    || (inputRegex[fromIdx] != '\\')) {
                return -1;
            }
            int continuousEscapeCount = 0;
            // Walks left until index -1 or the first non-backslash. For example, in a\\\( starting
            // from the third backslash gives 3.
            while ((fromIdx >= 0) && (inputRegex[fromIdx] == '\\')) {
                ++continuousEscapeCount;
                --fromIdx;
            }

            return continuousEscapeCount;
        }

        /// <summary>
        /// This method returns an opening brace that corresponds to a brace specified.
        /// 
        /// <param name="closingBracket">a closing brace</param>
        /// 
        /// <returns>an opening brace</returns>
        /// 
        /// <seealso cref="GetClosingBracket">GetClosingBracket(string)</seealso>
        /// </summary>
        public static char GetOpeningBracket(char closingBracket) {
            // (char)0 is the result for anything other than ], ) or }; callers test for it before
            // using the value.
            char openingBracket = (char) 0;
            switch(closingBracket) {
                case ']':
                    openingBracket = '[';
                    break;
                case ')':
                    openingBracket = '(';
                    break;
                case '}':
                    openingBracket = '{';
                    break;
                default:
                    break;
            }
            return openingBracket;
        }

        /// <summary>
        /// This method returns an closing brace that corresponds to a brace specified.
        /// 
        /// <param name="openingBracket">an opening brace</param>
        /// 
        /// <returns>a closing brace</returns>
        /// 
        /// <seealso cref="GetOpeningBracket">GetOpeningBracket(string)</seealso>
        /// </summary>
        public static char GetClosingBracket(char openingBracket) {
            // (char)0 is the result for anything other than [, ( or {; callers test for it before
            // using the value.
            char closingBracket = (char) 0;
            switch(openingBracket) {
                case '[':
                    closingBracket = ']';
                    break;
                case '(':
                    closingBracket = ')';
                    break;
                case '{':
                    closingBracket = '}';
                    break;
                default:
                    break;
            }
            return closingBracket;
        }

        /// <summary>
        /// Finds an opening brace index that corresponds to a closing brace index
        /// and closing brace specified.
        /// 
        /// <param name="inputRegex">a regular expression</param>
        /// <param name="openingBracket">a opening bracket</param>
        /// <param name="closingBracketIdx">
        /// a closing brace on the regular expression
        /// </param>
        /// 
        /// <returns>corresponding opening brace index</returns>
        /// </summary>
        public static int FindOpeningBracketIdx(string inputRegex, char openingBracket, int closingBracketIdx) {
            // Corresponding closing brace...
            char closingBracket = GetClosingBracket(openingBracket);
            // Returns -1 for an unknown bracket, empty or null text, an index out of range, or an
            // index that does not hold the closing bracket. After this point the method either
            // returns an index or throws.
            if (closingBracket == (char) 0 || inputRegex == null || inputRegex.Length == 0 || closingBracketIdx < 0 
                    || closingBracketIdx >= inputRegex.Length 
                    || (inputRegex[closingBracketIdx] != closingBracket)) {
                return -1;
            }

            int openingBracketIdx = -1;
            // The count goes down for each unescaped closer and up for each unescaped opener met
            // while scanning left. Reaching bot (1) means the match is found. For example, in
            // ((a)) from index 4: ')' at 3 gives -1, '(' at 1 gives 0, and '(' at 0 gives 1, so
            // the result is 0.
            int stackTopIdx = 0;
            const int bot = 1;
            // Back track from position closingBrace to find the openingBrace index...
            for (int i = closingBracketIdx - 1; i >= 0; --i) {
                // Try to find the openingBrace index...
                if (inputRegex[i] == openingBracket && !IsEscaped(inputRegex, inputRegex[i], i)) {
                    // If it's [{(, then cancel an pair off...
                    if (openingBracket == '(' || openingBracket == '[') {
                        ++stackTopIdx;
                        if (stackTopIdx == bot) {
                            // Found it...
                            openingBracketIdx = i;
                            break;
                        }
                    } else {
                        // Because in java, Pattern.compile("{{{") will throw a runtime 
                        // exception with a message "dangling meta character '{', so we 
                        // don't have to keep track with stack!!!
                        // Found it...
                        openingBracketIdx = i;
                        // For '{' there is no nesting count: the first unescaped '{' to the left
                        // is taken.
                        break;
                    }
                } else if (inputRegex[i] == closingBracket && !IsEscaped(inputRegex, inputRegex[i], i)) {
                    // An } can not be used within a regular expression, as it will match 
                    // against literal expression.
                    // For example, Regular expression [abc\\{test}] will match against
                    // character class
                    // Regular expression [abc\\{test\\}] will match against literal
                    // < {test\}>
                    if (closingBracket == ')' || closingBracket == ']') {
                        --stackTopIdx;
                        if (stackTopIdx == bot) {
                            throw new SpcfPatternSyntaxException(
                                "Unbalanced brackets count");
                        }
                    } else {
                        // An unescaped '}' met before any '{' while scanning left throws instead
                        // of nesting.
                        throw new SpcfPatternSyntaxException(
                            "Unbalanced brackets count");
                    }
                }
            } // for (int i = closingBracketIdx - 1; i >= 0; --i)

            // Did not find it???
            if (openingBracketIdx == -1) {
                // Reached when the scan reaches the start without a match. For example, a) throws
                // here rather than returning -1.
                throw new SpcfPatternSyntaxException("Unbalanced brackets count");
            }
            return openingBracketIdx;
        }

        /// <summary>
        /// Finds an closing brace index that corresponds to an opening brace index
        /// and opening brace specified.
        /// 
        /// <param name="inputRegex">a regular expression</param>
        /// <param name="closingBracket">a closing bracket</param>
        /// <param name="openingBracketIdx">
        /// an opening brace on the regular expression
        /// </param>
        /// 
        /// <returns>corresponding closing brace index</returns>
        /// </summary>
        public static int FindClosingBracketIdx(string inputRegex, char closingBracket, int openingBracketIdx) {
            // Corresponding opening brace...
            char openingBracket = GetOpeningBracket(closingBracket);
            // Returns -1 for an unknown bracket, empty or null text, an index out of range, or an
            // index that does not hold the opening bracket. After this point the method either
            // returns an index or throws.
            if (openingBracket == (char) 0 || inputRegex == null || inputRegex.Length == 0 || openingBracketIdx < 0 
                    || openingBracketIdx >= inputRegex.Length 
                    || (inputRegex[openingBracketIdx] != openingBracket)) {
                return -1;
            }

            int closingBracketIdx = -1;
            // The count starts at 1 for the opener itself, and bot is 0. For example, in (a(b))
            // from index 0: '(' at 2 gives 2, ')' at 4 gives 1, and ')' at 5 gives 0, so the
            // result is 5.
            int stackTopIdx = 1;
            const int bot = 0;
            // Scan forward from position openingBrace to find the closingBrace index...
            for (int i = openingBracketIdx + 1; i < inputRegex.Length; ++i) {
                // Try to find the closingBrace index...
                if (inputRegex[i] == closingBracket && !IsEscaped(inputRegex, inputRegex[i], i)) {
                    // if it's ]} then cancel an pair off..
                    if (closingBracket == ')' || closingBracket == ']') {
                        --stackTopIdx;
                        if (stackTopIdx == bot) {
                            // Found it...
                            closingBracketIdx = i;
                            break;
                        }
                    } else {
                        // Because in java, Pattern.compile("}}}") will throw a runtime 
                        // exception with a message "dangling meta character '}', so we 
                        // don't have to keep track with stack!!!
                        // Found it...
                        closingBracketIdx = i;
                        // For '}' there is no nesting count: the first unescaped '}' to the right
                        // is taken.
                        break;
                    }
                } else if (inputRegex[i] == openingBracket && !IsEscaped(inputRegex, inputRegex[i], i)) {
                    // An { can not be used within a regular expression, as it will match 
                    // against literal expression.
                    // For example, Regular expression [abc\\{test}] will match against
                    // character class
                    // Regular expression [abc\\{test\\}] will match against literal
                    // < {test\}>
                    if (openingBracket == '(' || openingBracket == '[') {
                        ++stackTopIdx;
                        if (stackTopIdx == bot) {
                            throw new SpcfPatternSyntaxException(
                                "Unbalanced brackets count");
                        }
                    } else {
                        // An unescaped '{' before the closing '}' throws. For example, {2,{3} is
                        // rejected.
                        throw new SpcfPatternSyntaxException(
                            "Unbalanced brackets count");
                    }
                }
            } // for (int i = openingBracketIdx + 1; i < inputRegex.length(); ++i)

            // Did not find it???
            if (closingBracketIdx == -1) {
                // Reached when no closer appears before the end. For example, (ab throws here
                // rather than returning -1.
                throw new SpcfPatternSyntaxException("Unbalanced brackets count");
            }
            return closingBracketIdx;
        }

        /// <summary>
        /// Whether the specified index on the specified regular expression
        /// is within a character class, <code>false</code> if the specified index
        /// is enclosed within the regular expression or enclosed within a character
        /// range, <code>true</code> if it's within character class.
        /// 
        /// <param name="inputRegex">a regular expression</param>
        /// <param name="idx">a index on the regular expression</param>
        /// 
        /// <returns>whether a meta character is within a character class</returns>
        /// </summary>
        public static bool IsWithinCharacterClass(string inputRegex, int idx) {
            // Not within a character class...
            if (inputRegex == null || idx < 0 || idx >= inputRegex.Length) {
                // A null string or an out-of-range index gives false rather than throwing.
                return false;
            }

			bool rc = false;
            // The search starts at idx itself. If idx holds the ']', that bracket is taken, and
            // the strict test below then reports it as outside the class.
            int rightmostCloseBraceIdx = -1;
            // Search for ] index starting from pos idx...
            for (int i = idx; i < inputRegex.Length; ++i) {
                char ch = inputRegex[i];
                if (ch == ']' && !IsEscaped(inputRegex, ']', i)) {
                    rightmostCloseBraceIdx = i;
                    break;
                }
            } // for (int i = idx; i < inputRegex.length(); ++i)

            // Found a ] after pos idx...
            if (rightmostCloseBraceIdx != -1) {
                // This call may throw SpcfPatternSyntaxException on unbalanced input; the
                // exception is not caught here.
                int leftmostOpenBraceIdx = FindOpeningBracketIdx(inputRegex, 
                    '[', rightmostCloseBraceIdx);
                // The bounds are strict, so the brackets themselves count as outside. For example,
                // in x[ab]y, index 3 gives close 5, open 1 and true; index 0 gives false; index 5
                // gives false.
                if (leftmostOpenBraceIdx >= 0 
                        && (idx > leftmostOpenBraceIdx) && (idx < rightmostCloseBraceIdx)) {
                    rc = true;
                }
            }
            // Didn't find a ] after pos idx, not within a character class...
            return rc;
        }
    }
}
