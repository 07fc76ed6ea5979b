/*
 * Exception carrying CustomErrors.Code.PropertyNotExist; each overload passes that code to
 * CustomException with any message or inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	[Serializable]
	public class PropertyNotFoundException : CustomException
	{
		public PropertyNotFoundException() : base(CustomErrors.Code.PropertyNotExist) {}

		public PropertyNotFoundException(string message) : base(CustomErrors.Code.PropertyNotExist, message) {}

		public PropertyNotFoundException(string message, Exception innerException) : base(CustomErrors.Code.PropertyNotExist, message, innerException) {}

		/// <summary>
		/// Deserialization constructor, delegating to the base so the stored error code and message
		/// are restored.
		/// </summary>
		protected PropertyNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
