using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Logging;

namespace Intuit.Dalvevik.LoggerWindows
{
    /// <summary>
    /// The Windows client's logger: the application logger of Logger.Instance().
    /// </summary>
    public static class WindowsLogger
    {
        public static BaseLogger WindowsLoggerInstance
        {
            get { return Logger.Instance(); }
        }
    }
}
