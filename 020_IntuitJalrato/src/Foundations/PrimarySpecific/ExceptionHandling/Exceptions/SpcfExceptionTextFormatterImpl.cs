using System;
using System.Text;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;

namespace Intuit.Jalrato.Foundations.PrimarySpecific.ExceptionHandling.Exceptions {
    /// <summary>
    /// Formats an exception and its inner exceptions as text: for each, the type, the message,
    /// the operational id of a portable exception, and the stack trace.
    /// </summary>
    internal class SpcfExceptionTextFormatterImpl : SpcfExceptionTextFormatter {
        protected override String DoFormatException(Exception ex) {
            StringBuilder sb = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException) {
                if (e != ex) {
                    sb.Append("Inner exception: ");
                }
                sb.Append(e.GetType().FullName).Append(": ").Append(e.Message);
                ISpcfException spex = e as ISpcfException;
                if (spex != null && spex.OperationalId != null) {
                    sb.Append(" [OperationalId: ").Append(spex.OperationalId).Append("]");
                }
                sb.Append(Environment.NewLine);
                if (e.StackTrace != null) {
                    sb.Append(e.StackTrace).Append(Environment.NewLine);
                }
            }
            return sb.ToString();
        }
    }
}
