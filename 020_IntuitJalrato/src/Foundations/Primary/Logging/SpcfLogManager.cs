using System;

namespace Intuit.Jalrato.Foundations.Primary.Logging
{
    /// <summary>
    /// Static front of the logging system. Every public member forwards to the one platform
    /// implementation (log4net on .NET).
    /// </summary>
    internal abstract class SpcfLogManager
    {
        private static SpcfLogManager sLogManager;
        private static readonly object sLock = new object();
        private static bool sUseSharedRepository = false;

        private static SpcfLogManager Manager
        {
            get
            {
                lock (sLock)
                {
                    if (sLogManager == null)
                    {
                        sLogManager = new Intuit.Jalrato.Foundations.PrimarySpecific.Logging.SpcfLogManagerImpl();
                    }
                    return sLogManager;
                }
            }
        }

        /// <summary>Writes the logging system's own diagnostics to the console.</summary>
        public static bool InternalDebugging { get; set; }

        /// <summary>When set, line breaks in messages are written as spaces.</summary>
        public static bool SwallowNewLine { get; set; }

        /// <summary>
        /// Log into log4net's shared repository instead of an isolated one; changing it moves the
        /// loggers to the other repository and reapplies the default configuration.
        /// </summary>
        public static bool UseSharedRepository
        {
            get { return sUseSharedRepository; }
            set
            {
                if (sUseSharedRepository == value)
                {
                    return;
                }
                sUseSharedRepository = value;
                if (sLogManager != null)
                {
                    sLogManager.OnChangeRepository();
                }
            }
        }

        /// <summary>The root logger.</summary>
        public static SpcfLogger Logger
        {
            get { return GetLogger(null); }
        }

        public static SpcfLogger GetLogger(String name)
        {
            return Manager.DoGetLogger(name);
        }

        /// <summary>Adds a rolling file appender (and a console one if asked) to the named logger.</summary>
        public static bool ConfigureLogger(String loggerName, String fullFilePath, SpcfLevel level, bool outputToConsole)
        {
            return Manager.DoConfigureLogger(loggerName, fullFilePath, level, outputToConsole);
        }

        public static void InternalLogOut(String logOutStr)
        {
            if (InternalDebugging)
            {
                Console.Out.WriteLine("SpcfLogging: " + logOutStr);
            }
        }

        public static void InternalLogError(String logErrorStr, Exception e)
        {
            if (InternalDebugging)
            {
                Console.Error.WriteLine("SpcfLogging: " + logErrorStr + (e == null ? "" : " " + e));
            }
        }

        protected abstract SpcfLogger DoGetLogger(String name);
        protected abstract void DoResetConfiguration();
        protected abstract bool DoConfigureLogger(String loggerName, String fullFilePath, SpcfLevel level, bool outputToConsole);
        protected abstract bool DoConfigureLogger(String loggerName, String fullFilePath, SpcfLevel level, bool outputToConsole, int logFileSize);
        protected abstract SpcfLevel DoGetThreshold();
        protected abstract SpcfLevel DoSetThreshold(SpcfLevel level);
        protected abstract String DoGetContext(String key);
        protected abstract void DoPutContext(String key, String val);
        protected abstract void DoRemoveContext(String key);
        protected abstract void OnChangeRepository();
    }
}
