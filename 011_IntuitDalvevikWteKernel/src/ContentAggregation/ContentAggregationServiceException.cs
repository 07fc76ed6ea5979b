namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation {
    using System;
    using System.Runtime.Serialization;
    using Intuit.Jalrato.Foundations.Portability;

    /// <summary>
    /// Indicates a general content aggregation service exception has been found.
    /// Deriving from <see cref="SpcfApplicationException"/>.
    /// </summary>
    [Serializable]
    public class ContentAggregationServiceException : SpcfApplicationException {
        /// <summary>
        /// The default exception message.
        /// </summary>
        private const string myDefaultMessage = "General CAV Service Exception";

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentAggregationServiceException"/> class.
        /// </summary>
        public ContentAggregationServiceException()
            : this(ContentAggregationServiceException.myDefaultMessage) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentAggregationServiceException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ContentAggregationServiceException(string message)
            : this(message, null) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentAggregationServiceException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public ContentAggregationServiceException(string message, Exception innerException)
            : base(message, innerException) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentAggregationServiceException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected ContentAggregationServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
    }
}
