using System;
using System.Runtime.Serialization;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Config {
    /// <summary> 
    /// SpcfExceptionHandlingException that is thrown if the exception handling system
    /// fails to call a method contained in the configuration file.
    /// 
    /// </summary>
    [Serializable]
    internal class SpcfFailedToCallMethodException : SpcfExceptionHandlingModuleException {
        /// <summary> 
        /// The default serialization version
        /// 
        /// </summary>
        private const long serialVersionUID = -8511061579438899123L;

        /// <summary> 
        /// Constructor to deserailize a SpcfFailedToCallMethodException from the
        /// SerializationInfo.
        /// </summary>
        /// <param name="info">The SerializationInfo containing the serialized SpcfFailedToCallMethodException
        /// 
        /// </param>
        /// <param name="context">The StreamingContext holding information about the serializing context
        /// 
        /// </param>
        /// 
        public SpcfFailedToCallMethodException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {
        }

        /// <summary> 
        /// Serializes the SpcfFailedToCallMethodException so it can be reconstituted remotely.
        /// </summary>
        /// <param name="info">The SerializationInfo where the serialized information is stored.
        /// 
        /// </param>
        /// <param name="context">The StreamingContext that holds information about the serialization context.
        /// 
        /// </param>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
            // Adds no fields of its own, so it serializes exactly as the base exception does.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// For example, GetErrorMessage("Start", "Foo") gives "Failed to call method Start in Foo".
        /// A null argument appears as an empty string.
        /// </summary>
        public static System.String GetErrorMessage(System.String property, System.String type) {
            return "Failed to call method " + property + " in " + type;
        }

        /// <summary>
        /// The caught exception becomes the inner exception, so the cause stays in the chain.
        /// </summary>
        public SpcfFailedToCallMethodException(System.String property, System.String type, System.Exception e)
            : base(GetErrorMessage(property, type), e) {
        }

        /// <summary>
        /// Callers use this identifier to tell this failure apart from the other handling-system
        /// errors.
        /// </summary>
        protected override SpcfExceptionHandlingErrorEnum SpcfExceptionHandlingError {
            get {
                return SpcfExceptionHandlingErrorEnum.FailedToCallMethod;
            }
        }
    }
}
