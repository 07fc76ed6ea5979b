using System;

namespace Intuit.Dalvevik.Wte.Service
{
    /// <summary>
    /// The tax calculation engine has shut down under a call; the return can no longer be worked on.
    /// </summary>
    [Serializable]
    public class CalcShutdownException : Exception
    {
        public CalcShutdownException()
        {
        }

        public CalcShutdownException(string message)
            : base(message)
        {
        }

        public CalcShutdownException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Carries a CalcShutdownException to those who close the return.
    /// </summary>
    public class CalcShutdownEventArgs : EventArgs
    {
        public CalcShutdownException Exception { get; set; }
    }
}
