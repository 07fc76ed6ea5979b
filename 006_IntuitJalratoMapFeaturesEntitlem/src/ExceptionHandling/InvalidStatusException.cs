/*
 * Exception whose constructors all hand CustomErrors.Code.InvalidStatus to CustomException, with
 * an optional message and inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	[Serializable]
	public class InvalidStatusException : CustomException
	{
		public InvalidStatusException() : base(CustomErrors.Code.InvalidStatus) {}

		public InvalidStatusException(string message) : base(CustomErrors.Code.InvalidStatus, message) {}

		public InvalidStatusException(string message, Exception innerException) : base(CustomErrors.Code.InvalidStatus, message, innerException) {}

		/// <summary>
		/// Deserialization entry point for this [Serializable] type; it only forwards to the base.
		/// </summary>
		protected InvalidStatusException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
