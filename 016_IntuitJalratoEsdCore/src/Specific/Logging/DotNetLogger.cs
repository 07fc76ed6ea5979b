using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Intuit.Jalrato.Esd.Core.Portable.Logging;

namespace Intuit.Jalrato.Esd.Core.Specific.Logging
{
	/// <summary>
	/// Logger of one class (named after it), over log4net; the first one created applies the settings of Logger.
	/// </summary>
	public class DotNetLogger : Logger
	{
		public static DotNetLogger GetInstance(Type classType)
		{
			return new DotNetLogger(classType.FullName);
		}

		protected internal DotNetLogger(string loggerName)
			: base(loggerName)
		{
		}

		/// <summary>
		/// Logs entry to a method and its arguments at trace level.
		/// </summary>
		public void Method(MethodBase method, params object[] args)
		{
			if (IsTraceEnabled)
			{
				Trace(method.Name + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a.ToString())) + ")");
			}
		}
	}

	public enum LogType
	{
		None,
		File
	}

	/// <summary>
	/// Base of the ESD loggers; its settings are applied once, when the first logger is created.
	/// </summary>
	public abstract class Logger : EsdLog4NetLog
	{
		private static readonly object sLock = new object();

		public static bool Initialized { get; private set; }

		public static LogType LogType { get; set; }

		public static string DefaultLogFileName { get; set; }

		public static string DefaultLogDirectoryPath { get; set; }

		/// <summary>Windows only: grants everyone access to the log directory; not applied elsewhere.</summary>
		public static bool AddEveryoneAllAccessDirectoryPermissions { get; set; }

		protected Logger(string loggerName)
			: base(loggerName)
		{
			Initialize();
		}

		private static void Initialize()
		{
			lock (sLock)
			{
				if (Initialized)
				{
					return;
				}

				Initialized = true;
				if (LogType == LogType.File && DefaultLogFileName != null)
				{
					var directory = DefaultLogDirectoryPath ?? Path.GetTempPath();
					Directory.CreateDirectory(directory);
					var appender = new log4net.Appender.RollingFileAppender
					{
						File = Path.Combine(directory, DefaultLogFileName),
						AppendToFile = true,
						MaxSizeRollBackups = 4,
						MaximumFileSize = "2MB",
						StaticLogFileName = true,
						Layout = new log4net.Layout.PatternLayout("%d [%t] %-5p %c - %m%n")
					};
					appender.ActivateOptions();
					log4net.Config.BasicConfigurator.Configure(appender);
				}
			}
		}
	}
}
