/*
 * Exception thrown when a type string is not properly formed. The default text is read once from
 * the InvalidTypeString error entry. The parameterless and id-only constructors use that default.
 * The other constructors forward the caller's message, inner exception and ids to the base
 * unchanged. SpcfPortabilityError reports InvalidTypeString for every instance.
 */
using System;
using System.Runtime.Serialization;


namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
	//--------------------------------------------------------------------------
	/// <summary>
	/// A type of exception thrown by a reflection API when a type string is not properly formed.
	/// </summary>
	//--------------------------------------------------------------------------
	[ Serializable ]
    internal class SpcfInvalidTypeStringException : SpcfPortabilityModuleException
    {
        private static string sMessage;

        static SpcfInvalidTypeStringException() 
        {
            // Guaranteed to run before the first instance is created, so the constructors that
            // pass sMessage never see it unset.
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.InvalidTypeString.Id);
        }

        public SpcfInvalidTypeStringException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }

        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            base.GetObjectData( info, context );
        }

        public SpcfInvalidTypeStringException()
            : base(sMessage)
        {
        }

        public SpcfInvalidTypeStringException( string message )
            : base( message )
        {
        }

        public SpcfInvalidTypeStringException( string message, Exception e )
            : base( message, e )
        {
        }

        public SpcfInvalidTypeStringException( Exception e )
            : base( e )
        {
        }

        /// <summary>
        /// Keeps the default message but records the caller's application, architecture and module
        /// ids.
        /// </summary>
        public SpcfInvalidTypeStringException(
			int applicationId,
			int architectureId, 
			int moduleId
		)
            : base(sMessage, applicationId, architectureId, moduleId)
        {
        }

        public SpcfInvalidTypeStringException(
			string message,
			int applicationId,
			int architectureId,
			int moduleId
		)
            : base( message, applicationId, architectureId, moduleId )
        {
        }

        /// <summary>
        /// The most complete form: custom text, the underlying cause and all three ids go to the
        /// base together.
        /// </summary>
        public SpcfInvalidTypeStringException(
			string message,
			Exception e,
			int applicationId,
			int architectureId,
			int moduleId
		)
            : base( message, e, applicationId, architectureId, moduleId )
        {
        }

        public SpcfInvalidTypeStringException( 
			Exception e,
			int applicationId,
			int architectureId,
			int moduleId
		)
            : base( e, applicationId, architectureId, moduleId )
        {
        }

        /// <summary>
        /// Fixed error kind, independent of the message or cause given.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError 
        {
		    get { return SpcfPortabilityErrorEnum.InvalidTypeString; }
		}

        private const long serialVersionUID = 2133182069117177224L;
    }
}
