/*
 * Exception for a failed attempt to create an instance of a reflected type. The static constructor
 * caches one default message, which the parameterless constructor uses. The other constructors
 * take a message, a cause, or a cause with application, architecture and module ids.
 */
using System;
using System.Runtime.Serialization;


namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
	//--------------------------------------------------------------------------
	/// <summary>
    /// Base type of exception thrown when an attempt is made to instantiate an interface or abstract class.
    /// </summary>
	//--------------------------------------------------------------------------
    [Serializable]
    internal class SpcfInstantiationException : SpcfPortabilityModuleException
    {
        private static string sMessage;

        static SpcfInstantiationException() 
        {
            // Looks up the default text under the ClassCreateInstance error id. Only the
            // parameterless constructor uses it.
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.ClassCreateInstance.Id);
        }

        public SpcfInstantiationException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }

        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            base.GetObjectData( info, context );
        }

		public SpcfInstantiationException()
            : base(sMessage)
		{
		}

		public SpcfInstantiationException( Exception e )
            : base( e )
		{
		}

		public SpcfInstantiationException( string message )
            : base( message )
		{
		}

        public SpcfInstantiationException( 
			Exception e,
			int applicationId,
			int architectureId,
			int moduleId
		)
            : base( e, applicationId, architectureId, moduleId )
        {
        }

        /// <summary>
        /// Error kind reported for every instance, including those built from a custom message or a
        /// wrapped exception.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError 
        {
		    get 
		    { 
			    return SpcfPortabilityErrorEnum.Instantiation; 
		    }
		}

		private const long serialVersionUID = 8367516769617768058L;
    }
}
