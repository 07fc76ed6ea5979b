/*
 * Raised when a wrap handler cannot build the wrapping exception. The message is fixed, and the
 * construction failure is kept as the inner exception. The WrapFailed value supplies the error id
 * through the module base class.
 */
using System;
using System.Runtime.Serialization;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Handlers
{
    /// <summary>A wrap handler could not build the wrapping exception.</summary>
    [Serializable]
    internal class SpcfWrapFailedException : SpcfExceptionHandlingModuleException
    {
        public SpcfWrapFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SpcfWrapFailedException(Exception cause) : base("Failed to wrap the exception.", cause)
        {
        }

        protected override SpcfExceptionHandlingErrorEnum SpcfExceptionHandlingError
        {
            get { return SpcfExceptionHandlingErrorEnum.WrapFailed; }
        }
    }
}
