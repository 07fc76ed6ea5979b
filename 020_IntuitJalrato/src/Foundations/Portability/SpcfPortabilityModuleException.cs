using System;
using System.Text;
using System.Runtime.Serialization;

using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Resources;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.Portability
{
	/// <summary>
	/// This class is the base for the exceptions that are thrown from the
	/// portability JALRATO module.
	/// </summary>
    [SerializableAttribute()]
    internal abstract class SpcfPortabilityModuleException : SpcfArchitectureException
    {
        /// <summary>
        /// This value is not read by .NET serialization.
        /// </summary>
        private const long serialVersionUID = 1L;

        /// <summary>
        /// This is constructor is used for deserializing and unmarshalling a serialized
        /// A.R.C.H exceptions.
        /// </summary>
        /// <param name="info"> holds the serialized data needed to deserialize
        /// an exception. </param>
        /// <param name="context"> describes the source and destination of the
        /// exception being deserialized
        /// </param>
        /// <seealso cref="ISerializable" />
        /// <seealso cref="SerializationInfo" />
        public SpcfPortabilityModuleException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// This method is used to Serialize this object.
        /// </summary>
        /// <param name="info"> Info </param>
        /// <param name="context"> Context </param>
        /// <seealso cref="ISerializable.GetObjectData(SerializationInfo, StreamingContext)" />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// These constructors only forward to SpcfArchitectureException; the module is always
        /// Portability unless overridden.
        /// </summary>
        public SpcfPortabilityModuleException()
        {
        }

        public SpcfPortabilityModuleException(String message)
            : base(message)
        {
        }

        public SpcfPortabilityModuleException(String message, System.Exception e)
            : base(message, e)
        {
        }

        public SpcfPortabilityModuleException(System.Exception e)
            : base(e)
        {
        }

        public SpcfPortabilityModuleException(int applicationId, int architectureId, int moduleId)
            : base(applicationId, architectureId, moduleId)
        {
        }

        public SpcfPortabilityModuleException(System.String message, int applicationId, int architectureId, int moduleId)
            : base(message, applicationId, architectureId, moduleId)
        {
        }

        public SpcfPortabilityModuleException(System.String message, System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(message, e, applicationId, architectureId, moduleId)
        {
        }

        public SpcfPortabilityModuleException(System.Exception e, int applicationId, int architectureId, int moduleId)
            : base(e, applicationId, architectureId, moduleId)
        {
        }

        /// <summary>
        /// This is method is extra static method to GetDefaultMessage portable across the JALRATO modules.
        /// </summary>
        /// <param name="messageId"> exception message id </param>
        /// <returns> returns default message </returns>
        public static String GetDefaultMessage(int messageId)
        {
            // The resource key is the decimal text of the id; for example 12 looks up "12".
            String key = "" + messageId;
            String message = "";
            try
            {
                // The type name is translated from a dotted lower-case form into the runtime type
                // name before the resource manager loads it.
                String className = SpcfPortabilityResolver.TranslateTypeFullName("com.intuit.jalrato.foundations.portability.SpcfPortabilityExceptionStrings");

                String specification = SpcfClass.CreateAssemblyFullName(typeof(SpcfPortabilityModuleException).Assembly.GetName().Name, typeof(SpcfPortabilityModuleException));
                SpcfResourceManager resource = SpcfResourceManager.CreateInstance(className, specification);
                message = resource.GetString(key);
            }
            catch (Exception e)
            {
                // Any failure is folded into the returned text rather than thrown, so callers,
                // including static constructors, always get a string.
                message = "Could not retrieve exception message from SpcfPortabilityExceptionStrings due to the following error:" + e.Message;
            }
            return message;
        }  


        /// <summary>
        /// Returns the id of the error in this library.
        /// </summary>
        protected override int ErrorIdForDefiningType
        {
            get
            {
                // The error id comes from the enum each concrete subclass supplies.
                return SpcfPortabilityError.Id;
            }
        }

        /// <summary>
        /// Returns the module enum.
        /// </summary>
        protected override SpcfArchitectureModuleEnum SpcfArchitectureModule
        {
            get
            {
                // All exceptions below this class default to the Portability module.
                return SpcfArchitectureModuleEnum.Portability;
            }
        }

        /// <summary>
        /// override SpcfPortabilityError id..
        /// </summary>
        protected abstract SpcfPortabilityErrorEnum SpcfPortabilityError { get; }
    }
}
