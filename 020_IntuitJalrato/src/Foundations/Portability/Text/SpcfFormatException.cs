/*
 * Exception for a badly specified format, built on SpcfPortabilityModuleException and tied to the
 * Format error entry. Its default message is read once from that entry's id in the static
 * constructor. Constructors without message text pass that default to the base, and those given
 * text, a cause or ids forward them unchanged.
 */
using System;

using SerializationInfo = System.Runtime.Serialization.SerializationInfo;
using StreamingContext = System.Runtime.Serialization.StreamingContext;

namespace Intuit.Jalrato.Foundations.Portability.Text {
    /// <summary>
    /// A <code>SpcfFormatException</code> is thrown by the
    /// SPC-F API when a regular format is specified incorrectly.
    /// 
    /// @version 1.0
    /// 
    /// @since SPC-F 1.4, September 2, 2005
    /// </summary>
    [Serializable]
    internal class SpcfFormatException : SpcfPortabilityModuleException {
        private const long serialVersionUID = 7667415244563555564L;
        /// <summary>
        /// Static, so it is shared by every instance and is not part of what GetObjectData writes
        /// for this class.
        /// </summary>
        private static string sMessage;

        public SpcfFormatException(SerializationInfo info, StreamingContext context) : base(info, context)  {
        }

        /// <summary>
        /// Adds nothing of its own, since all serialized state belongs to the base. The
        /// deserialization constructor likewise only calls the base.
        /// </summary>
        public override void GetObjectData (SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);
        }

        static SpcfFormatException() {
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.Format.Id);
        }

        /// <summary>
        /// For example, new SpcfFormatException() carries the default Format message, while new
        /// SpcfFormatException("bad pattern") carries only "bad pattern".
        /// </summary>
        public SpcfFormatException() : base(sMessage) {
        }

        public SpcfFormatException(string message) : base(message) {
        }

        public SpcfFormatException(string message, Exception e) : base(message, e) {
        }

        public SpcfFormatException(Exception e) : base(e) {
        }

        public SpcfFormatException(int applicationId, int architectureId, int moduleId) : base(sMessage, applicationId, architectureId, moduleId) {
        }

        public SpcfFormatException(string message, int applicationId, int architectureId, int moduleId) : base(message, applicationId, architectureId, moduleId) {
        } 
 
        public SpcfFormatException(string message, Exception e, int applicationId, int architectureId, int moduleId) : base(message, e, applicationId, architectureId, moduleId) {
        }

        public SpcfFormatException(Exception e, int applicationId, int architectureId, int moduleId) : base(e, applicationId, architectureId, moduleId) {
        }
 
        /// <summary>
        /// Kept equal to the entry used for the default message, so the error reported and the
        /// default text agree.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError {
            get { 
                return SpcfPortabilityErrorEnum.Format;
            }
        }

    }
}
