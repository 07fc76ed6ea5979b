/*
 * Exception that always carries the ResourceIdCheckFailed error code. Callers can add a message or
 * wrap a cause, but they cannot change the code.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	[Serializable()]
	public class ResourceIdCheckFailedException : CustomException
	{
		public ResourceIdCheckFailedException () : base (CustomErrors.Code.ResourceIdCheckFailed)
		{}
		public ResourceIdCheckFailedException (string message) : base (CustomErrors.Code.ResourceIdCheckFailed, message)
		{}
		public ResourceIdCheckFailedException (string message, Exception innerException) : base (CustomErrors.Code.ResourceIdCheckFailed, message, innerException)
		{}
		/// <summary>
		/// Needed by [Serializable] to rebuild the exception from SerializationInfo.
		/// </summary>
		protected ResourceIdCheckFailedException(SerializationInfo info, StreamingContext context) : base(info, context) 
		{}
	}
}
