/*
 * Exception that tags every constructor overload with CustomErrors.Code.CannotDecommission and
 * passes it to CustomException, along with any message and inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
	[Serializable]
	public class CannotDecommissionException : CustomException
	{
		public CannotDecommissionException() : base(CustomErrors.Code.CannotDecommission) {}

        public CannotDecommissionException(string message) : base(CustomErrors.Code.CannotDecommission, message) { }

        public CannotDecommissionException(string message, Exception innerException) : base(CustomErrors.Code.CannotDecommission, message, innerException) { }

		/// <summary>
		/// Restores the exception when it is deserialized; the error code comes back from the
		/// serialized data through the base class.
		/// </summary>
		protected CannotDecommissionException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
