/*
 * Defines the portability exception for security failures. Its three constructors pass straight to
 * the base class. The only thing it adds is reporting SpcfPortabilityErrorEnum.Security as its
 * error kind.
 */
using System;

using SerializationInfo = System.Runtime.Serialization.SerializationInfo;
using StreamingContext = System.Runtime.Serialization.StreamingContext;

namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// The caller lacks the permission an operation needs; wraps the platform's security error.
    /// </summary>
    [Serializable]
    internal class SpcfSecurityException : SpcfPortabilityModuleException
    {
        /// <summary>
        /// The serialization constructor lets the [Serializable] exception be rebuilt when it is
        /// deserialized.
        /// </summary>
        public SpcfSecurityException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }

        public SpcfSecurityException(string message) : base(message) {
        }

        public SpcfSecurityException(Exception e) : base(e) {
        }

        /// <summary>
        /// This override alone fixes the kind that callers see for this exception type.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError {
            get { return SpcfPortabilityErrorEnum.Security; }
        }
    }
}
