/*
 * Exception whose constructors all supply CustomErrors.Code.PartitionLicensesNeedReassign to
 * CustomException; the message and inner exception are forwarded unchanged when present.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	[Serializable]
	public class PartitionLicensesNeedReassignException : CustomException
	{
		public PartitionLicensesNeedReassignException() : base(CustomErrors.Code.PartitionLicensesNeedReassign) {}

		public PartitionLicensesNeedReassignException(string message) : base(CustomErrors.Code.PartitionLicensesNeedReassign, message) {}

		public PartitionLicensesNeedReassignException(string message, Exception innerException) : base(CustomErrors.Code.PartitionLicensesNeedReassign, message, innerException) {}

		/// <summary>
		/// Required for the [Serializable] attribute to round-trip the exception; all state is
		/// restored by the base class from info and context.
		/// </summary>
		protected PartitionLicensesNeedReassignException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
