/*
 * Raised when a log handler fails. Its message is fixed, and the logging failure travels as the
 * inner exception. The LogFailed value gives it its error id through the module base class.
 */
using System;
using System.Runtime.Serialization;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers
{
    /// <summary>A log handler could not log the exception.</summary>
    [Serializable]
    internal class SpcfLogFailedException : SpcfExceptionHandlingModuleException
    {
        public SpcfLogFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SpcfLogFailedException(Exception cause) : base("Failed to log the exception.", cause)
        {
        }

        protected override SpcfExceptionHandlingErrorEnum SpcfExceptionHandlingError
        {
            get { return SpcfExceptionHandlingErrorEnum.LogFailed; }
        }
    }
}
