/*
 * Serializable root exception of the persistence service; callers can catch it to handle every
 * derived persistence failure.
 */
namespace Intuit.Dalvevik.Wte.Kernel.Persistence {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Base of the exceptions raised by the persistence service.
    /// </summary>
    [Serializable]
    public class CwtePersistenceException : Exception {
        public CwtePersistenceException() {
        }

        public CwtePersistenceException(string message)
            : base(message) {
        }

        public CwtePersistenceException(string message, Exception innerException)
            : base(message, innerException) {
        }

        /// <summary>
        /// Rebuilds the exception from SerializationInfo on deserialization; derived types such as
        /// PersistenceException chain to it.
        /// </summary>
        protected CwtePersistenceException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
    }
}
