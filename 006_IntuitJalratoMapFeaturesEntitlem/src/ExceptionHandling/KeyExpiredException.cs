/*
 * Exception fixed to the KeyExpired error code. Every constructor passes that code to
 * CustomException, with an optional message and inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	[Serializable()]
	public class KeyExpiredException : CustomException
	{
		public KeyExpiredException () : base (CustomErrors.Code.KeyExpired)
		{}
		public KeyExpiredException (string message) : base (CustomErrors.Code.KeyExpired, message)
		{}
		public KeyExpiredException (string message, Exception innerException) : base (CustomErrors.Code.KeyExpired, message, innerException)
		{}
		/// <summary>
		/// Used when the exception is deserialized.
		/// </summary>
		protected KeyExpiredException(SerializationInfo info, StreamingContext context) : base(info, context) 
		{}
	}
}
