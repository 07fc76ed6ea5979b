using System;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;

namespace Intuit.Jalrato.Foundations.PrimarySpecific.ExceptionHandling.Exceptions {
    /// <summary>Reads facts about an exception from the .NET runtime.</summary>
    internal class SpcfExceptionUtilityImpl : SpcfExceptionUtility {
        /// <summary>
        /// The full name of the class whose method threw the exception, or null when the
        /// exception was never thrown.
        /// </summary>
        public override String GetExceptionThrowerClassName(Exception ex) {
            if (ex.TargetSite == null || ex.TargetSite.DeclaringType == null) {
                return null;
            }
            return ex.TargetSite.DeclaringType.FullName;
        }
    }
}
