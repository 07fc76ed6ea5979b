namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Indicates an Cav Content Exception has been found.
    /// Deriving from <see cref="ContentAggregationServiceException"/>.
    /// </summary>
    [Serializable]
    public class CavContentException : ContentAggregationServiceException {
        /// <summary>
        /// The default exception message.
        /// </summary>
        private const string myDefaultMessage = "Invalid CAV Content";

        /// <summary>
        /// Initializes a new instance of the <see cref="CavContentException"/> class.
        /// </summary>
        public CavContentException()
            : this(CavContentException.myDefaultMessage) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CavContentException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public CavContentException(string message)
            : this(message, null) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CavContentException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public CavContentException(string message, Exception innerException)
            : base(message, innerException) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CavContentException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected CavContentException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
    }
}
