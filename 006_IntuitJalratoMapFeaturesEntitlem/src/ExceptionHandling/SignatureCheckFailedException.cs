using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	/// <summary>
	/// Signature check failed exception
	/// </summary>
	[Serializable]
	public class SignatureCheckFailedException : CustomException
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SignatureCheckFailedException() 
			: base(CustomErrors.Code.SignatureCheckFailed)
		{
		}
        
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Error message</param>
		public SignatureCheckFailedException(string message) 
			: base(CustomErrors.Code.SignatureCheckFailed, message )
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Error message</param>
		/// <param name="innerException">Inner exception that resulted in this exception being thrown</param>
		public SignatureCheckFailedException(string message, System.Exception innerException) 
			: base(CustomErrors.Code.SignatureCheckFailed, message, innerException)
		{
		}

		/// <summary>
		/// This constructor is used for deserialization.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected SignatureCheckFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
