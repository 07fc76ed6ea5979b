/*
 * Exception bound to the Partition error code. Its constructors pass that code, with any message
 * and inner exception, to CustomException, and the protected one restores it from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
    [Serializable()]
    public class PartitionException : CustomException
    {
        public PartitionException()
            : base(CustomErrors.Code.Partition)
        {
        }

        public PartitionException(String message)
            : base(CustomErrors.Code.Partition, message)
        {
        }

        public PartitionException(String message, Exception innerException)
            : base(CustomErrors.Code.Partition, message, innerException)
        {
        }

        protected PartitionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
