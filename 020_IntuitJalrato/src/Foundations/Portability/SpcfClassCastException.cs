/*
 * Defines the portability module's class-cast error, an exception whose default text comes from
 * GetDefaultMessage keyed by SpcfPortabilityErrorEnum.ClassCast.Id. The static constructor fills
 * sMessage once, before any instance is built. Constructors that take no message pass sMessage to
 * the base. The others forward the caller's message, inner exception and application, architecture
 * and module ids unchanged.
 */
namespace Intuit.Jalrato.Foundations.Portability
{
	using System;
	using System.Runtime.Serialization;
	
	[Serializable()]	
	internal class SpcfClassCastException : SpcfPortabilityModuleException
	{
        private const long serialVersionUID = -1509236377633373078L;
        private static string sMessage;

        // constructors
#pragma warning disable 628
        
        public SpcfClassCastException(SerializationInfo info, StreamingContext context)
            : base(info, context)        
        {           
        }
        
        /// <summary>
        /// Adds no fields of its own, so everything serialized is written by the base and read back
        /// through the serialization constructor's base call.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Runs before the first instance is created, so sMessage is already set when the
        /// parameterless and id-only constructors hand it to the base.
        /// </summary>
        static SpcfClassCastException()
        {
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.ClassCast.Id);
        }
        
        public SpcfClassCastException()
            : base(sMessage)
        {
        }

        public SpcfClassCastException(String message)
            : base(message)
        {
        }

        public SpcfClassCastException(String message, Exception e)
            : base(message, e)
        {
        }

        public SpcfClassCastException(Exception e)
            : base(e)
        {
        }
        
        public SpcfClassCastException(int applicationId, int architectureId, int moduleId)
            : base(sMessage, applicationId, architectureId, moduleId)
        {
        }

        public SpcfClassCastException(String message, int applicationId, int architectureId, int moduleId)
            : base(message, applicationId, architectureId, moduleId)
        {
        }

        public SpcfClassCastException(String message, Exception e, int applicationId, int architectureId, int moduleId)
            : base(message, e, applicationId, architectureId, moduleId)
        {
        }

        public SpcfClassCastException(Exception e, int applicationId, int architectureId, int moduleId)
            : base(e, applicationId, architectureId, moduleId)
        {
        }
        
        /// <summary>
        /// Reports ClassCast, the same enum value whose Id chose the default message in the static
        /// constructor.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError
        {
            get
            {
                return SpcfPortabilityErrorEnum.ClassCast;
            }
        }
#pragma warning restore 628
	}
}
