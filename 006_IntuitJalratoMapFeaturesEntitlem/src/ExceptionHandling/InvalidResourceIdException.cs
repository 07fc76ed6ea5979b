using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
    /// <summary>
    /// <c>InvalidResourceIdException</c> is fired when a BoundResourceAttribute
    /// is added to a client that references an invalid resource ID in the license.
    /// </summary>
    [Serializable()]
    public class InvalidResourceIdException : CustomException
    {
        /// <summary>
        /// Create new instance.
        /// </summary>
        public InvalidResourceIdException()
            : base(
            CustomErrors.Code.InvalidResourceId)
        {
        }

        /// <summary>
        /// Create new instance.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public InvalidResourceIdException(string message)
            : base(
            CustomErrors.Code.InvalidResourceId, message)
        {
        }

        /// <summary>
        /// Create new instance.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Innner exception.</param>
        public InvalidResourceIdException(string message, Exception innerException)
            : base(
            CustomErrors.Code.InvalidResourceId, message, innerException)
        {
        }

        /// <summary>
        /// Serialization code.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Serialization context.</param>
        protected InvalidResourceIdException(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {

        }
    }
}
