/*
 * Exception type derived from the client module exception, with the usual constructors and a
 * serialization constructor and override that only pass through to the base class.
 */
using System;
using Intuit.Jalrato.Esd.Client.Common.Exceptions;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast
{
    [Serializable]
    public class PortInUseException : ClientModuleException
    {
        public PortInUseException() { }
        public PortInUseException(string message) : base(message) { }

        /// <summary>
        /// Goes with the Serializable attribute so that the exception can be rebuilt during
        /// deserialization.
        /// </summary>
        public PortInUseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
