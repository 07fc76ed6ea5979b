/*
 * Exception fixed to the InvalidProperties error code. Each constructor forwards that code, plus
 * the optional message and inner exception, to CustomException. The protected constructor supports
 * deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
    [Serializable()]
    public class InvalidPropertiesException : CustomException
    {
        public InvalidPropertiesException()
            : base(CustomErrors.Code.InvalidProperties)
        {
        }

        public InvalidPropertiesException(String message)
            : base(CustomErrors.Code.InvalidProperties, message)
        {
        }

        public InvalidPropertiesException(String message, Exception innerException)
            : base(CustomErrors.Code.InvalidProperties, message, innerException)
        {
        }

        protected InvalidPropertiesException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
