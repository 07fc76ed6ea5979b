/*
 * Defines the portability module's illegal-state error, whose default text comes from
 * GetDefaultMessage keyed by SpcfPortabilityErrorEnum.IllegalState.Id. The static constructor
 * stores that text in sMessage before any instance exists. Only the parameterless and id-only
 * constructors use sMessage. Every other constructor forwards the caller's message, inner
 * exception and application, architecture and module ids directly to
 * SpcfPortabilityModuleException.
 */
namespace Intuit.Jalrato.Foundations.Portability
{
	using System;
	using System.Runtime.Serialization;
	
	[Serializable()]	
	internal class SpcfIllegalStateException : SpcfPortabilityModuleException
	{
        private const long serialVersionUID = 5252717068877776532L;
        private static string sMessage;

        // constructors
#pragma warning disable 628
        
        public SpcfIllegalStateException(SerializationInfo info, StreamingContext context)
            : base(info, context)        
        {           
        }
        
        /// <summary>
        /// Writes nothing beyond the base data, so the matching serialization constructor only
        /// needs to call its base.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Type initialization completes before the first constructor runs, so base(sMessage) never
        /// sees an unset field.
        /// </summary>
        static SpcfIllegalStateException()
        {
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.IllegalState.Id);
        }
        
        public SpcfIllegalStateException()
            : base(sMessage)
        {
        }

        public SpcfIllegalStateException(String message)
            : base(message)
        {
        }

        public SpcfIllegalStateException(String message, Exception e)
            : base(message, e)
        {
        }

        public SpcfIllegalStateException(Exception e)
            : base(e)
        {
        }
        
        /// <summary>
        /// Id-only form: the default message plus the caller's ids, passed on to the base as given.
        /// </summary>
        public SpcfIllegalStateException(int applicationId, int architectureId, int moduleId)
            : base(sMessage, applicationId, architectureId, moduleId)
        {
        }

        public SpcfIllegalStateException(String message, int applicationId, int architectureId, int moduleId)
            : base(message, applicationId, architectureId, moduleId)
        {
        }

        public SpcfIllegalStateException(String message, Exception e, int applicationId, int architectureId, int moduleId)
            : base(message, e, applicationId, architectureId, moduleId)
        {
        }

        public SpcfIllegalStateException(Exception e, int applicationId, int architectureId, int moduleId)
            : base(e, applicationId, architectureId, moduleId)
        {
        }
        
        /// <summary>
        /// Returns IllegalState, the same value whose Id selected the default message.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError
        {
            get
            {
                return SpcfPortabilityErrorEnum.IllegalState;
            }
        }
#pragma warning restore 628
	}
}
