/*
 * Compiles a pattern string into a .NET Regex after mapping integer option bits to RegexOptions
 * and rewriting POSIX class escapes with SpcfPOSIXCharClassDecorator. Errors thrown while
 * decorating or compiling become SpcfIllegalArgumentException or SpcfPatternSyntaxException.
 * Matcher wraps the compiled Regex and one input string in a new SpcfMatcherImpl.
 */
using System;
using Intuit.Jalrato.Foundations.Portability.Text.RegularExpressions;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Text.RegularExpressions {
    internal class SpcfPatternImpl : SpcfPattern {
        private System.Text.RegularExpressions.Regex mPlatformSpecific;

        public SpcfPatternImpl(String regex) :
            this(regex, 0) {
        }

        public SpcfPatternImpl(String regex, int options) :
            base(regex, options) {
            System.Text.RegularExpressions.RegexOptions regexOptions = System.Text.RegularExpressions.RegexOptions.None;

            // The bits are 1 for IgnoreCase, 2 for Singleline, 4 for Multiline and 8 for
            // IgnorePatternWhitespace. For example, options 5 gives IgnoreCase | Multiline. Any
            // other bits are ignored.
            if ((options & 1) == 1) {
                regexOptions = regexOptions | System.Text.RegularExpressions.RegexOptions.IgnoreCase;
            }
            if ((options & 2) == 2) {
                regexOptions = regexOptions | System.Text.RegularExpressions.RegexOptions.Singleline;
            }
            if ((options & 4) == 4) {
                regexOptions = regexOptions | System.Text.RegularExpressions.RegexOptions.Multiline;
            }
            if ((options & 8) == 8) {
                regexOptions = regexOptions | System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace;
            }

            try {
                SpcfPOSIXCharClassDecorator demakeDecorator = new SpcfPOSIXCharClassDecorator();
                // The base constructor has already received the undecorated text. Only the
                // decorated text is compiled.
                demakeDecorator.RegexPattern = regex;
                regex = demakeDecorator.Decorate();

                mPlatformSpecific = new System.Text.RegularExpressions.Regex(regex, regexOptions);
            }
            catch (ArgumentOutOfRangeException e) {
                // This catch must come before the ArgumentException catch because
                // ArgumentOutOfRangeException derives from ArgumentException. C# rejects the
                // reverse order.
                throw new SpcfIllegalArgumentException(e);
            }
            catch (ArgumentException e) {
                throw new SpcfPatternSyntaxException(e);
            }
        }

        public override string Regex {
            get {
                // Regex.ToString returns the decorated pattern, so this differs from the
                // constructor argument when POSIX escapes were rewritten.
                return mPlatformSpecific.ToString();
            }
        }

        public System.Text.RegularExpressions.Regex ToSpecific() {
            return mPlatformSpecific;
        }

        public override Intuit.Jalrato.Foundations.Portability.Text.RegularExpressions.SpcfMatcher Matcher(String input) {
            SpcfParamValidator.CheckIsNotNull(input, "input");
            // A new matcher is created per call, so matchers on different inputs keep separate
            // positions.
            return new SpcfMatcherImpl(this, input);
        }
    }
}
