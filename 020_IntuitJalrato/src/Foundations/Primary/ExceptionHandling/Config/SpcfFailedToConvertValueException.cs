using System;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions;
using Intuit.Jalrato.Foundations.Portability.Reflect;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Config {
    /// <summary> 
    /// SpcfExceptionHandlingException that is thrown if the exception handling system
    /// does not know how convert a value in the configuration file to the
    /// target type.
    /// 
    /// </summary>
    [Serializable]
    internal class SpcfFailedToConvertValueException : SpcfExceptionHandlingModuleException {
        /// <summary> 
        /// String used to describe this exception. Each subclass of 
        /// SpcfExceptionHandlingException should define a unique message to identify the
        /// exception.
        /// 
        /// </summary>
        internal static System.String sMessage = "Failed to convert {0} for property {1} in {2}";

        /// <summary> 
        /// The default serialization version
        /// 
        /// </summary>        
        private const long serialVersionUID = 1L;

        /// <summary> 
        /// Constructor to deserailize a SpcfFailedToConvertValueException from the
        /// SerializationInfo.
        /// </summary>
        /// <param name="info">The SerializationInfo containing the serialized SpcfFailedToConvertValueException
        /// 
        /// </param>
        /// <param name="context">The StreamingContext holding information about the serializing context 
        /// 
        /// </param>
        public SpcfFailedToConvertValueException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {
            // sMessage is static, so deserializing any instance overwrites the shared format
            // string for every instance.
            sMessage = info.GetString("sMessage");
        }

        /// <summary> 
        /// Serializes the SpcfFailedToConvertValueException so it can be reconstituted remotely.
        /// </summary>
        /// <param name="info">The SerializationInfo where the serialized information is stored.
        /// 
        /// </param>
        /// <param name="context">The StreamingContext that holds information about the serialization context.
        /// 
        /// </param>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
            // The base data is written first, and sMessage is stored alongside it under the same
            // key the deserializing constructor reads.
            base.GetObjectData(info, context);
            info.AddValue("sMessage", sMessage);
        }

        /// <summary>
        /// The message is built by concatenation and does not use sMessage. For example, ("abc",
        /// "Count", typeof(int)) gives "Failed to convert abc for property Count in System.Int32".
        /// </summary>
        public static System.String GetErrorMessage(System.String configValue, System.String propName, System.Type targetType) {
            return "Failed to convert " + configValue + " for property " + propName + " in " + targetType;
        }

        /// <summary>
        /// No inner exception is kept, unlike the method-call failure exception.
        /// </summary>
        public SpcfFailedToConvertValueException(System.String configValue, System.String propName, System.Type targetType)
            : base(GetErrorMessage(configValue, propName, targetType)) {
        }

        /// <summary>
        /// Reports the FailedToConvertValue identifier, which is 8.
        /// </summary>
        protected override SpcfExceptionHandlingErrorEnum SpcfExceptionHandlingError {
            get {
                return SpcfExceptionHandlingErrorEnum.FailedToConvertValue;
            }
        }
    }
}
