namespace Intuit.Dalvevik.Wte.Kernel.Persistence {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Indicates an unknown storage system exception has been found.
    /// Deriving from <see cref="CwtePersistenceException"/>.
    /// </summary>
    [Serializable]
    public class PersistenceOperationException : CwtePersistenceException {
        /// <summary>
        /// Initializes a new instance of the <see cref="PersistenceOperationException"/> class.
        /// </summary>
        public PersistenceOperationException() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistenceOperationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public PersistenceOperationException(string message)
            : base(message) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistenceOperationException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected PersistenceOperationException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistenceOperationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public PersistenceOperationException(string message, Exception innerException)
            : base(message, innerException) {
        }
    }
}
