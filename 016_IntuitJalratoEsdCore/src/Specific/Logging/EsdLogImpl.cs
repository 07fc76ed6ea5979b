using System;
using Intuit.Jalrato.Esd.Core.Portable.Logging;

namespace Intuit.Jalrato.Esd.Core.Specific.Logging
{
	/// <summary>
	/// EsdLog over log4net.
	/// </summary>
	internal class EsdLogImpl : EsdLog
	{
		private readonly EsdLog4NetLog mLog;

		internal EsdLogImpl(string sourceName)
			: base(sourceName)
		{
			mLog = EsdLog4NetLog.CreateInstance(sourceName);
		}

		protected override void DoInitialize(string fullLogFileName)
		{
			// The file settings come from the default configuration built for this same file name.
			EsdLog4NetLog.Initialize(mSourceName, fullLogFileName, EsdLog4NetLog.GetDefaultDotNetXmlConfiguration(fullLogFileName));
		}

		protected override void Log(EsdLogEntryType type, string message, Exception ex, int? id)
		{
			// An id is logged as its decimal text; without one, null is passed.
			mLog.Log(ToLevel(type), message, ex, id.HasValue ? id.Value.ToString() : null);
		}

		internal static log4net.Core.Level ToLevel(EsdLogEntryType type)
		{
			switch (type)
			{
				case EsdLogEntryType.Fatal: return log4net.Core.Level.Fatal;
				case EsdLogEntryType.Error: return log4net.Core.Level.Error;
				case EsdLogEntryType.Warning: return log4net.Core.Level.Warn;
				case EsdLogEntryType.Info: return log4net.Core.Level.Info;
				case EsdLogEntryType.Debug: return log4net.Core.Level.Debug;
				// Any other entry type, including undefined values, logs at Trace.
				default: return log4net.Core.Level.Trace;
			}
		}
	}
}
