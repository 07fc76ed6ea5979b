/*
 * Exception that MutexWrapper acquisition code can throw; every overload fixes the code to
 * CustomErrors.Code.FailedToAcquireMutex in CustomException.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	[Serializable]
	public class FailedToAcquireMutexException : CustomException
	{
		public FailedToAcquireMutexException() : base(CustomErrors.Code.FailedToAcquireMutex) {}

		public FailedToAcquireMutexException(string message) : base(CustomErrors.Code.FailedToAcquireMutex, message) {}

		public FailedToAcquireMutexException(string message, Exception innerException) : base(CustomErrors.Code.FailedToAcquireMutex, message, innerException) {}

		/// <summary>
		/// Serialization constructor; the base class rebuilds the state from info and context, so
		/// nothing is set here.
		/// </summary>
		protected FailedToAcquireMutexException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
