/*
 * Exception tagged with CustomErrors.Code.PrimaryServerNotCompatible. Each public constructor
 * forwards that code together with the optional message and inner exception to CustomException.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
    [Serializable]
    public class PrimaryServerNotCompatibleException : CustomException
    {
        public PrimaryServerNotCompatibleException()
            : base(CustomErrors.Code.PrimaryServerNotCompatible)
        {
        }

        public PrimaryServerNotCompatibleException(String message)
            : base(CustomErrors.Code.PrimaryServerNotCompatible, message)
        {
        }

        public PrimaryServerNotCompatibleException(String message, Exception innerException)
            : base(CustomErrors.Code.PrimaryServerNotCompatible, message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor required by the Serializable attribute; it passes the
        /// serialized data straight to the base class.
        /// </summary>
        protected PrimaryServerNotCompatibleException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
