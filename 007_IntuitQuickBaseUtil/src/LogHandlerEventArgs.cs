using System;

namespace Intuit.QuickBase.Util
{
    /// <summary>
    /// Carries an exception or a debug text to the OnLogException and OnLogDebug observers.
    /// </summary>
    public class LogHandlerEventArgs : EventArgs
    {
        public LogHandlerEventArgs( Exception exception )
        {
            Exception = exception;
            Message = exception.Message;
        }

        public LogHandlerEventArgs( string debugInfo )
        {
            Message = debugInfo;
        }

        /// <summary>
        /// Null for debug texts.
        /// </summary>
        public Exception Exception { get; private set; }

        public string Message { get; private set; }
    }
}
