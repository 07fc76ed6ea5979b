/*
 * Exception tied to the DuplicateSessionDataSet error code. Each public constructor passes that
 * code to CustomException along with any message and inner exception. The protected constructor
 * rebuilds the exception from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling
{
    [Serializable()]
    public class DuplicateSessionDataSetException : CustomException
    {
        public DuplicateSessionDataSetException()
            : base(CustomErrors.Code.DuplicateSessionDataSet)
        {
        }

        public DuplicateSessionDataSetException(String message)
            : base(CustomErrors.Code.DuplicateSessionDataSet, message)
        {
        }

        public DuplicateSessionDataSetException(String message, Exception innerException)
            : base(CustomErrors.Code.DuplicateSessionDataSet, message, innerException)
        {
        }

        protected DuplicateSessionDataSetException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
