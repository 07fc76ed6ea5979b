namespace Intuit.Dalvevik.Wte.Kernel.Persistence {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Indicates a duplicate storage container has been found.
    /// Deriving from <see cref="CwtePersistenceException"/>.
    /// </summary>
    [Serializable]
    public class DuplicatePersistanceContainerException : CwtePersistenceException {
        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicatePersistanceContainerException"/> class.
        /// </summary>
        public DuplicatePersistanceContainerException() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicatePersistanceContainerException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public DuplicatePersistanceContainerException(string message)
            : base(message) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicatePersistanceContainerException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected DuplicatePersistanceContainerException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicatePersistanceContainerException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public DuplicatePersistanceContainerException(string message, Exception innerException)
            : base(message, innerException) {
        }
    }
}
