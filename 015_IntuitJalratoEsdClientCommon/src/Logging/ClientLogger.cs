using System;
using System.IO;
using Intuit.Jalrato.Esd.Core.Specific.Logging;

namespace Intuit.Jalrato.Esd.Client.Common.Logging
{
    /// <summary>
    /// Logger of one class of the update client. When it is the first ESD logger created, the log
    /// goes to ClientLog.txt in the temp folder's Intuit\Update Service\v5\Log; a logger created
    /// before it keeps its settings.
    /// </summary>
    public class ClientLogger : DotNetLogger
    {
        public static new ClientLogger GetInstance(Type classType)
        {
            InitializeClientLogging();
            return new ClientLogger(classType.FullName);
        }

        protected static void InitializeClientLogging()
        {
            if (!Logger.Initialized)
            {
                Logger.LogType = LogType.File;
                Logger.DefaultLogFileName = "ClientLog.txt";
                Logger.DefaultLogDirectoryPath = Path.Combine(Path.GetTempPath(), "Intuit", "Update Service", "v5", "Log");
            }
        }

        protected ClientLogger(string loggerName)
            : base(loggerName)
        {
        }
    }
}
