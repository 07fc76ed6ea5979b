/*
 * Adapts the bridge's IBridgeLogger interface to cloud logging: each level passes the message
 * unchanged to the matching LoggerUtil method, tagged with LOGGER_TAG.
 */
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Wte.Bridge.Interface;

namespace Intuit.Dalvevik.Wte.Service.Fuego.Callbacks
{
    public class BridgeLoggerCallback : IBridgeLogger
    {
        /// <summary>
        /// Tag attached to every entry written through this callback, which lets bridge messages be
        /// filtered.
        /// </summary>
        public const string LOGGER_TAG = "BridgeLogger";

        public void Debug(string message)
        {
            LoggerUtil.CloudLoggingDebug(LOGGER_TAG, message);
        }

        public void Error(string message)
        {
            LoggerUtil.CloudLoggingError(LOGGER_TAG, message);
        }

        public void Fatal(string message)
        {
            LoggerUtil.CloudLoggingFatal(LOGGER_TAG, message);
        }

        public void Info(string message)
        {
            LoggerUtil.CloudLoggingInfo(LOGGER_TAG, message);
        }

        public void Warn(string message)
        {
            LoggerUtil.CloudLoggingWarn(LOGGER_TAG, message);
        }
    }
}
