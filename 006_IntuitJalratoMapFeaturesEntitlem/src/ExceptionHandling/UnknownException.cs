using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
    /// <summary>
    /// This exception can be thrown when an unknown exception is caught.
    /// This is a flag that someone needs to know about and verify an
    /// exception that is not yet handled.
    /// </summary>
    [Serializable()]
    public class UnknownException : CustomException
    {
        /// <summary>
        /// Create new instance.
        /// </summary>
        public UnknownException()
            : base(CustomErrors.Code.Unknown)
        {
        }

        /// <summary>
        /// Create new instance.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public UnknownException(string message)
            : base(CustomErrors.Code.Unknown, message)
        {
        }

        /// <summary>
        /// Create new instance.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Innner exception.</param>
        public UnknownException(string message, Exception innerException)
            : base(CustomErrors.Code.Unknown, message, innerException)
        {
        }

        /// <summary>
        /// Serialization code.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Serialization context.</param>
        protected UnknownException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
