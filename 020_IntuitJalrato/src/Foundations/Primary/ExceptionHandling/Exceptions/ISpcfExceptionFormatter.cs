/*
 * Turns an exception into a string for output.
 */
namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions {
    using System;

    internal interface ISpcfExceptionFormatter {
        string FormatException(Exception ex);
    }
}
