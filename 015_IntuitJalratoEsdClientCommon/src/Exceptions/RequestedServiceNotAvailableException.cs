/*
 * A concrete client exception with a fixed message for a service that cannot be provided, plus the
 * serialization hooks needed to round-trip it.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Intuit.Jalrato.Esd.Client.Common.Exceptions {
    [Serializable]
    public class RequestedServiceNotAvailableException : ClientModuleException
    {
        public RequestedServiceNotAvailableException()
            : base("The requested service is not available")
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data; no extra fields are read.
        /// </summary>
        public RequestedServiceNotAvailableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
