/*
 * Rewrites \p{Name} escapes that name POSIX classes into explicit character ranges before a
 * pattern is compiled, because .NET reads \p{...} as a Unicode category or block name. Decorate
 * finds each \p{ followed by five or six letters and passes it to ReplacePosixClass. That method
 * leaves a hit unchanged when SpcfRegexUtil reports it as escaped, and otherwise gets the ranges
 * from GetPosixClassValue. Unknown names come back as written. Known ones are wrapped in brackets
 * unless they already sit inside a character class.
 */
using System;
using Intuit.Jalrato.Foundations.Portability.Text.RegularExpressions;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Text.RegularExpressions {
    class SpcfPOSIXCharClassDecorator : SpcfRegexDecorator {

        /// <summary>
        /// A null RegexPattern gives a null result.
        /// </summary>
        public override string Decorate() {
            string posixClassDecorated = null;
            if (RegexPattern != null) {
                // Group 1 is the whole escape and group 2 is the name. Names of other lengths
                // never reach the evaluator and stay as written.
                posixClassDecorated = System.Text.RegularExpressions.Regex.Replace(RegexPattern,
                        @"(\\p\{([a-zA-Z]{5,6})\})",
                        new System.Text.RegularExpressions.MatchEvaluator(ReplacePosixClass));
            }
            return posixClassDecorated;
        }

        private string ReplacePosixClass(System.Text.RegularExpressions.Match m) {
            int posixClassStartIdx = m.Groups[1].Index;
            // The index is that of the backslash in RegexPattern. When IsEscaped reports it as
            // escaped, the matched text is returned exactly as found.
            if (SpcfRegexUtil.IsEscaped(RegexPattern, '\\', posixClassStartIdx)) {
                return m.Groups[0].Value;
            }

            //Take the second group in Regex string, which is posixClass..
            String posixClass = m.Groups[2].Value;
            return GetPosixClassValue(posixClass, posixClassStartIdx);
        }

        /**
         * If the posixClass is not within character class, it will add surrounded bracket for style (e.g [a-z]) ...
         * @return
         *   String
         */
        private string GetPosixClassValue(string posixClass, int posixClassStartIdx) {
            // Names are compared case-sensitively, so "digit" is not mapped. Example: "\p{Digit}"
            // standing alone becomes "[0-9]", and "[\p{Digit}x]" becomes "[0-9x]" because it is
            // already inside brackets.
            String regex = null;
            if (posixClass == "Lower") {
                regex = "a-z";
            }
            else if (posixClass == "Upper") {
                regex = "A-Z";
            }
            else if (posixClass == "ASCII") {
                regex = "\\x00-\\x7F";
            }
            else if (posixClass == "Alpha") {
                regex = "A-Za-z";
            }
            else if (posixClass == "Digit") {
                regex = "0-9";
            }
            else if (posixClass == "Alnum") {
                regex = "A-Za-z0-9";
            }
            else if (posixClass == "Punct") {
                regex = "!\"#$%&'()*+,-./:;<=>?@\\[\\]^_`{|}~\\\\";
            }
            else if (posixClass == "Graph") {
                regex = "a-zA-Z0-9!\"#$%&'()*+,-./:;<=>?@\\[\\]^_`{|}~\\\\";
            }
            else if (posixClass == "Print") {
                regex = "a-zA-Z0-9 !\"#$%&'()*+,-./:;<=>?@\\[\\]^_`{|}~\\\\";
            }
            else if (posixClass == "Blank") {
                regex = " \\t";
            }
            else if (posixClass == "Cntrl") {
                regex = "\\x00-\\x1F\\x7F";
            }
            else if (posixClass == "XDigit") {
                regex = "0-9a-fA-F";
            }
            else if (posixClass == "Space") {
                regex = " \\t\\n\\x0B\\f\\r";
            }

            if (regex == null) {
                // Rebuilds the unrecognized escape unchanged so .NET can interpret it.
                return "\\p{" + posixClass + "}";
            }

            if (!SpcfRegexUtil.IsWithinCharacterClass(RegexPattern, posixClassStartIdx)) {
                regex = "[" + regex + "]";
            }

            return regex;
        }
    }
}
