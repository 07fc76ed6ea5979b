/*
 * Routes service-bus log messages into the application Logger. Error, Fatal, Info and Warn pass
 * the message on unchanged, while Debug and Trace discard it.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.ServiceBusWindows.Logging;
using ILogger = Intuit.Dalvevik.ServiceBusWindows.Logging.ILogger;

namespace Intuit.Dalvevik.Wte.Service.Fuego.Services
{
    public class ServiceBusLogger : ILogger
    {
        public void Debug(object message)
        {
        }

        public void Error(object message)
        {
            Logger.Instance().Error(message);
        }

        public void Fatal(object message)
        {
            Logger.Instance().Fatal(message);
        }

        public void Info(object message)
        {
            Logger.Instance().Info(message);
        }

        public void Trace(object message)
        {
        }

        public void Warn(object message)
        {
            Logger.Instance().Warn(message);
        }
    }
}
