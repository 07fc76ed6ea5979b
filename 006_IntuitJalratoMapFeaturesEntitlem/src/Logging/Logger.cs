using System;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging
{
	/// <summary>
	/// The implementation of ILog that facilitates logging.
	/// </summary>
  public class Logger : ILog
  {
    /// <summary>
    /// Goes into LogEntry.Source for every entry this logger writes.
    /// </summary>
    private string mLoggerName;

    /// <summary>
    /// Constructs a logger for the given name.
    /// </summary>
    /// <param name="name">The name for the future logger.</param>
    public Logger (string name)
    {
      mLoggerName = name;
    }
		/// <summary>
		/// A severe problem that generally halts the system.
		/// </summary>
		/// <param name="message">Message describing problem.</param>
		public void Fatal (string message)
		{
			Log (LogEntryType.Fatal, message);
		}
		/// <summary>
		/// A severe problem that generally halts the system.
		/// </summary>
		/// <param name="e">Exception describing problem.</param>
		public void Fatal (Exception e)
		{
			Log (LogEntryType.Fatal, e);
		}
		/// <summary>
		/// A severe problem that generally halts the system.
		/// </summary>
		/// <param name="message">Message describing problem.</param>
		/// <param name="e">Exception describing problem.</param>
		public void Fatal (string message, Exception e)
		{
			Log (LogEntryType.Fatal, message, e);
		}

		/// <summary>
    /// An error that needs to be fixed.  Still possible for the system to continue processing or to 
    /// continue processing other tasks.
		/// </summary>
		/// <param name="message">Message describing problem.</param>
		public void Error (string message)
		{
			Log (LogEntryType.Error, message);
		}
		/// <summary>
    /// An error that needs to be fixed.  Still possible for the system to continue processing or to 
    /// continue processing other tasks.
		/// </summary>
		/// <param name="e">Exception describing problem.</param>
		public void Error (Exception e)
		{
			Log (LogEntryType.Error, e);
		}
    /// <summary>
    /// An error that needs to be fixed.  Still possible for the system to continue processing or to 
    /// continue processing other tasks.
    /// </summary>
    /// <param name="message">Message describing problem.</param>
    /// <param name="e">Exception describing problem.</param>
    public void Error (string message, Exception e)
		{
			Log (LogEntryType.Error, message, e);
		}

		/// <summary>
    /// Warning is a situation that may or could lead to an error in the future.
		/// </summary>
		/// <param name="message">Message describing problem.</param>
		public void Warning (string message)
		{
			Log (LogEntryType.Warning, message);
		}
		/// <summary>
    /// Warning is a situation that may or could lead to an error in the future.
		/// </summary>
		/// <param name="e">Exception describing problem.</param>
		public void Warning (Exception e)
		{
			Log (LogEntryType.Warning, e);
		}
		/// <summary>
    /// Warning is a situation that may or could lead to an error in the future.
		/// </summary>
		/// <param name="message">Message describing problem.</param>
		/// <param name="e">Exception describing problem.</param>
		public void Warning (string message, Exception e)
		{
			Log (LogEntryType.Warning, message, e);
		}
    
		/// <summary>
    /// Loging to the report log.
		/// </summary>
		/// <param name="message">Message to log.</param>
		public void Report (string message)
		{
			Log (LogEntryType.Report, message);
		}
    
		/// <summary>
    /// Information about what's happening.
		/// </summary>
		/// <param name="message">Message describing problem.</param>
		public void Info (string message)
		{
			Log (LogEntryType.Info, message);
		}
		/// <summary>
    /// Information about what's happening.
		/// </summary>
		/// <param name="e">Exception describing problem.</param>
		public void Info (Exception e)
		{
			Log (LogEntryType.Info, e);
		}
		/// <summary>
    /// Information about what's happening.
		/// </summary>
		/// <param name="message">Message describing problem.</param>
		/// <param name="e">Exception describing problem.</param>
		public void Info (string message, Exception e)
		{
			Log (LogEntryType.Info, message, e);
		}
		/// <summary>
    /// Information of interest to a developer, for debugging.
		/// </summary>
		/// <param name="message">Message with clues for debugging.</param>
		public void Debug (string message)
		{
			Log (LogEntryType.Debug, message);
		}
		/// <summary>
    /// Information of interest to a developer, for debugging.
		/// </summary>
		/// <param name="e">Exception with clues for debugging.</param>
		public void Debug (Exception e)
		{
			Log (LogEntryType.Debug, e);
		}
		/// <summary>
    /// Information of interest to a developer, for debugging.
		/// </summary>
		/// <param name="message">Message with clues for debugging.</param>
		/// <param name="e">Exception with clues for debugging.</param>
		public void Debug (string message, Exception e)
		{
			Log (LogEntryType.Debug, message, e);
		}
		/// <summary>
    /// Information of interest to a developer, for debugging,
    /// regarding methods being entered and exited.
		/// </summary>
    /// <param name="prefix">Description for the parameters (enter or exit).</param>
    /// <param name="methodBase">Method information.</param>
    /// <param name="parameterValues">Method's parameter values.</param>
		public void Method (string prefix, MethodBase methodBase, params object[] parameterValues)
		{
			// Every failure in this method is caught and written to stderr, so tracing never
			// throws into the traced method.
			try
			{
				StringBuilder builder = new StringBuilder ();
				builder.Append (prefix);
				builder.Append(" ");

				builder.Append (methodBase.Name);

				ParameterInfo[] parameterInfos = methodBase.GetParameters ();
				int outCount = 0;

				for (short index=0; index < parameterInfos.Length; index++)
				{
					ParameterInfo parameterInfo = parameterInfos[index];
            
					// Out parameters are skipped and take no slot in parameterValues, which holds
					// only the non-out arguments in order.
					if (!parameterInfo.IsOut)
					{
						builder.Append(" ");
						builder.Append(parameterInfo.Name);
						builder.Append(": '");

						// Shift the index by the out parameters skipped so far. For (a, out b, c),
						// values {a, c} map c to slot 1.
						int actualIndex = index - outCount;
						if (actualIndex >= parameterValues.Length)
						{
							throw new ApplicationException("Not enough parameter values provided");
						}

						object parameterValue = parameterValues[actualIndex];
						// A mismatch is rejected only for by-ref parameters whose value matches
						// neither the ref type nor its element type; other types are logged
						// without checks.
						if (parameterValue != null && parameterValue.GetType() != parameterInfo.ParameterType &&
							parameterInfo.ParameterType.IsByRef && parameterValue.GetType() != parameterInfo.ParameterType.GetElementType())
						{
							throw new ApplicationException("For parameter '" + parameterInfo.Name + "', expected parameter type: '" + parameterInfo.ParameterType.FullName + "', but found parameter type: '" + parameterValue.GetType().FullName + "'");
						}
	
						string value;

						if (parameterValue == null)
						{
							value = "<null>";
						}
						else if (parameterValue.GetType().IsArray)
						{
							string tempString = parameterValue.ToString();
							int tempLength = ((Array)parameterValue).Length;
							// An array prints with its length, so "System.Byte[]" becomes
							// "System.Byte[16]".
							value = tempString.Replace("[]", "[" + tempLength + "]");
						}
						else
						{
							value = parameterValue.ToString();
						}

						builder.Append (value);

						builder.Append ("'");
					}
					else
					{
						outCount++;
					}
				}

				// Extra values are reported only after the whole line is built, and then the line
				// is not logged.
				if (parameterValues.Length > (parameterInfos.Length - outCount))
				{
					throw new ApplicationException("Too many parameter values provided");
				}

				// The entry is logged at Debug level, so the Debug filter decides whether it is
				// kept.
				Debug(builder.ToString());
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
			}
		}

		/// <summary>
    /// Debug filter is enabled.
		/// </summary>
    /// <returns>True if enabled, False otherwise.</returns>
		public bool DebugIsEnabled
		{
			get
			{
				// All the filter flags come from the shared FilterManager, not from this logger,
				// so they are the same for every logger name.
				return FilterManager.DebugIsEnabled;
			}
		}
		/// <summary>
    /// Info filter is enabled.
		/// </summary>
		/// <returns>True if enabled, False otherwise.</returns>
		public bool InfoIsEnabled
		{
			get
			{
				return FilterManager.InfoIsEnabled;
			}
		}
		/// <summary>
    /// Warning filter is enabled.
		/// </summary>
		/// <returns>True if enabled, False otherwise.</returns>
		public bool WarningIsEnabled
		{
			get
			{
				return FilterManager.WarningIsEnabled;
			}
		}
		/// <summary>
    /// Error filter is enabled.
		/// </summary>
		/// <returns>True if enabled, False otherwise.</returns>
		public bool ErrorIsEnabled
		{
			get
			{
				return FilterManager.ErrorIsEnabled;
			}
		}
		/// <summary>
    /// Fatal filter is enabled.
		/// </summary>
		/// <returns>True if enabled, False otherwise.</returns>
		public bool FatalIsEnabled
		{
			get
			{
				return FilterManager.FatalIsEnabled;
			}
		}
		/// <summary>
    /// Report filter is enabled.
		/// </summary>
		/// <returns>True if enabled, False otherwise.</returns>
		public bool ReportIsEnabled
		{
			get
			{
				return FilterManager.ReportIsEnabled;
			}
		}
		/// <summary>
    /// Method filter is enabled.
		/// </summary>
		/// <returns>True if enabled, False otherwise.</returns>
		public bool MethodIsEnabled
		{
			get
			{
				return FilterManager.MethodIsEnabled;
			}
		}

    private void Log (LogEntryType type, string message)
    {
      Log (type,message,null);
    }

    private void Log (LogEntryType type, Exception e)
    {
      Log (type,null,e);
    }

    /// <summary>
    /// Either message or e may be null, but not both in practice, since each public overload
    /// supplies one of them.
    /// </summary>
    private void Log (LogEntryType type, string message, Exception e)
    {
      try
      {
        LogEntry entry = LogEntryFactory.CreateLogEntry(type);

        entry.Source = mLoggerName;
        entry.Message = message;
        entry.Exception = e; 

        // Failures inside LogManager are caught below, so a logging call never throws to its
        // caller.
        LogManager.Log(entry);

        entry = null;
      }
      catch (Exception ex)
      {
        // The fallback goes to stderr and includes the lost message, so the content is not
        // silently dropped.
        string error = string.Format(CultureInfo.CurrentUICulture, 
          "Exception: {0} {1}. Tried to log \"{2}\"", ex.Message, ex.Source, message);
        Console.Error.WriteLine(error);
      }
    }
  }
}
