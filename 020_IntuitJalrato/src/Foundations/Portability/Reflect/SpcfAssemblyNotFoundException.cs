/*
 * Exception thrown when a reflection request names an assembly that cannot be found. A static
 * constructor caches the default text for the AssemblyNotFound error once. GetErrorMessage appends
 * an assembly name to that text, and the library-name constructors build their message this way.
 * The message constructors pass the caller's text to the base unchanged. SpcfPortabilityError
 * reports AssemblyNotFound for every instance, however it was built.
 */
using System;
using System.Runtime.Serialization;


namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
	//--------------------------------------------------------------------------
    /// <summary>
    /// A type of exception thrown by a reflection API when the requested assembly cannot be found.
    /// </summary>
	//--------------------------------------------------------------------------
	[ Serializable ]
    internal class SpcfAssemblyNotFoundException : SpcfPortabilityModuleException
    {
        /// <summary>
        /// Default message prefix shared by all instances. Only the static constructor writes it,
        /// and it does so before any constructor or GetErrorMessage can read it.
        /// </summary>
        private static string sMessage;

        static SpcfAssemblyNotFoundException()
        {
            sMessage = GetDefaultMessage( SpcfPortabilityErrorEnum.AssemblyNotFound.Id );
        }

        /// <summary>
        /// Deserialization constructor. The class adds no instance fields, so the base restores all
        /// state.
        /// </summary>
        public SpcfAssemblyNotFoundException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }

        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            base.GetObjectData( info, context );
        }

		/// <summary>
        /// Gets the error message for the given assembly name.
        /// </summary>
        /// <param name="assemblyName"></param>
        /// <returns></returns>
        public static string GetErrorMessage(string assemblyName)
        {
            // The name is concatenated with no separator, so any space or colon has to end the
            // cached text already. A null name yields the cached text alone.
            return sMessage + assemblyName;
        }

        public SpcfAssemblyNotFoundException( string library, Exception e )
            : base( GetErrorMessage( library ), e )
        {
        }

        public SpcfAssemblyNotFoundException( string message )
            : base( message )
        {
        }

        public SpcfAssemblyNotFoundException( 
			string library,
			Exception e,
			int applicationId,
			int architectureId,
			int moduleId
		)
            : base( GetErrorMessage( library), e, applicationId, architectureId, moduleId )
        {
        }

        public SpcfAssemblyNotFoundException( 
			string message,
			int applicationId,
			int architectureId,
			int moduleId
		)
            : base( message, applicationId, architectureId, moduleId )
        {
        }

        protected override SpcfPortabilityErrorEnum SpcfPortabilityError 
        {
		    get { return SpcfPortabilityErrorEnum.AssemblyNotFound; }
		}

        private const long serialVersionUID = -937767639997583563L;
    }
}
