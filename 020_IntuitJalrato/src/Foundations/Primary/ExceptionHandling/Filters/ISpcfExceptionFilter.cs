/*
 * Decides for each exception whether to handle it, returning a SpcfFilterDecision.
 */
namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters {
    using System;

    internal interface ISpcfExceptionFilter {
        SpcfFilterDecision ShouldHandle(Exception ex);
    }
}
