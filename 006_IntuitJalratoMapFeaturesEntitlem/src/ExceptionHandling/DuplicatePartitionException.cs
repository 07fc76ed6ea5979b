/*
 * Exception for a duplicate partition; every constructor tags it with
 * CustomErrors.Code.DuplicatePartition so handlers can tell it apart by code.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
    [Serializable]
    public class DuplicatePartitionException : CustomException
    {
        public DuplicatePartitionException()
            : base(CustomErrors.Code.DuplicatePartition)
        {

        }

        public DuplicatePartitionException(String message)
            : base(CustomErrors.Code.DuplicatePartition, message)
        {

        }

        public DuplicatePartitionException(String message, Exception innerException)
            : base(CustomErrors.Code.DuplicatePartition, message, innerException)
        {

        }

        /// <summary>
        /// Deserialization constructor that, with the Serializable attribute, lets the exception be
        /// serialized; it hands the data to the base class unchanged.
        /// </summary>
        protected DuplicatePartitionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
    }
}
