using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	/// <summary>
	/// Invalid fingerprint is input exception
	/// </summary>
	[Serializable]
	public class InvalidResourceFingerPrintException : CustomException
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public InvalidResourceFingerPrintException() 
			: base(CustomErrors.Code.InvalidResourceFingerPrint)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Error message</param>
		public InvalidResourceFingerPrintException(string message) 
			: base(CustomErrors.Code.InvalidResourceFingerPrint, message )
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Error message</param>
		/// <param name="innerException">Inner exception that resulted in this exception being thrown</param>
		public InvalidResourceFingerPrintException(string message, System.Exception innerException) 
			: base(CustomErrors.Code.InvalidResourceFingerPrint, message, innerException)
		{
		}

		/// <summary>
		/// This constructor is used for deserialization.
		/// </summary>
		/// <param name="info">Serialization information</param>
		/// <param name="context">Streaming context</param>
		protected InvalidResourceFingerPrintException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
