/*
 * Exception that wraps the exception thrown by a member called through Invoke. There is no default
 * or message-only constructor. Apart from the deserialization constructor, each constructor takes
 * the inner exception, optionally with application, architecture and module ids. The reported
 * error kind is InvocationTarget.
 */
using System;
using System.Runtime.Serialization;


namespace Intuit.Jalrato.Foundations.Portability.Reflect
{
	//--------------------------------------------------------------------------
	/// <summary>
    /// A type of exception thrown by a reflection API when on Invoke, 
    /// the underlying method terminates by throwing an exception.
    /// </summary>
	//--------------------------------------------------------------------------
    [Serializable]
    internal class SpcfInvocationTargetException : SpcfPortabilityModuleException
    {

        public SpcfInvocationTargetException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }

        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            base.GetObjectData( info, context );
        }

		/// <summary>
		/// Takes the exception thrown by the invoked member. Any message comes from the base's
		/// handling of that cause.
		/// </summary>
		public SpcfInvocationTargetException( Exception e )
            : base( e )
		{
		}

        public SpcfInvocationTargetException( 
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
			    return SpcfPortabilityErrorEnum.InvocationTarget; 
		    }
		}

		private const long serialVersionUID = 2133182069117177223L;
    }
}
