/*
 * Defines the exception for interrupted threads, layered on SpcfPortabilityModuleException. Each
 * constructor is a pass-through to its base counterpart. The message-less overloads substitute
 * default text obtained once from the ThreadInterruptedError entry, and the SpcfPortabilityError
 * override reports that same entry for every instance.
 */
using System;
using Intuit.Jalrato.Foundations;
using Intuit.Jalrato.Foundations.PortabilitySpecific;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Foundations.Portability.Threading {
	/******************************************************************************/

	/// <summary> Exception thrown when an error occurred while:
	/// - Running code inside SpcfThread
	///    - Sleeping
	///    - Or
	///    - Interrupted Sleep/Wait
	/// </summary>
	[Serializable]
	internal class SpcfThreadInterruptedException:SpcfPortabilityModuleException {

		private const long serialVersionUID = 1723295126422184234L;
		
		/// <summary>
		/// Assigned in the static constructor before any instance is built, so every parameterless
		/// or id-only constructor passes the looked-up default text.
		/// </summary>
		private static string sMessage; 
		static SpcfThreadInterruptedException() {
			sMessage = SpcfPortabilityModuleException.GetDefaultMessage(SpcfPortabilityErrorEnum.ThreadInterruptedError.Id); 
		}

		/// <summary>
		/// Deserialization constructor. This type stores nothing beyond the base class, so both
		/// serialization members just delegate.
		/// </summary>
		public SpcfThreadInterruptedException(SerializationInfo info, StreamingContext context) : base(info, context) {
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
		}

		public SpcfThreadInterruptedException():base(sMessage){}
		
		public SpcfThreadInterruptedException(System.String message):base(message){}
		
		public SpcfThreadInterruptedException(System.String message, System.Exception e):base(message, e){}
		
		public SpcfThreadInterruptedException(System.Exception e):base(e){}
		
		/// <summary>
		/// Supplies the shared default message together with the three identifiers the base
		/// constructor expects.
		/// </summary>
		public SpcfThreadInterruptedException(int applicationId, int architectureId, int moduleId):base(sMessage, applicationId, architectureId, moduleId){}
		
		public SpcfThreadInterruptedException(System.String message, int applicationId, int architectureId, int moduleId):base(message, applicationId, architectureId, moduleId){}
		
		public SpcfThreadInterruptedException(System.String message, System.Exception e, int applicationId, int architectureId, int moduleId):base(message, e, applicationId, architectureId, moduleId){}
		
		public SpcfThreadInterruptedException(System.Exception e, int applicationId, int architectureId, int moduleId):base(e, applicationId, architectureId, moduleId){}

		protected override SpcfPortabilityErrorEnum SpcfPortabilityError {
			get {
				return SpcfPortabilityErrorEnum.ThreadInterruptedError;
			}
			
		}
	}
}
