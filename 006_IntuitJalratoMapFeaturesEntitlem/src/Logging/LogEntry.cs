using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging
{
	/// <summary>
	/// Class to identify an action to log
	/// </summary>
	internal class LogEntry
	{
		#region Properties

		/// <summary>
		/// 
		/// </summary>
		public virtual string Message
		{
			get 
			{
				return mMessage;
			}
			set
			{
				mMessage = value;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual string Source
		{
			get
			{
				return mSource;
			}
			set
			{
				mSource = value;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public LogEntryType EntryType
		{
			get
			{
				return mEntryType;
			}
			set
			{
				mEntryType = value;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual System.Exception Exception
		{
			get
			{
				return mException;
			}
			set
			{
				mException = value;
			}
		}
	
		#endregion

		#region Member Variables

		/// <summary>
		/// 
		/// </summary>
		private string mMessage = "";

		/// <summary>
		/// 
		/// </summary>
		private string mSource = "Unknown";

		/// <summary>
		/// Description of the entry type of this log entry
		/// </summary>
		private LogEntryType mEntryType;

		/// <summary>
		/// Exception associated with this log entry
		/// </summary>
		private System.Exception mException;

		#endregion

		#region Constructors

		/// <summary>
		/// Make a log entry
		/// </summary>
		/// <param name="entryType">Log entry type - information, warning, error, etc</param>
		public LogEntry(LogEntryType entryType)
		{
			// The thread id and timestamp are captured when the entry is made, not when the
			// background writer writes it, so the log shows when the event happened.
			mEntryType = entryType;

			try
			{
				mThreadId = string.Format("TID({0})\t", Thread.CurrentThread.ManagedThreadId);
			}
			catch
			{
				mThreadId = "TID(?)";
			}

			try
			{
				// The pattern uses a 12-hour clock with milliseconds and AM/PM, such as 03/07/2010
				// 02:05:09:042 PM, followed by a tab.
				mNow = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss:fff tt") + "\t";
			}
			catch
			{
				mNow = "?\t";
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Is this type of log enabled
		/// </summary>
		/// <returns>True when the current entry type is enabled</returns>
		public bool LogTypeEnabled()
		{
			// Besides checking the filter, this sets the tab-ended type label that Write prints,
			// so it must run before Write; an unknown type stays disabled.
			bool enabled = false;
			switch (mEntryType)
			{				
				case LogEntryType.Debug:
					enabled = FilterManager.DebugIsEnabled;
					mTypeName = "DEBUG\t";
					break;
				case LogEntryType.Error:
					enabled = FilterManager.ErrorIsEnabled;
					mTypeName = "ERROR\t";
					break;
				case LogEntryType.Info:
					enabled = FilterManager.InfoIsEnabled;
					mTypeName = "INFO\t";
					break;
				case LogEntryType.Report:
					enabled = FilterManager.ReportIsEnabled;
					mTypeName = "REPORT\t";
					break;
				case LogEntryType.Warning:
					enabled = FilterManager.WarningIsEnabled;
					mTypeName = "WARNING\t";
					break;
				case LogEntryType.Fatal:
					enabled = FilterManager.FatalIsEnabled;
					mTypeName = "FATAL\t";
					break;
				default:
					break;
			}

			return enabled;
		}

		/// <summary>
		/// 
		/// </summary>
		public string TypeName
		{
			get
			{
				if (mTypeName == null)
				{
					// When LogTypeEnabled has not run yet, the label falls back to the enum name
					// in upper case with no trailing tab.
					mTypeName = this.EntryType.ToString().ToUpper(CultureInfo.InvariantCulture);
				}

				return mTypeName;
			}

			set
			{
				mTypeName = value;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public string Description
		{
			get
			{
				if (mDescription == null)
				{
					mDescription = FormatDescription();
				}

				return mDescription;
			}
		}
		
		/// <summary>
		/// Write log entry to stream
		/// </summary>
		/// <param name="sw"></param>
		public void Write(StreamWriter sw)
		{
			// Exceptions are only thrown when there is an underlying problem, 
			// all logging code must be able to gracefully handle problems on
			// the machine.

			if (mEntryType == LogEntryType.Report)
			{
				sw.Write(this.Message);
				sw.Write("\r\n");
				return;
			}

			// Fields are tab-separated in this order: process name, PID, TID, time, type, source,
			// message, each piece already ending in its own tab.
			sw.Write(LogEntry.ProcessName);
			sw.Write(LogEntry.ProcessId);

			sw.Write(mThreadId);

			sw.Write(mNow);
			
			sw.Write(this.TypeName);

			sw.Write(this.Source);
			sw.Write("\t");

			sw.Write(this.Message);

			if (this.Exception != null)
			{
				// Exception details are quoted and their quotes and line breaks escaped so the
				// whole entry stays on one line in a tab or CSV reader.
				sw.Write("\"");
				StringBuilder builder = new StringBuilder();					
				StringBuilder tab = new StringBuilder("\t");
				FormatDescriptionWithException(this.Exception, builder, tab);
				// Excel CSV files do not like carriage returns and line feeds, replace with \n
				sw.Write(builder.ToString().Replace("\"", "'").Replace("\r", "\\r").Replace("\n","\\n")); 
				sw.Write("\"");
			}

			sw.Write("\r\n");			
		}

		#endregion

		/// <summary>
		/// 
		/// </summary>
		private string mThreadId;

		/// <summary>
		/// 
		/// </summary>
		private string mNow;

		/// <summary>
		/// 
		/// </summary>
		private string mTypeName;
      
		/// <summary>
		/// 
		/// </summary>
		private string mDescription;

		/// <summary>
		/// 
		/// </summary>
		private static string mProcessName = null;

		/// <summary>
		/// 
		/// </summary>
		private static string ProcessName
		{
			get
			{
				if (mProcessName == null)
				{
					// The process name is worked out once per process and cached; element 0 of the
					// command line is the program path, stripped to its file name.
					mProcessName = Path.GetFileName(Environment.GetCommandLineArgs()[0]) + "\t";
				}

				return mProcessName;
			}
		}
      
		/// <summary>
		/// 
		/// </summary>
		private static string mProcessId = null;

		/// <summary>
		/// 
		/// </summary>
		private static string ProcessId
		{
			get
			{
				if (mProcessId == null)
				{
					try
					{
						Process p = Process.GetCurrentProcess();
						mProcessId = string.Format("PID({0})\t", p.Id);
					}
					catch
					{
						mProcessId = "PID(?)\t";
					}
				}

				return mProcessId;
			}
		}

		/// <summary>
		/// Format a log based on whether there is an exception (which results in a multi line log entry) 
		/// or not (a single line log entry).
		/// </summary>
		/// <returns>The nice looking log line.</returns>
		private string FormatDescription()
		{
			StringBuilder builder = new StringBuilder();
			
			builder.Append(LogEntry.ProcessName);
			builder.Append(LogEntry.ProcessId);
			builder.Append(mThreadId);

			// Unlike Write, this takes a new timestamp at the moment of formatting rather than the
			// one saved at creation.
			builder.Append(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss:fff tt"));
			builder.Append("\t");
			
			builder.Append(this.TypeName);
			builder.Append(this.Source);
			builder.Append("\t");

			builder.Append(this.Message);

			if (this.Exception != null)
			{
				StringBuilder tab = new StringBuilder("\t");
				FormatDescriptionWithException(this.Exception, builder, tab);
			}
						
			builder.Append("\r\n");

			return builder.ToString();
		}

		/// <summary>
		/// Format a log line with exception details (including details about all inner exceptions).
		/// 
		/// An indent delimited string is passed through each recursive call to show the nesting.
		/// 
		/// In addition to the most common exception details, all of the derived exceptions are
		/// reflected for specific details (like MobileException.StatusCode, for example).
		/// </summary>
		/// <param name="e">The exception to get the details from.</param>
		/// <param name="builder">The builder to stick all the bits into.</param>
		/// <param name="tab">The string to tab each time this is called recursivel (to 
		/// put the innerExceptions data indented from the outer exception data.</param>
		private void FormatDescriptionWithException(Exception e, StringBuilder builder, StringBuilder tab)
		{
			builder.Append(tab.ToString() + ":Exception Message- " + e.Message + "\r\n");
			builder.Append(tab.ToString() + ":Exception Source- " + e.Source + "\r\n");
			builder.Append(tab.ToString() + ":Exception Site- " + e.TargetSite + "\r\n");
			builder.Append(tab.ToString() + ":Exception Type- " + e.GetType().ToString() + "\r\n");
			WriteProperties(e, builder, tab);
			builder.Append(tab.ToString() + ":Exception Stack- " + e.StackTrace + "\r\n");
			builder.Append("\r\n");
			
			if (e.InnerException != null)
			{
				// The same tab builder is extended in place, so each nested inner exception is
				// indented one more tab than its outer one.
				tab.Append("\t");
				FormatDescriptionWithException(e.InnerException, builder, tab);
			}
		}

		/// <summary>
		/// Write extra properties for an exception (to facilitate recording derived exceptions with
		/// all of their best friends).
		/// 
		/// This doesn't do a huge deep dive (ie: into m_Extra.ExtraData.Message), but that could
		/// be added if needed.
		/// </summary>
		/// <param name="extra">The exception to use for extra details.</param>
		/// <param name="builder">Put the output here.</param>
		/// <param name="tab">How far to tab in the output.</param>
		static private void WriteProperties(Exception extra, StringBuilder builder, StringBuilder tab)
		{
			Type baseExceptionType = typeof(Exception);
			PropertyInfo[] propInfos = extra.GetType().GetProperties();
			foreach (PropertyInfo propInfo in propInfos)
			{
				try
				{
					// Properties declared on the base Exception are skipped because the lines
					// above already print message, source, site, type and stack.
					if (propInfo.DeclaringType == baseExceptionType)
						continue;

					builder.Append(tab.ToString() + ":" + propInfo.DeclaringType.Name + " ");

					Object value = propInfo.GetValue(extra, null);
					if (value == null)
					{
						builder.Append("null\r\n");
						continue;
					}

					builder.Append(propInfo.Name + "- ");

					// Collection values are expanded one level, each item's properties on its own
					// line and indented one more tab; the items are not expanded further.
					ICollection collection = value as ICollection;
					if (collection != null)
					{
						StringBuilder newTab = new StringBuilder(tab.ToString());
						newTab.Append("\t");
						WriteProperties(collection, builder, newTab);
					}
					else
					{
						builder.Append(value.ToString());
					}

					builder.Append("\r\n");
				}
				catch
				{
					builder.Append(tab.ToString() + ":" + propInfo.DeclaringType.Name + " error getting value\r\n");
				}
			}
		}

		/// <summary>
		/// Write extra properties for an ICollection
		/// based on the previous method to write any particular exception.
		/// 
		/// This doesn't do a huge deep dive (ie: into m_Extra.ExtraData.Message), but that could
		/// be added if needed.
		/// </summary>
		/// <param name="collection">The collection to use for extra details.</param>
		/// <param name="builder">Put the output here.</param>
		/// <param name="tab">How far to tab in the output.</param>
		static private void WriteProperties(ICollection collection, StringBuilder builder, StringBuilder tab)
		{
			foreach (Object obj in collection)
			{
				PropertyInfo[] propInfos = obj.GetType().GetProperties();
				foreach (PropertyInfo propInfo in propInfos)
				{
					try
					{
						builder.Append(tab.ToString() + ":" + propInfo.DeclaringType.Name + " ");

						Object value = propInfo.GetValue(obj, null);
						if (value == null)
						{
							builder.Append("null");
						}
						else
						{
							builder.Append(propInfo.Name + "- " + value.ToString());
						}

						builder.Append("\r\n");
					}
					catch
					{
						builder.Append(tab.ToString() + ":" + propInfo.DeclaringType.Name + " error getting value\r\n");
					}
				}
			}
		}

		#region LogEntryWrittenEventArgs

		/// <summary>
		/// Event arhs for the LogEntryWritten event.
		/// </summary>
		public delegate void LogEntryWrittenHandler(object sender, LogEntryWrittenEventArgs e);

		/// <summary>
		/// Raised when a LogEntry is written to a log.
		/// </summary>
		public static event LogEntryWrittenHandler LogEntryWritten;
    
		/// <summary>
		/// Fire a LogEntryWritten event.
		/// </summary>
		protected void OnLogEntryWritten()
		{
			// The Description is built only when a handler is attached, so formatting costs
			// nothing when no one is listening.
			if (LogEntry.LogEntryWritten != null)
			{
				string message = this.Description;
				LogEntry.LogEntryWritten(this, new LogEntryWrittenEventArgs(message));
			}
		}

		#endregion
	}

	/// <summary>
	/// Event arguments for the LogEntryWritten event.
	/// </summary>
	internal class LogEntryWrittenEventArgs : EventArgs
	{
		#region constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="message">The Message portion of a LogEntry</param>
		public LogEntryWrittenEventArgs(Object message)
		{
			mMessage = (string)message;
		}

		#endregion
      
		#region properties

		/// <summary>
		/// The Message that has been written.
		/// </summary>
		public string Message
		{
			get
			{
				return mMessage;
			}
		}
      
		#endregion

		/// <summary>
		/// The Message that has been written to the log.
		/// </summary>
		protected string mMessage;
	}
}
