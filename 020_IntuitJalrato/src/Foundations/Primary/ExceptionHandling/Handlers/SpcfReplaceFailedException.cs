/*
 * Raised when a replace handler cannot build the replacing exception. The message is fixed, and
 * the construction failure is kept as the inner exception. The ReplaceFailed value supplies the
 * error id through the module base class.
 */
using System;
using System.Runtime.Serialization;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers
{
    /// <summary>A replace handler could not build the replacing exception.</summary>
    [Serializable]
    internal class SpcfReplaceFailedException : SpcfExceptionHandlingModuleException
    {
        public SpcfReplaceFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SpcfReplaceFailedException(Exception cause) : base("Failed to replace the exception.", cause)
        {
        }

        protected override SpcfExceptionHandlingErrorEnum SpcfExceptionHandlingError
        {
            get { return SpcfExceptionHandlingErrorEnum.ReplaceFailed; }
        }
    }
}
