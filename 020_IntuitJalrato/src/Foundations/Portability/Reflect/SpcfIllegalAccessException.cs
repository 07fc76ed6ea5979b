using System;
using System.Runtime.Serialization;


namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
	//--------------------------------------------------------------------------
	/// <summary>
    /// A type of exception thrown by a reflection API when the class type specified 
    /// could not be instantiated, because the specified type is either an interface type, 
    /// abstract class, or the specified class does not have a public, no-parameter constructor.
    /// </summary>
	//--------------------------------------------------------------------------
	[ Serializable ]
    internal class SpcfIllegalAccessException : SpcfPortabilityModuleException
    {
        /// <summary>
        /// Default message for IllegalAccess, used as the prefix in GetErrorMessage.
        /// </summary>
        private static string sMessage;

        static SpcfIllegalAccessException() 
        {
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.IllegalAccess.Id);
        }

        /// <summary>
        /// Serialization constructor required for a [Serializable] exception.
        /// </summary>
        public SpcfIllegalAccessException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }

		/// <summary>
		/// Gets the error message for the given assembly and type.
		/// </summary>
		/// <param name="assemblyName"></param>
		/// <param name="typeName"></param>
		/// <returns></returns>
        private static string GetErrorMessage(string assemblyName, string typeName)
        {
            // Builds "<default> <type> in <assembly>"; a null name becomes empty text in
            // concatenation, leaving the words "in" and the spaces in place.
            return sMessage + " " + typeName + " in " + assemblyName;            
        }

        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            base.GetObjectData( info, context );
        }

        /// <summary>
        /// The message names both the type and the assembly it was looked up in.
        /// </summary>
        public SpcfIllegalAccessException( 
			string assemblyName,
			string typeName
		)
            : base(GetErrorMessage(assemblyName, typeName))
        {
        }

        public SpcfIllegalAccessException( 
			string assemblyName,
			string typeName,
			Exception e
		)
            : base( GetErrorMessage(assemblyName, typeName), e )
        {
        }

        /// <summary>
        /// Takes its message from the wrapped exception through the base class, not from the
        /// IllegalAccess default text.
        /// </summary>
        public SpcfIllegalAccessException( Exception e )
            : base( e )
        {
        }

        public SpcfIllegalAccessException( 
			string assemblyName,
			string typeName,
			int applicationId,
			int architectureId, 
			int moduleId
		)
            : base(GetErrorMessage(assemblyName, typeName), applicationId, architectureId, moduleId)
        {
        }

        public SpcfIllegalAccessException(
			string assemblyName,
			string typeName,
			Exception e,
			int applicationId,
			int architectureId,
			int moduleId
		)
            : base( GetErrorMessage(assemblyName, typeName), e, applicationId, architectureId, moduleId )
        {
        }

        public SpcfIllegalAccessException( 
			Exception e,
			int applicationId,
			int architectureId,
			int moduleId
		)
            : base( e, applicationId, architectureId, moduleId )
        {
        }

        /// <summary>
        /// Error code that marks this exception as IllegalAccess.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError 
        {
		    get { return SpcfPortabilityErrorEnum.IllegalAccess; }
		}

        /// <summary>
        /// Java serialization parity only.
        /// </summary>
        private const long serialVersionUID = -8696144002163991069L;
    }
}
