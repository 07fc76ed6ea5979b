// Stand-in for the host's logging: a log named after its owner's type, written through log4net.
using System;
using log4net;

namespace Intuit.DORLEDEX.Accelerators.Logging
{
    public interface ILog<T>
    {
        void Information(string message);
        void Error(string message, Exception exception);
        void Error(string format, params object[] args);
    }

    public class Log<T> : ILog<T>
    {
        private readonly ILog log = LogManager.GetLogger(typeof(T));

        public void Information(string message) { log.Info(message); }

        public void Error(string message, Exception exception) { log.Error(message, exception); }

        public void Error(string format, params object[] args) { log.ErrorFormat(format, args); }
    }
}
