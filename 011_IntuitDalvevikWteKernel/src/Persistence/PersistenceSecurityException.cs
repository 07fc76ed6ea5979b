namespace Intuit.Dalvevik.Wte.Kernel.Persistence {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Indicates a storage system security exception has been found.
    /// Deriving from <see cref="CwtePersistenceException"/>.
    /// </summary>
    [Serializable]
    public class PersistenceSecurityException : CwtePersistenceException {
        /// <summary>
        /// Initializes a new instance of the <see cref="PersistenceSecurityException"/> class.
        /// </summary>
        public PersistenceSecurityException() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistenceSecurityException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public PersistenceSecurityException(string message)
            : base(message) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistenceSecurityException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected PersistenceSecurityException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistenceSecurityException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public PersistenceSecurityException(string message, Exception innerException)
            : base(message, innerException) {
        }
    }
}
