using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
    /// <summary>
    /// This exception can be thrown when attempting to "acquire" a 
    /// called-per-user entitlement, if that entitlement is already acquired.
    /// </summary>
    [Serializable()]
    public class KeyAlreadyAcquiredException : CustomException
    {
        /// <summary>
        /// Create new instance.
        /// </summary>
        public KeyAlreadyAcquiredException()
            : base(CustomErrors.Code.KeyAlreadyAcquired)
        {
        }

        /// <summary>
        /// Create new instance.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public KeyAlreadyAcquiredException(string message)
            : base(CustomErrors.Code.KeyAlreadyAcquired, message)
        {
        }

        /// <summary>
        /// Create new instance.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Innner exception.</param>
        public KeyAlreadyAcquiredException(string message, Exception innerException)
            : base(CustomErrors.Code.KeyAlreadyAcquired, message, innerException)
        {
        }

        /// <summary>
        /// Serialization code.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Serialization context.</param>
        protected KeyAlreadyAcquiredException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
