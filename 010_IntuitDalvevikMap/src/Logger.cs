using Intuit.Dalvevik.Map.Logging;

namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// The application-wide logger. The first call creates a LoggingTraceListener that writes
    /// "Intuit.Dalvevik.Map.log" beside this assembly; every later call returns the same one.
    /// </summary>
    public static class Logger
    {
        private static readonly object SyncObj = new object();
        private static BaseLogger sInstance;

        public static BaseLogger Instance()
        {
            if (sInstance == null)
            {
                lock (SyncObj)
                {
                    if (sInstance == null)
                    {
                        sInstance = new LoggingTraceListener();
                    }
                }
            }

            return sInstance;
        }
    }
}
