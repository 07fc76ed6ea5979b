/*
 * Callback contract that is handed each internal exception that gets reported to it.
 */
namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Profiling {
    using System;

    internal interface ISpcfProfilingObserver {
        void ObserveInternalException(Exception exception);
    }
}
