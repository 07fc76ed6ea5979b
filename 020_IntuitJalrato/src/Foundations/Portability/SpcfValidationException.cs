using System;

using SerializationInfo = System.Runtime.Serialization.SerializationInfo;
using StreamingContext = System.Runtime.Serialization.StreamingContext;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.Portability {
    /// <summary>
    /// A <code>SpcfValidationException</code> is thrown by SPC-F API when
    /// a validation problem happens.
    /// SPC-F domain will catch this exception, handle it appropriately,
    /// and return a appropriate condition to the application.
    /// Application will usually ignore this exception, but they may not
    /// if they wish to log or handle this exception.
    /// 
    /// @version 1.5
    /// 
    /// @since 1.3.0, Feb 7, 2006
    /// </summary>
    [Serializable]
    internal class SpcfValidationException : SpcfApplicationException {
        private const long serialVersionUID = 7870119241014442487L;
        /// <summary>
        /// No constructor sets this, so ErrorDetailList stays null until a caller assigns a list.
        /// </summary>
        private SpcfList<SpcfValidationErrorDetail> mErrorDetailList = null;

        /// <summary>
        /// The runtime calls this constructor to rebuild the exception from a stream; its signature
        /// must stay as it is.
        /// </summary>
        public SpcfValidationException(SerializationInfo info, StreamingContext context): base(info, context) {
        }

        /// <summary>
        /// Adds nothing of its own to the stream; only the base data is written.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);
        }
		
        /// <summary>
        /// Unlike the module exception types, no default message is supplied here; the base
        /// constructor decides it.
        /// </summary>
        public SpcfValidationException() {
        }

        public SpcfValidationException(string message, Exception e) : base(message, e) {
        }
        
        public SpcfValidationException(Exception e) : base(e) {
        }

        public SpcfValidationException(int applicationId, int architectureId, int moduleId) : base(applicationId, architectureId, moduleId) {
        }

        public SpcfValidationException(string message, int applicationId, int architectureId, int moduleId) : base(message, applicationId, architectureId, moduleId) {
        }

        public SpcfValidationException(string message, Exception e, int applicationId, int architectureId, int moduleId) : base(message, e, applicationId, architectureId, moduleId) {
        }
        
        public SpcfValidationException(Exception e, int applicationId, int architectureId, int moduleId) : base(e, applicationId, architectureId, moduleId) {
        }

        /// <summary>
        /// This method returns the ErrorDetail property.
        /// 
        /// <returns>the ErrorDetail property</returns>
        /// </summary>
        public virtual SpcfList<SpcfValidationErrorDetail> ErrorDetailList {
            // Returns the live list, or null if none was assigned; callers must check before
            // iterating.
            get {
                return mErrorDetailList;
            }
            // Replaces the list reference outright; the list is not copied.
            set {
                this.mErrorDetailList = value;
            }
        }

    }
}
