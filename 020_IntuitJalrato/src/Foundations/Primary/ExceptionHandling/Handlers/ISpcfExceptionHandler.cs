/*
 * Handles an exception and returns a recommendation. OriginalException is write-only and is set
 * apart from the exception argument.
 */
namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers {
    using System;

    internal interface ISpcfExceptionHandler {
        Exception OriginalException { set; }
        SpcfExceptionRecommendation HandleException(Exception ex);
    }
}
