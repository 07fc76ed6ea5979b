/*
 * Exception tagged with CustomErrors.Code.FailedToInstallManifest, offering the usual constructors
 * without a message, with a message, and with a message plus inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
    [Serializable]
    public class FailedToInstallManifestException : CustomException
    {
        public FailedToInstallManifestException()
            : base(CustomErrors.Code.FailedToInstallManifest)
        {
        }

        public FailedToInstallManifestException(String message)
            : base(CustomErrors.Code.FailedToInstallManifest, message)
        {
        }

        public FailedToInstallManifestException(String message, Exception innerException)
            : base(CustomErrors.Code.FailedToInstallManifest, message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor needed by a Serializable exception; it passes the serialized
        /// data to the base class unchanged.
        /// </summary>
        protected FailedToInstallManifestException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
