/*
 * Exception for signature failures, offering the message, inner-exception and serialization
 * constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Intuit.Dalvevik.Map.Security
{
    [Serializable]
    public class InvalidSignatureException : Exception
    {
        #region Constructors
        public InvalidSignatureException()
            : base()
        {
        }

        public InvalidSignatureException(string message)
            : base(message)
        {
        }

        public InvalidSignatureException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor; restores only base Exception data.
        /// </summary>
        protected InvalidSignatureException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion

    }
}
