/*
 * Prefixes each message with its tag in brackets and passes it to the application logger at the
 * level the method names.
 */
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.LoggerWindows
{
    /// <summary>
    /// Tagged log lines ("[tag] message") written through the application logger.
    /// </summary>
    public static class LoggerUtil
    {
        public static void CloudLoggingDebug(string tag, object message)
        {
            Logger.Instance().Debug(Format(tag, message));
        }

        public static void CloudLoggingInfo(string tag, object message)
        {
            Logger.Instance().Info(Format(tag, message));
        }

        public static void CloudLoggingWarn(string tag, object message)
        {
            Logger.Instance().Warn(Format(tag, message));
        }

        public static void CloudLoggingError(string tag, object message)
        {
            Logger.Instance().Error(Format(tag, message));
        }

        public static void CloudLoggingFatal(string tag, object message)
        {
            Logger.Instance().Fatal(Format(tag, message));
        }

        /// <summary>
        /// The message becomes text through concatenation: tag "Sync" and message 42 give "[Sync]
        /// 42", and a null message gives "[Sync] ".
        /// </summary>
        private static string Format(string tag, object message)
        {
            return "[" + tag + "] " + message;
        }
    }
}
