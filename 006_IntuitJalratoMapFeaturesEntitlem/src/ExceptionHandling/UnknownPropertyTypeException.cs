/*
 * Exception that fixes CustomErrors.Code.UnknownPropertyType for every overload, forwarding an
 * optional message and inner exception to CustomException.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	[Serializable]
	public class UnknownPropertyTypeException : CustomException
	{
		public UnknownPropertyTypeException() : base(CustomErrors.Code.UnknownPropertyType) {}

		public UnknownPropertyTypeException(string message) : base(CustomErrors.Code.UnknownPropertyType, message) {}

		public UnknownPropertyTypeException(string message, Exception innerException) : base(CustomErrors.Code.UnknownPropertyType, message, innerException) {}

		/// <summary>
		/// Lets the exception be rebuilt after serialization; info and context go straight to the
		/// base class.
		/// </summary>
		protected UnknownPropertyTypeException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
