/*
 * Abstract root of the exception handling module's exceptions. It fixes the module as
 * ExceptionHandling and takes the error id from the enum value each subclass returns through
 * SpcfExceptionHandlingError, so a concrete exception only needs to supply that value and its
 * constructors.
 */
using System;
using System.Runtime.Serialization;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions
{
    /// <summary>
    /// Base of the exception handling module's exceptions. Each subclass names its
    /// SpcfExceptionHandlingErrorEnum value, which becomes the error id.
    /// </summary>
    [Serializable]
    internal abstract class SpcfExceptionHandlingModuleException : SpcfArchitectureException
    {
        public SpcfExceptionHandlingModuleException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SpcfExceptionHandlingModuleException(String message) : base(message)
        {
        }

        public SpcfExceptionHandlingModuleException(String message, Exception cause) : base(message, cause)
        {
        }

        public SpcfExceptionHandlingModuleException(Exception cause) : base(cause)
        {
        }

        protected override int ErrorIdForDefiningType
        {
            // Reads the subclass's override, so the id follows whichever concrete type was
            // actually thrown.
            get { return SpcfExceptionHandlingError.Id; }
        }

        protected override SpcfArchitectureModuleEnum SpcfArchitectureModule
        {
            get { return SpcfArchitectureModuleEnum.ExceptionHandling; }
        }

        protected abstract SpcfExceptionHandlingErrorEnum SpcfExceptionHandlingError { get; }
    }
}
