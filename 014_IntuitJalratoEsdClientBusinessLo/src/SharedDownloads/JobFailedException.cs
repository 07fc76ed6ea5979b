/*
 * Serializable client-module exception that marks a failed job. Its constructors and GetObjectData
 * only pass through to the base class and add no fields.
 */
using Intuit.Jalrato.Esd.Client.Common.Exceptions;
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    [Serializable]
    public class JobFailedException : ClientModuleException
    {
        public JobFailedException()
        {
        }

        public JobFailedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// This deserialization constructor lets instances be rebuilt from serialized data.
        /// </summary>
        public JobFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
