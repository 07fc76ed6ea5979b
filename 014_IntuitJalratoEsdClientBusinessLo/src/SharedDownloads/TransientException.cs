/*
 * Serializable client-module exception for a transient failure. It adds no state of its own: every
 * constructor and GetObjectData passes straight through to the base class.
 */
using Intuit.Jalrato.Esd.Client.Common.Exceptions;
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
    [Serializable]
    public class TransientException : ClientModuleException
    {
        public TransientException()
        {
        }

        public TransientException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying exception as the inner exception, so the original cause and stack
        /// trace survive.
        /// </summary>
        public TransientException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public TransientException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
