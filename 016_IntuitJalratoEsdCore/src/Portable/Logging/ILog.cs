/*
 * Declares the portable logging contract: one group of overloads for each severity from Fatal to
 * Trace, combining a message, an exception and an optional event id, plus flags for whether the
 * three lowest severities are on.
 */
using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Logging
{
	/// <summary>
	/// The portable logging interface; an id, when given, is logged as the event id.
	/// </summary>
	public interface ILog
	{
		void Fatal(String message);
		void Fatal(Exception ex);
		void Fatal(String message, Exception ex);
		void Fatal(String message, Exception ex, int id);

		void Error(String message);
		void Error(Exception ex);
		/// <summary>
		/// Only Error also accepts an exception with an id but no message.
		/// </summary>
		void Error(Exception ex, int id);
		void Error(String message, Exception ex);
		void Error(String message, Exception ex, int id);

		void Warning(String message);
		void Warning(Exception ex);
		void Warning(String message, Exception ex);
		void Warning(String message, Exception ex, int id);

		void Info(String message);
		void Info(Exception ex);
		void Info(String message, Exception ex);
		void Info(String message, Exception ex, int id);

		void Debug(String message);
		void Debug(Exception ex);
		void Debug(String message, Exception ex);
		void Debug(String message, Exception ex, int id);

		void Trace(String message);
		void Trace(Exception ex);
		void Trace(String message, Exception ex);
		void Trace(String message, Exception ex, int id);

		/// <summary>
		/// Info, Debug and Trace are the only severities with such flags, so callers can test them
		/// before composing a message.
		/// </summary>
		Boolean IsInfoEnabled { get; }
		Boolean IsDebugEnabled { get; }
		Boolean IsTraceEnabled { get; }
	}

	/// <summary>
	/// Members run from most to least severe, matching the order of ILog's method groups, with
	/// numeric values 0 to 5.
	/// </summary>
	public enum EsdLogEntryType
	{
		Fatal,
		Error,
		Warning,
		Info,
		Debug,
		Trace
	}
}
