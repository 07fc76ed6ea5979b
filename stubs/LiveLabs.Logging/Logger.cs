// Stand-in for LiveLabs.Logging.Logger (outside library): a logger named after a type, writing through log4net.
using System;
using log4net;

namespace LiveLabs.Logging
{
    public class Logger
    {
        private readonly ILog _log;

        public Logger(Type type)
        {
            _log = LogManager.GetLogger(type);
        }

        public void Inform(string message)
        {
            _log.Info(message);
        }
    }
}
