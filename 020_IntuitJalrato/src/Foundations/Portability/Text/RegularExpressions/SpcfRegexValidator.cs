namespace Intuit.Jalrato.Foundations.Portability.Text.RegularExpressions {
    /// <summary>
    /// This class validates regular expression for possessive qualifiers and
    /// throw an exception if it's found.  This is necessary because .NET 2.0
    /// does not support possessive qualifiers and there's no simple way to throw
    /// an equivalent (but not necessarily identical) exception for possessive
    /// qualifiers.
    /// 
    /// @version 1.0
    /// 
    /// @since SPC-F 1.4, September 2, 2005
    /// </summary>
    internal class SpcfRegexValidator {
        public SpcfRegexValidator() {
        }

        /// <summary>
        /// Validates regular expression.  Throws <code>SpcfPatternSyntaxException</code>
        /// if the <code>inputRegex</code> is found to have possessive qualifier.
        /// 
        /// <param name="inputRegex">a regular expression</param>
        /// 
        /// <exception cref="SpcfPatternSyntaxException">if possessive qualifier is found</exception>
        /// </summary>
        public static void Validate(string inputRegex) {
            // Null input passes, because the check below returns false for null. Unbalanced
            // brackets throw from inside the check, before any quantifier is found.
            if (ContainsPossessiveQuantifier(inputRegex)) {
                throw new SpcfPatternSyntaxException("possessive quantifiers are not supported in SPC-F!");
            }
        }

        /// <summary>
        /// Whether the specified regular expression contains possessive qualifier.
        /// 
        /// <param name="inputRegex">a regular expression</param>
        /// 
        /// <returns>
        /// <code>true</code> if the <code>inputRegex</code> has possessive qualifier
        /// otherwise <code>false</code>
        /// </returns>
        /// </summary>
        public static bool ContainsPossessiveQuantifier(string inputRegex) {
            bool rc = false;

            // Null input returns false.
            if (inputRegex != null) {
                for (int i = 0; i < inputRegex.Length; ++i) {
                    char ch = inputRegex[i];

                    // If we found a [, we need skip with until it is ended...
                    if ((ch == '[' || ch == '{') && !SpcfRegexUtil.IsEscaped(inputRegex, ch, i)) {
                        // Corresponding closing brace...
                        char closingBrace = (ch == '[' ? ']' : '}');
                        // Jump to corresponding closing brace...
                        int closingBracketIdx = SpcfRegexUtil.FindClosingBracketIdx(inputRegex, 
                            closingBrace, i);
                        // [...] classes and {...} counts are skipped whole, so a '+' inside them
                        // is never tested. After the jump, the loop's ++i resumes just past the
                        // closer, so in a{2}+ the '+' at index 4 is still checked against the '}'.
                        if ((closingBracketIdx < 0) || (closingBracketIdx >= inputRegex.Length)) {
                            throw new SpcfPatternSyntaxException();
                        }
                        // Jump ahead...
                        i = closingBracketIdx;
                    } else if ((ch == ']' || ch == '}') && !SpcfRegexUtil.IsEscaped(inputRegex, ch, i)) {
                        // A closer reached outside any skipped span has no opener. For example, a]
                        // throws.
                        throw new SpcfPatternSyntaxException("Unbalanced brackets count");
                    }

                    // A '+' right after an unescaped ?, +, * or } marks a possessive quantifier:
                    // a*+, a++, a?+ and a{2}+ all return true, and [a]++ is caught by its second
                    // '+'. The i - 1 >= 0 test keeps a leading '+' from reading index -1.
                    if (inputRegex[i] == '+' && !SpcfRegexUtil.IsEscaped(inputRegex, ch, i) && i - 1 >= 0) {
                        char ch1 = inputRegex[i - 1];
                        if ((ch1 == '?' || ch1 == '+' || ch1 == '*' || ch1 == '}') 
                                && !SpcfRegexUtil.IsEscaped(inputRegex, ch1, i - 1)) {
                            rc = true;
                            // Stops at the first hit, so bracket errors later in the string are
                            // not reported.
                            break;
                        }
                    }
                } // for (int i = 0; i < inputRegex.length(); ++i)
            } // if (inputRegex != null)

            return rc;
       }
    }
}
