using System;

namespace Intuit.Dalvevik.Wte.Service
{
    /// <summary>
    /// An operation of a service (the interview engine, the diagnostic upload) failed; Code tells
    /// which failure it was.
    /// </summary>
    [Serializable]
    public class ServiceOperationException : Exception
    {
        public ServiceOperationException()
        {
        }

        public ServiceOperationException(string message, int code)
            : base(message)
        {
            Code = code;
        }

        public ServiceOperationException(string message, int code, Exception inner)
            : base(message, inner)
        {
            Code = code;
        }

        public int Code { get; private set; }
    }
}
