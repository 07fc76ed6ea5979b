/*
 * Exception for a malformed regular expression, built on SpcfPortabilityModuleException and tied
 * to the InvalidRegex error entry. SpcfRegexUtil and SpcfRegexValidator throw it with texts such
 * as "Unbalanced brackets count". The validator also throws it with no text, which gives the
 * default message. A static constructor fetches that default once from the entry's id.
 */
using System;

using SerializationInfo = System.Runtime.Serialization.SerializationInfo;
using StreamingContext = System.Runtime.Serialization.StreamingContext;

namespace Intuit.Jalrato.Foundations.Portability.Text.RegularExpressions {
    /// <summary>
    /// A <code>SpcfPatternSyntaxException</code> is thrown by the
    /// SPC-F API when a regular pattern is specified incorrectly.
    /// 
    /// @version 1.0
    /// 
    /// @since SPC-F 1.4, September 2, 2005
    /// </summary>
    [Serializable]
    internal class SpcfPatternSyntaxException : SpcfPortabilityModuleException {
        private const long serialVersionUID = 3905448606209470574L;
        private static string sMessage;

        public SpcfPatternSyntaxException(SerializationInfo info, StreamingContext context) : base(info, context)  {
        }

        public override void GetObjectData (SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Runs before any instance exists, so sMessage is set by the time the no-message
        /// constructors pass it to the base.
        /// </summary>
        static SpcfPatternSyntaxException() {
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.InvalidRegex.Id);
        }

        /// <summary>
        /// ContainsPossessiveQuantifier throws through this constructor when FindClosingBracketIdx
        /// gives back an index that is negative or past the end of the regex. The message then
        /// comes from the InvalidRegex entry.
        /// </summary>
        public SpcfPatternSyntaxException() : base(sMessage) {
        }

        public SpcfPatternSyntaxException(string message) : base(message) {
        }

        public SpcfPatternSyntaxException(string message, Exception e) : base(message, e) {
        }

        public SpcfPatternSyntaxException(Exception e) : base(e) {
        }

        public SpcfPatternSyntaxException(int applicationId, int architectureId, int moduleId) : base(sMessage, applicationId, architectureId, moduleId) {
        }

        public SpcfPatternSyntaxException(string message, int applicationId, int architectureId, int moduleId) : base(message, applicationId, architectureId, moduleId) {
        } 
 
        public SpcfPatternSyntaxException(string message, Exception e, int applicationId, int architectureId, int moduleId) : base(message, e, applicationId, architectureId, moduleId) {
        }

        public SpcfPatternSyntaxException(Exception e, int applicationId, int architectureId, int moduleId) : base(e, applicationId, architectureId, moduleId) {
        }
 
        /// <summary>
        /// Matches the entry the default message is taken from, so the reported error and the
        /// default text agree.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError {
            get { 
                return SpcfPortabilityErrorEnum.InvalidRegex;
            }
        }

    }
}
