using System;
using System.Diagnostics;
using System.Globalization;

namespace Intuit.Jalrato.Map.Core.Tracing
{
	/// <summary>
	/// A TraceSource whose helpers tag each message with the calling class and method, so that the
	/// rolling log can show them in their own columns.
	/// </summary>
	public class DynamicTraceSource : TraceSource
	{
		public DynamicTraceSource(string name)
			: base(name)
		{
		}

		public DynamicTraceSource(string name, SourceLevels defaultLevel)
			: base(name, defaultLevel)
		{
		}

		public void Enter()
		{
			Trace(TraceEventType.Verbose, "Enter", null);
		}

		public void Enter(string format, params object[] args)
		{
			Trace(TraceEventType.Verbose, "Enter: " + format, args);
		}

		public void Exit()
		{
			Trace(TraceEventType.Verbose, "Exit", null);
		}

		public void ExitReturn(object returnValue)
		{
			Trace(TraceEventType.Verbose, "Exit: return={0}", new object[] { returnValue });
		}

		public void Info(string message)
		{
			Trace(TraceEventType.Information, message, null);
		}

		public void Error(string message)
		{
			Trace(TraceEventType.Error, message, null);
		}

		public void Error(Exception exception)
		{
			Trace(TraceEventType.Error, Convert.ToString(exception, CultureInfo.InvariantCulture), null);
		}

		public void Error(string message, Exception exception)
		{
			Trace(TraceEventType.Error, message + " " + exception, null);
		}

		/// <summary>
		/// Written to every listener whatever the source level, so that each process's entries in a
		/// shared log start with it.
		/// </summary>
		public void Greeting(TraceEventType eventType, string format, params object[] args)
		{
			TraceEventCache eventCache = new TraceEventCache();
			foreach (TraceListener listener in Listeners)
			{
				listener.TraceEvent(eventCache, Name, eventType, 0, format, args);
				if (System.Diagnostics.Trace.AutoFlush)
					listener.Flush();
			}
		}

		private void Trace(TraceEventType eventType, string formatOrMessage, object[] args)
		{
			if (!Switch.ShouldTrace(eventType))
				return;

			string message = ExtendedMessage.Create(GetCaller(), formatOrMessage);
			if (args == null)
				TraceEvent(eventType, 0, message);
			else
				TraceEvent(eventType, 0, message, args);
		}

		/// <summary>
		/// The first frame outside this class and its subclasses: the method that called the helper.
		/// </summary>
		private static System.Reflection.MethodBase GetCaller()
		{
			StackTrace stackTrace = new StackTrace(2, false);
			for (int i = 0; i < stackTrace.FrameCount; i++)
			{
				System.Reflection.MethodBase method = stackTrace.GetFrame(i).GetMethod();
				if (method != null && (method.DeclaringType == null || !typeof(DynamicTraceSource).IsAssignableFrom(method.DeclaringType)))
					return method;
			}
			return null;
		}
	}
}
