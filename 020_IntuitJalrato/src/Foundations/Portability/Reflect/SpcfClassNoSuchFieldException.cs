/*
 * Exception thrown when a reflected field lookup fails. The static constructor fetches the default
 * message once from the NoSuchField error entry. The constructors that take no message use that
 * default. The others forward a caller's message, an inner exception, or application, architecture
 * and module ids to the base unchanged. SpcfPortabilityError reports NoSuchField whatever message
 * was supplied.
 */
using System;
using System.Runtime.Serialization;


namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
	//--------------------------------------------------------------------------
	/// <summary>
    /// A type of exception thrown by a reflection API when the field specified could not be found.
    /// </summary>
	//--------------------------------------------------------------------------
    [Serializable]
    internal class SpcfClassNoSuchFieldException : SpcfPortabilityModuleException
    {
        /// <summary>
        /// Cached default text. It is filled before any constructor can run, because a static
        /// constructor always completes before the first instance is created.
        /// </summary>
        private static string sMessage;

        static SpcfClassNoSuchFieldException() 
        {
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.NoSuchField.Id);
        }
  
        #region Constructors

        /// <summary>
        /// Lets the base serialization machinery rebuild the exception. No extra state is kept
        /// here, so GetObjectData only delegates.
        /// </summary>
        public SpcfClassNoSuchFieldException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }

        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            base.GetObjectData( info, context );
        }

        public SpcfClassNoSuchFieldException()
            : base(sMessage)
        {
        }

        public SpcfClassNoSuchFieldException( string message )
            : base( message )
        {
        }

        public SpcfClassNoSuchFieldException( string message, Exception e )
            : base( message, e )
        {
        }

        public SpcfClassNoSuchFieldException( Exception e )
            : base( e )
        {
        }

        /// <summary>
        /// Works like the parameterless form but also tags the error with the given ids. The
        /// message is still the cached default.
        /// </summary>
        public SpcfClassNoSuchFieldException(
			int applicationId,
			int architectureId, 
			int moduleId
		)
            : base(sMessage, applicationId, architectureId, moduleId)
        {
        }

        public SpcfClassNoSuchFieldException(
			string message,
			int applicationId,
			int architectureId,
			int moduleId
		)
            : base( message, applicationId, architectureId, moduleId )
        {
        }

        public SpcfClassNoSuchFieldException(
			string message,
			Exception e,
			int applicationId,
			int architectureId,
			int moduleId
		)
            : base( message, e, applicationId, architectureId, moduleId )
        {
        }

        public SpcfClassNoSuchFieldException( 
			Exception e,
			int applicationId,
			int architectureId,
			int moduleId
		)
            : base( e, applicationId, architectureId, moduleId )
        {
        }

        protected override SpcfPortabilityErrorEnum SpcfPortabilityError 
        {
		    get 
		    { 
			    return SpcfPortabilityErrorEnum.NoSuchField; 
		    }
		}

        private const long serialVersionUID = 358385288115273572L;

        #endregion Constructors
    }
}
