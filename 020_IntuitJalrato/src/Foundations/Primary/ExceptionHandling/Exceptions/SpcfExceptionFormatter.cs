using System;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions {
    /// <summary> 
    /// This is the base class of all formatters, this is so that different
    /// formats can be used for each exception type.
    /// 
    /// </summary>
    internal abstract class SpcfExceptionFormatter : ISpcfExceptionFormatter {
        /// <summary>
        /// Derived types supply the formatting itself through DoFormatException.
        /// </summary>
        protected SpcfExceptionFormatter() {
        }

        /// <summary>
        /// A null exception is rejected here, so implementations never receive null.
        /// </summary>
        public virtual System.String FormatException(System.Exception ex) {
            SpcfParamValidator.CheckIsNotNull(ex, "ex");
            return DoFormatException(ex);
        }

        protected abstract System.String DoFormatException(System.Exception ex);
    }
}
