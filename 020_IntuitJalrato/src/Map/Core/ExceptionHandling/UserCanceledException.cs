/*
 * Marks an operation stopped by the user, reporting ErrorIds.UserCanceled as its ErrorId; its
 * constructors mirror the base so WrapNonMapException can build it through the (string, Exception)
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Jalrato.Map.Core.ExceptionHandling
{
    [Serializable]
    internal class UserCanceledException : MapArchitectureException
    {
        public override int ErrorId { get { return (int)ErrorIds.UserCanceled; } }

        public UserCanceledException() { }
        public UserCanceledException(string message) : base(message) { }
        public UserCanceledException(string message, Exception innerException) : base(message, innerException) { }
        public UserCanceledException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
