using System;

namespace Intuit.Dalvevik.Wte.Service.Fuego
{
    /// <summary>
    /// An operation of the web player's services failed: Code tells which failure it was, with the service,
    /// the operation and the class it failed in.
    /// </summary>
    [Serializable]
    public class FuegoServiceOperationException : ServiceOperationException
    {
        public FuegoServiceOperationException(string message, int code)
            : base(message, code)
        {
        }

        public string ServiceName { get; private set; }

        public string OperationName { get; private set; }

        public string ClassName { get; private set; }

        public static FuegoServiceOperationException BuildFuegoServiceOperationException(int code, string message, string serviceName, string operationName, string className)
        {
            return new FuegoServiceOperationException(message, code) { ServiceName = serviceName, OperationName = operationName, ClassName = className };
        }
    }
}
