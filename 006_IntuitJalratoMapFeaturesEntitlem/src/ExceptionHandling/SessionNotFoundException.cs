using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	/// <summary>
	/// Session not found exception
	/// </summary>
	[Serializable]
	public class SessionNotFoundException : CustomException
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SessionNotFoundException() 
			: base(CustomErrors.Code.SessionNotFound)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Error message</param>
		public SessionNotFoundException(string message) 
			: base(CustomErrors.Code.SessionNotFound, message )
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Error message</param>
		/// <param name="innerException">Inner exception that resulted in this exception being thrown</param>
		public SessionNotFoundException(string message, System.Exception innerException) 
			: base(CustomErrors.Code.SessionNotFound, message, innerException)
		{
		}

		/// <summary>
		/// This constructor is used for deserialization.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected SessionNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
