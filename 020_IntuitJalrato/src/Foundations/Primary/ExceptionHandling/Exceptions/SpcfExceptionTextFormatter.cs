/*
 * Abstract base for text exception formatters. CreateInstance returns the platform-specific
 * SpcfExceptionTextFormatterImpl, and formatting still passes through the inherited null check on
 * the exception.
 */
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions {
    /// <summary> 
    /// Base class for all text formatters.
    /// 
    /// </summary>
    internal abstract class SpcfExceptionTextFormatter : SpcfExceptionFormatter {
        protected SpcfExceptionTextFormatter() {
        }

        public static SpcfExceptionTextFormatter CreateInstance() {
            return new Intuit.Jalrato.Foundations.PrimarySpecific.ExceptionHandling.Exceptions.SpcfExceptionTextFormatterImpl();
        }
    }
}
