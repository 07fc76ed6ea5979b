/*
 * Defines the exception raised for unsupported encodings as a thin subclass of
 * SpcfPortabilityModuleException. Every constructor forwards to the base constructor with the same
 * shape. The forms that take no message pass the default text looked up for the
 * UnsupportedEncoding error. The SpcfPortabilityError override ties every instance to that same
 * error entry.
 */
using System;
using System.Runtime.Serialization;


using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.PortabilitySpecific;

namespace Intuit.Jalrato.Foundations.Portability.Text {
	/*************************************************************************/

	/// <summary> Exceptions thrown when there is a problem with the encoding routines</summary>
	[Serializable]
	internal class SpcfUnsupportedEncodingException:SpcfPortabilityModuleException {

		private const long serialVersionUID = 3886523553316247897L;
		
		/// <summary>
		/// The static constructor fills this, and the runtime runs it before any instance
		/// constructor. The message-less constructors therefore read the looked-up text, never an
		/// unset field.
		/// </summary>
		private static string sMessage; 
		static SpcfUnsupportedEncodingException() {
			sMessage = SpcfPortabilityModuleException.GetDefaultMessage(SpcfPortabilityErrorEnum.UnsupportedEncoding.Id); 
		}

		/// <summary>
		/// Deserialization constructor. It and GetObjectData leave all state to the base class,
		/// because this subclass adds no instance fields.
		/// </summary>
		public SpcfUnsupportedEncodingException(SerializationInfo info, StreamingContext context) : base(info, context) {
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
		}

		public SpcfUnsupportedEncodingException():base(sMessage) {}

		public SpcfUnsupportedEncodingException(System.String message):base(message) {}
		
		public SpcfUnsupportedEncodingException(System.String message, System.Exception e):base(message, e) {}

		public SpcfUnsupportedEncodingException(System.Exception e):base(e) {}
		
		/// <summary>
		/// Uses the same default message as the parameterless form and adds the three identifiers
		/// the base class records.
		/// </summary>
		public SpcfUnsupportedEncodingException(int applicationId, int architectureId, int moduleId):base(sMessage, applicationId, architectureId, moduleId) {}
		
		public SpcfUnsupportedEncodingException(System.String message, int applicationId, int architectureId, int moduleId):base(message, applicationId, architectureId, moduleId) {}
		
		public SpcfUnsupportedEncodingException(System.String message, System.Exception e, int applicationId, int architectureId, int moduleId):base(message, e, applicationId, architectureId, moduleId) {}
		
		public SpcfUnsupportedEncodingException(System.Exception e, int applicationId, int architectureId, int moduleId):base(e, applicationId, architectureId, moduleId) {}
		
		protected override SpcfPortabilityErrorEnum SpcfPortabilityError {
			get {
				return SpcfPortabilityErrorEnum.UnsupportedEncoding;
			}
		}
	}
}
