using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace Intuit.Jalrato.Map.Core.Tracing
{
	/// <summary>
	/// One trace entry as queued by RollingLogTraceListener and written by RollingLogFile.
	/// </summary>
	public class LogEntry
	{
		public DateTime DateTime { get; set; }

		public int ProcessId { get; set; }

		public string ThreadId { get; set; }

		public string TraceSourceName { get; set; }

		public TraceEventType EventType { get; set; }

		public int EventId { get; set; }

		public string ClassName { get; set; }

		public string MethodName { get; set; }

		/// <summary>
		/// Set when the entry was traced with format arguments; Data then holds the arguments.
		/// </summary>
		public string Format { get; set; }

		public string Message { get; set; }

		public object[] Data { get; set; }

		/// <summary>
		/// The message text: Format filled with Data, or Message followed by any Data.
		/// </summary>
		public string Text
		{
			get
			{
				if (Format != null && Data != null)
				{
					try
					{
						return String.Format(CultureInfo.InvariantCulture, Format, Data);
					}
					catch (FormatException)
					{
						return Format + " " + JoinData();
					}
				}
				if (Data == null)
					return Message;
				return Message == null ? JoinData() : Message + " " + JoinData();
			}
		}

		/// <summary>
		/// The columns of the entry, in the order they are written.
		/// </summary>
		public string[] GetElements()
		{
			return new string[]
			{
				DateTime == default(DateTime) ? "" : DateTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
				ProcessId == 0 ? "" : ProcessId.ToString(CultureInfo.InvariantCulture),
				ThreadId,
				EventType.ToString(),
				TraceSourceName,
				EventId.ToString(CultureInfo.InvariantCulture),
				ClassName,
				MethodName,
				Text
			};
		}

		public override string ToString()
		{
			return String.Join("\t", GetElements());
		}

		private string JoinData()
		{
			StringBuilder builder = new StringBuilder();
			foreach (object item in Data)
			{
				if (builder.Length > 0)
					builder.Append(", ");
				builder.Append(Convert.ToString(item, CultureInfo.InvariantCulture));
			}
			return builder.ToString();
		}
	}
}
