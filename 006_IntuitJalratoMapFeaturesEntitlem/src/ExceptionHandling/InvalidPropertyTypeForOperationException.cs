/*
 * Carries the InvalidPropertyTypeForOperation error code. PropertyTypeDescriptor throws it when an
 * enumeration lookup is made on a type without an enumeration constraint. The constructors forward
 * the code, message and inner exception to CustomException, and the protected one supports
 * deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
    [Serializable()]
    public class InvalidPropertyTypeForOperationException : CustomException
    {
        public InvalidPropertyTypeForOperationException()
            : base(CustomErrors.Code.InvalidPropertyTypeForOperation)
        {
        }

        public InvalidPropertyTypeForOperationException(String message)
            : base(CustomErrors.Code.InvalidPropertyTypeForOperation, message)
        {
        }

        public InvalidPropertyTypeForOperationException(String message, Exception innerException)
            : base(CustomErrors.Code.InvalidPropertyTypeForOperation, message, innerException)
        {
        }

        protected InvalidPropertyTypeForOperationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
