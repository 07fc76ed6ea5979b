using System;
using System.IO;
using System.Reflection;
using System.Text;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace Intuit.Jalrato.Esd.Client.Common.Logging
{
    /// <summary>
    /// The update client's logger: one per class, over log4net. When the host has not configured
    /// log4net, the first logger sends everything to the client log file in the temp folder.
    /// </summary>
    public class ClientLogger
    {
        private static readonly object sInitLock = new object();
        private static bool sInitialized;
        private readonly ILog mLog;

        /// <summary>
        /// The folder of the client log file used when the host has not configured log4net.
        /// </summary>
        public static string DefaultLogDirectoryPath = Path.Combine(Path.GetTempPath(), Path.Combine("Intuit", Path.Combine("Update Service", Path.Combine("v5", "Log"))));

        public static string DefaultLogFileName = "ClientLog.txt";

        public static ClientLogger GetInstance(Type classType)
        {
            InitializeClientLogging();
            return new ClientLogger(classType.FullName);
        }

        protected ClientLogger(string loggerName)
        {
            mLog = LogManager.GetLogger(typeof(ClientLogger).Assembly, loggerName);
        }

        private static void InitializeClientLogging()
        {
            lock (sInitLock)
            {
                if (sInitialized)
                {
                    return;
                }
                sInitialized = true;
                Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository(typeof(ClientLogger).Assembly);
                if (hierarchy.Configured)
                {
                    return;
                }
                PatternLayout layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline");
                layout.ActivateOptions();
                RollingFileAppender appender = new RollingFileAppender();
                appender.File = Path.Combine(DefaultLogDirectoryPath, DefaultLogFileName);
                appender.AppendToFile = true;
                appender.MaxSizeRollBackups = 4;
                appender.MaximumFileSize = "2MB";
                appender.LockingModel = new FileAppender.MinimalLock();
                appender.Layout = layout;
                appender.ActivateOptions();
                hierarchy.Root.AddAppender(appender);
                hierarchy.Root.Level = Level.Debug;
                hierarchy.Configured = true;
            }
        }

        public bool IsTraceEnabled
        {
            get { return mLog.Logger.IsEnabledFor(Level.Trace); }
        }

        public void Trace(string message)
        {
            mLog.Logger.Log(typeof(ClientLogger), Level.Trace, message, null);
        }

        public void Debug(string message)
        {
            mLog.Debug(message);
        }

        public void Debug(string message, Exception ex)
        {
            mLog.Debug(message, ex);
        }

        public void Info(string message)
        {
            mLog.Info(message);
        }

        public void Warning(string message)
        {
            mLog.Warn(message);
        }

        public void Warning(Exception ex)
        {
            mLog.Warn(ex.Message, ex);
        }

        public void Warning(string message, Exception ex)
        {
            mLog.Warn(message, ex);
        }

        public void Error(string message)
        {
            mLog.Error(message);
        }

        public void Error(Exception ex)
        {
            mLog.Error(ex.Message, ex);
        }

        public void Error(string message, Exception ex)
        {
            mLog.Error(message, ex);
        }

        /// <summary>
        /// Logs the entry into a method with the values of its arguments.
        /// </summary>
        public void Method(MethodBase method, params object[] args)
        {
            if (!mLog.IsDebugEnabled)
            {
                return;
            }
            StringBuilder sb = new StringBuilder(method.Name).Append('(');
            for (int i = 0; i < args.Length; i++)
            {
                sb.Append(i == 0 ? "" : ", ").Append(args[i] == null ? "null" : args[i].ToString());
            }
            mLog.Debug(sb.Append(')').ToString());
        }
    }
}
