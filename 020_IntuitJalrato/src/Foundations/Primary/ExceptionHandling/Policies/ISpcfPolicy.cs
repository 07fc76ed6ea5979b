/*
 * Named exception-handling policy that maps an exception to a SpcfExceptionRecommendation. Its
 * PolicyName can be both read and set.
 */
namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Policies {
    using System;
    using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers;

    internal interface ISpcfPolicy {
        string PolicyName { get; set; }
        SpcfExceptionRecommendation HandleException(Exception ex);
    }
}
