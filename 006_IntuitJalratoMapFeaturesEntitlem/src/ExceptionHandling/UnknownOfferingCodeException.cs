/*
 * Exception tagged with CustomErrors.Code.UnknownOfferingCode; Manifest raises it when an offering
 * code cannot be found in the manifest text.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
    [Serializable]
    public class UnknownOfferingCodeException : CustomException
    {
        public UnknownOfferingCodeException()
            : base(CustomErrors.Code.UnknownOfferingCode)
        {
        }

        public UnknownOfferingCodeException(String message)
            : base(CustomErrors.Code.UnknownOfferingCode, message)
        {
        }

        public UnknownOfferingCodeException(String message, Exception innerException)
            : base(CustomErrors.Code.UnknownOfferingCode, message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor for this Serializable exception; the data goes to the base
        /// class unchanged.
        /// </summary>
        protected UnknownOfferingCodeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

    }
}
