/*
 * Exception whose constructors all pass CustomErrors.Code.DeleteDefaultPartition to
 * CustomException, adding a message and an inner exception when given.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	[Serializable]
	public class DeleteDefaultPartitionException : CustomException
	{
		public DeleteDefaultPartitionException() : base(CustomErrors.Code.DeleteDefaultPartition) {}

		public DeleteDefaultPartitionException(string message) : base(CustomErrors.Code.DeleteDefaultPartition, message) {}

		public DeleteDefaultPartitionException(string message, Exception innerException) : base(CustomErrors.Code.DeleteDefaultPartition, message, innerException) {}

		/// <summary>
		/// This constructor is required for [Serializable] exceptions to deserialize; it simply
		/// forwards info and context to the base.
		/// </summary>
		protected DeleteDefaultPartitionException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
