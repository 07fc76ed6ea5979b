/*
 * Exception for an operation the portability layer does not support, built on
 * SpcfPortabilityModuleException and tied to the UnsupportedOperation error entry. A static
 * constructor looks up one default message from that entry's id. The constructors that take no
 * message text hand that default to the base class, and the others pass their arguments through
 * unchanged.
 */
using System;

using SerializationInfo = System.Runtime.Serialization.SerializationInfo;
using StreamingContext = System.Runtime.Serialization.StreamingContext;

namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// A <code>SpcfUnsupportedOperationException</code> is thrown by the
    /// SPC-F API when a requested operation is not supported.
    /// 
    /// @version 1.2
    /// 
    /// @since 1.1.0, April 29, 2005
    /// </summary>
    [Serializable]
    internal class SpcfUnsupportedOperationException : SpcfPortabilityModuleException
    {
        private const long serialVersionUID = 6513079389796770340L;
        /// <summary>
        /// This field is shared by every instance. The deserialization constructor does not set it,
        /// and GetObjectData adds nothing beyond what the base writes.
        /// </summary>
        private static string sMessage;

        public SpcfUnsupportedOperationException(SerializationInfo info, StreamingContext context) : base(info, context)  {
        }

        public override void GetObjectData (SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// The runtime runs this once before the first instance is built, so sMessage is already
        /// filled in when the parameterless or id-only constructors read it.
        /// </summary>
        static SpcfUnsupportedOperationException() {
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.UnsupportedOperation.Id);
        }

        public SpcfUnsupportedOperationException() : base(sMessage) {
        }

        public SpcfUnsupportedOperationException(string message) : base(message) {
        }

        public SpcfUnsupportedOperationException(string message, Exception e) : base(message, e) {
        }

        public SpcfUnsupportedOperationException(Exception e) : base(e) {
        }

        /// <summary>
        /// Uses the same default text as the parameterless constructor, and passes the three ids
        /// straight to the base.
        /// </summary>
        public SpcfUnsupportedOperationException(int applicationId, int architectureId, int moduleId) : base(sMessage, applicationId, architectureId, moduleId) {
        }

        public SpcfUnsupportedOperationException(string message, int applicationId, int architectureId, int moduleId) : base(message, applicationId, architectureId, moduleId) {
        } 
 
        public SpcfUnsupportedOperationException(string message, Exception e, int applicationId, int architectureId, int moduleId) : base(message, e, applicationId, architectureId, moduleId) {
        }

        public SpcfUnsupportedOperationException(Exception e, int applicationId, int architectureId, int moduleId) : base(e, applicationId, architectureId, moduleId) {
        }
 
        /// <summary>
        /// Names the error entry this exception stands for, which is the same entry its default
        /// message is looked up from.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError {
            get { 
                return SpcfPortabilityErrorEnum.UnsupportedOperation;
            }
        }

    }
}
