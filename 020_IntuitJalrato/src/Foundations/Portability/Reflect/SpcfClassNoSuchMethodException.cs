/*
 * Exception thrown when a reflected method lookup fails. It follows the same layout as the
 * field-lookup exception. The default text comes once from the NoSuchMethod error entry and backs
 * the parameterless and id-only constructors. The remaining constructors pass a caller's message,
 * cause or ids straight to the base. The reported error kind is fixed at NoSuchMethod.
 */
using System;
using System.Runtime.Serialization;


namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
	//--------------------------------------------------------------------------
	/// <summary>
    /// A type of exception thrown by a reflection API when the method specified could not be found.
    /// </summary>
	//--------------------------------------------------------------------------
    [Serializable]
    internal class SpcfClassNoSuchMethodException : SpcfPortabilityModuleException
    {
        #region Constructors

        public SpcfClassNoSuchMethodException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }

        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            base.GetObjectData( info, context );
        }

        /// <summary>
        /// Runs once before the first instance or static access. So sMessage, declared at the end
        /// of the class, is set before the parameterless and id-only constructors read it.
        /// </summary>
        static SpcfClassNoSuchMethodException() 
        {
            sMessage = GetDefaultMessage(SpcfPortabilityErrorEnum.NoSuchMethod.Id);
        }

        public SpcfClassNoSuchMethodException()
            : base(sMessage)
        {
        }

        public SpcfClassNoSuchMethodException( string message )
            : base( message )
        {
        }

        public SpcfClassNoSuchMethodException( string message, Exception e )
            : base( message, e )
        {
        }

        public SpcfClassNoSuchMethodException( Exception e )
            : base( e )
        {
        }

        /// <summary>
        /// Combines the cached default message with the caller's ids.
        /// </summary>
        public SpcfClassNoSuchMethodException(
			int applicationId,
			int architectureId, 
			int moduleId
		)
            : base(sMessage, applicationId, architectureId, moduleId)
        {
        }

        public SpcfClassNoSuchMethodException(
			string message,
			int applicationId,
			int architectureId,
			int moduleId
		)
            : base( message, applicationId, architectureId, moduleId )
        {
        }

        public SpcfClassNoSuchMethodException(
			string message,
			Exception e,
			int applicationId,
			int architectureId,
			int moduleId
		)
            : base( message, e, applicationId, architectureId, moduleId )
        {
        }

        public SpcfClassNoSuchMethodException( 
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
			    return SpcfPortabilityErrorEnum.NoSuchMethod; 
		    }
		}

        #endregion Constructors

        /// <summary>
        /// Default message for the NoSuchMethod error entry. Only the static constructor writes it.
        /// </summary>
        private static string sMessage;
        private const long serialVersionUID = -9136992462367457393L;
    }
}
