/*
 * Exception thrown when a resource string or object cannot be retrieved. A static constructor
 * caches the default text of the MissingResource error entry, and the parameterless and id-only
 * constructors use it. The other constructors pass a caller's message, cause or application,
 * architecture and module ids to the base unchanged. SpcfPortabilityError reports MissingResource
 * for every instance.
 */
using System;
using System.Runtime.Serialization;


namespace Intuit.Jalrato.Foundations.Portability.Resources
{
	//--------------------------------------------------------------------------
	/// <summary>
    /// Missing resource exceptions are thrown by the Spc Portability Framework when something 
    /// fails during the process of retrieving resource strings or objects.
	/// </summary>  
	//--------------------------------------------------------------------------
	[ Serializable ]
    internal class SpcfMissingResourceException : SpcfPortabilityModuleException 
    {
        private static string sMessage;

        /// <summary>
        /// Runs once, before any instance is built, so sMessage is ready for the constructors that
        /// depend on it.
        /// </summary>
        static SpcfMissingResourceException() 
        {
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.MissingResource.Id);
        }

        #region Constructors

        /// <summary>
        /// Deserialization path. With no fields of its own, the class relies on the base for all
        /// stored data.
        /// </summary>
        public SpcfMissingResourceException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }

        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            base.GetObjectData( info, context );
        }

        /// <summary>
        /// Uses the cached default text when no message is given.
        /// </summary>
        public SpcfMissingResourceException( )
            : base(sMessage)
        {
        }

        public SpcfMissingResourceException( string message )
            : base( message )
        {
        }

        public SpcfMissingResourceException( string message, Exception e )
            : base( message, e )
        {
        }

        public SpcfMissingResourceException( Exception e )
            : base( e )
        {
        }

        /// <summary>
        /// Pairs the default text with the caller's ids, so the error can be tagged without
        /// composing a message.
        /// </summary>
        public SpcfMissingResourceException(
			int applicationId,
			int architectureId, 
			int moduleId
		)
            : base(sMessage, applicationId, architectureId, moduleId)
        {
        }

        public SpcfMissingResourceException(
			string message,
			int applicationId,
			int architectureId,
			int moduleId
		)
            : base( message, applicationId, architectureId, moduleId )
        {
        }

        public SpcfMissingResourceException(
			string message,
			Exception e,
			int applicationId,
			int architectureId,
			int moduleId
		)
            : base( message, e, applicationId, architectureId, moduleId )
        {
        }

        public SpcfMissingResourceException( 
			Exception e,
			int applicationId,
			int architectureId,
			int moduleId
		)
            : base( e, applicationId, architectureId, moduleId )
        {
        }

        /// <summary>
        /// Fixed error kind. It does not depend on which constructor built the exception.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError 
        {
		    get 
		    { 
			    return SpcfPortabilityErrorEnum.MissingResource; 
		    }
		}

        #endregion Constructors

        private const long serialVersionUID = -4234324412012624093L;
    }
}
