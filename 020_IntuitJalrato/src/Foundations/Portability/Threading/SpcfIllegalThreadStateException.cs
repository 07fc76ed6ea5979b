/*
 * Defines the exception for illegal thread-state operations as a subclass of
 * SpcfPortabilityModuleException. Each constructor passes its arguments straight to the matching
 * base constructor. The overloads without a message use text that is fetched once, keyed by the id
 * of the ThreadStateError entry. The SpcfPortabilityError override returns that same entry, so the
 * message and the reported error category agree.
 */
using System;
using Intuit.Jalrato.Foundations;
using Intuit.Jalrato.Foundations.PortabilitySpecific;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Foundations.Portability.Threading {
	/******************************************************************************/

	/// <summary> Exception thrown when an error occurred while:
	/// - Initializing the java.lang.Thread object.
	/// - Starting a Single.Rt.Threading.Thread instance.
	/// - Setting a thread's priority.
	/// - Setting a thread's daemon flag.
	/// - Setting a thread's name.
	/// - Setting a thread's stackSize flag.
	/// - Calling join() method.
	/// - Calling wait() method.
	/// - Calling stop() method.
	/// </summary>
	[Serializable]
	internal class SpcfIllegalThreadStateException:SpcfPortabilityModuleException {
		private const long serialVersionUID = 2202242037455352495L;
		
		/// <summary>
		/// Shared by all instances and assigned once in the static constructor. The runtime
		/// guarantees that this happens before the first constructor call uses it.
		/// </summary>
		private static string sMessage; 
		static SpcfIllegalThreadStateException() {
			sMessage = SpcfPortabilityModuleException.GetDefaultMessage(SpcfPortabilityErrorEnum.ThreadStateError.Id); 
		}

		/// <summary>
		/// Serialization support only forwards to the base class. No fields are declared here, so
		/// there is nothing extra to write or restore.
		/// </summary>
		public SpcfIllegalThreadStateException(SerializationInfo info, StreamingContext context) : base(info, context) {
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
		}

		public SpcfIllegalThreadStateException():base(sMessage){}
		
		public SpcfIllegalThreadStateException(System.String message):base(message){}
		
		public SpcfIllegalThreadStateException(System.String message, System.Exception e):base(message, e){}
		
		public SpcfIllegalThreadStateException(System.Exception e):base(e){}
		
		/// <summary>
		/// Like the parameterless constructor, this falls back to the shared default message while
		/// passing the application, architecture and module ids through.
		/// </summary>
		public SpcfIllegalThreadStateException(int applicationId, int architectureId, int moduleId):base(sMessage, applicationId, architectureId, moduleId){}
		
		public SpcfIllegalThreadStateException(System.String message, int applicationId, int architectureId, int moduleId):base(message, applicationId, architectureId, moduleId){}
		
		public SpcfIllegalThreadStateException(System.String message, System.Exception e, int applicationId, int architectureId, int moduleId):base(message, e, applicationId, architectureId, moduleId){}
		
		public SpcfIllegalThreadStateException(System.Exception e, int applicationId, int architectureId, int moduleId):base(e, applicationId, architectureId, moduleId){}
		
		/// <summary>
		/// A fixed error entry for this type. Callers can read the category through this property,
		/// whatever message text was supplied.
		/// </summary>
		protected override SpcfPortabilityErrorEnum SpcfPortabilityError {
			get {
				return SpcfPortabilityErrorEnum.ThreadStateError;
			}
			
		}
	}
}
