using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	/// <summary>
	/// This class represents an exception when fewer digits are entered than needed
	/// </summary>
	[Serializable]
	public class NotEnoughKeysException : CustomException
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public NotEnoughKeysException() 
			: base(CustomErrors.Code.NotEnoughKeys)
		{
		}
        
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Error message</param>
		public NotEnoughKeysException(string message) 
			: base(CustomErrors.Code.NotEnoughKeys, message )
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">Error message</param>
		/// <param name="innerException">Inner exception that resulted in this exception being thrown</param>
		public NotEnoughKeysException(string message, System.Exception innerException) 
			: base(CustomErrors.Code.NotEnoughKeys, message, innerException)
		{
		}

		/// <summary>
		/// This constructor is used for deserialization.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected NotEnoughKeysException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
