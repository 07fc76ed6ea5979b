/*
 * Provides exception helpers. CreateInstance supplies a platform-specific implementation that
 * finds the thrower's class name, and a static method joins the operational ids of a chain of
 * nested exceptions into one trace.
 */
using System;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions {
    internal abstract class SpcfExceptionUtility {
        protected SpcfExceptionUtility() {
        }

        public static SpcfExceptionUtility CreateInstance() {
            return new Intuit.Jalrato.Foundations.PrimarySpecific.ExceptionHandling.Exceptions.SpcfExceptionUtilityImpl();
        }

        /// <summary>
        /// Returns the name of the class that threw the exception.
        /// </summary>
        public abstract System.String GetExceptionThrowerClassName(System.Exception ex);

        /// <summary>
        /// Walks the InnerException chain recursively. For example, an ISpcfException with id A
        /// that wraps one with id B, which in turn wraps a plain exception, yields A-B-J on the
        /// Java platform and A-B-W elsewhere.
        /// </summary>
        public static System.String GetOperationalIdTrace(System.Exception ex) {
            if (!(ex is Intuit.Jalrato.Foundations.Portability.ISpcfException)) {
                if (Intuit.Jalrato.Foundations.Portability.SpcfSystem.IsJavaPlatform()) {
                    return "J";
                }
                return "W";
            }
            Intuit.Jalrato.Foundations.Portability.ISpcfException baseEx = (Intuit.Jalrato.Foundations.Portability.ISpcfException)ex;
            System.String innerExceptionTrace = null;
            if (ex.InnerException != null) {
                innerExceptionTrace = GetOperationalIdTrace(ex.InnerException);
            }
            if (innerExceptionTrace == null) {
                return baseEx.OperationalId;
            }
            return baseEx.OperationalId + "-" + innerExceptionTrace;
        }
    }
}
