using System;
using System.Linq;
using System.Text;
using log4net.Core;
using log4net;
using log4net.Repository.Hierarchy;

namespace Intuit.Dalvevik.Map.Logging
{
    using ILogger = log4net.Core.ILogger;
    using Logger = log4net.Repository.Hierarchy.Logger;

    /// <summary>
	/// Object that defines a type of Logger, this class uses the log4NET library
	/// as the implementation of the logging.
	/// </summary>
	public class BaseLoggerImpl : BaseLogger
	{
	    /// <summary>
		/// Constructor for the log4NET Logger.  This is the main, it will contain the 
		/// lop4net.ILog instance the underlying logger is based on.
		/// </summary>
		/// <remarks>Do not invoke this class directly, apart from unit tests.</remarks>
		private BaseLoggerImpl():this(null)
		{
		}
		
		/// <summary>
		/// Constructor for the log4NET Logger.  This will create a logger based
		/// upon the passed in Logger.
		/// </summary>
		/// <param name="logger">log4NET logger, as the internal logger.</param>
		protected internal BaseLoggerImpl(ILogger logger)
		{
			// Null is accepted; the try blocks in Log, IsEnabledFor, SetLevel and Level then turn
			// the resulting exceptions into internal errors.
			mSpecificLogger = logger;
		}
		
	    /// <summary>
		/// Log a message and an exception using the current 
		/// ('SpcfLoggingProperties') object repository. The message is
		/// converted to a string via its ToString() method.
		/// </summary>
		/// <param name="level">The string indicating the log level of the message.</param>
		/// <param name="obj">The object to log. If it is not a string or an exception 
		/// it is stringified by calling ToString(). If it is an Exception it is logged
		/// along with its stacktrace.</param>
		/// <param name="e">An exception or null.
		/// The exception can be null when there is no exception detected or sent by the caller.</param>
		/// <see cref="BaseLogger.Log(LogLevel, Object, Exception)"></see>
		/// <see cref="BaseLogger.Log(LogLevel, Object)"></see>
		public override void  Log(LogLevel level, System.Object obj, System.Exception e)
		{
			try
			{
			    if (level == null)
			    {
			        BaseLogManagerImpl.InternalLogError("Null level parameter not allowed in BaseLogger.Log.", null);
			        return ;
			    }

			    // The flag is global and read on every call, so toggling it affects all loggers at
			    // once.
			    if (BaseLogManager.SwallowNewLine)
			    {
			        LogAfterSwallowingNewLine(level, obj, e);
			        return ;
			    }

			    // GetType() is passed as the stack boundary type log4net uses to find the calling
			    // frame for location information.
			    mSpecificLogger.Log(GetType(), ConvertLevel(level), obj, e);
			}
			catch (System.Exception t)
			{
			    BaseLogManagerImpl.InternalLogError("Exception thrown logging: ", t);
			}
		}
		
	    /// <summary>
		/// Helper method that writes a message after removing the new line character. If this
		/// is not done, spurious new line characters show up with some logging implementations
		/// (for instance, log file viewer).
		/// </summary>
		/// <param name="level">The logging level.</param>
		/// <param name="obj">The object to log.</param>
		/// <param name="e">An exception or null.</param>
		private void  LogAfterSwallowingNewLine(LogLevel level, System.Object obj, System.Exception e)
		{
			System.Text.StringBuilder textToLogStr = new System.Text.StringBuilder();
			if (obj != null)
			{
			    // The object is rendered through the repository's RendererMap, so the flattened
			    // text matches what log4net would produce for it.
			    textToLogStr.Append(mSpecificLogger.Repository.RendererMap.FindAndRender(obj));
			}
			
			if (e != null)
			{
			    textToLogStr.Append(' ' + mSpecificLogger.Repository.RendererMap.FindAndRender(e));
			}

			System.String textToLog = textToLogStr.ToString();
	        // Environment.NewLine goes first so that "\r\n" becomes one space, then any lone "\n"
	        // is replaced. For example "a\r\nb\nc" becomes "a b c".
	        textToLog = textToLog.Replace(Environment.NewLine, " ").Trim();
	        textToLog = textToLog.Replace("\n", " ").Trim();

		    // The exception is passed as null because its rendered text is already in the message;
		    // otherwise log4net would print it again across several lines.
		    mSpecificLogger.Log(GetType(), ConvertLevel(level), textToLog, null);
		}
		
        /// <summary>
        /// Check whether logging is enabled at this LogLevel.
        /// Typically this is used around long running method calls that produce results that will
        /// not be logged, if the Log Level is not enabled. This check can save the execution of 
        /// the long running method call.
        /// </summary>
        /// <param name="level">the desired level of logging</param>
        /// <returns>true if logging at that level is enabled.</returns>
        protected override bool IsEnabledFor(LogLevel level)
        {
            try
            {
                // A null level counts as disabled, so guarded callers skip the log call.
                if (level == null)
                {
                    BaseLogManagerImpl.InternalLogError("Null level parameter not allowed in BaseLogger.IsEnabledFor.", null);
                    return false;
                }

                return mSpecificLogger.IsEnabledFor(ConvertLevel(level));
            }
            catch (System.Exception t)
            {
                BaseLogManagerImpl.InternalLogError("Exception thrown determining if enabled for level: " + level.ToString() + ", exception: ", t);
                return false;
            }
        }

		/// <summary>
		/// If the logger is not a security logger, return it.
		/// Otherwise, return null.
		/// </summary>
		/// <returns>The log4net logger, or null if not a security logger.</returns>
		/// <see cref="IsSecurityLogger"></see>
		public ILogger ToSpecific()
		{
		    // A security logger never exposes its log4net logger, so callers can only reach it
		    // through this wrapper.
		    if (this.IsSecurityLogger())
		    {
		        return null;
		    }

		    return mSpecificLogger;
		}

	    /// <summary>
		/// Convert the log level to the log4net log level.
		/// </summary>
		/// <param name="level">the levelof logging</param>
		/// <returns>the Spcf-Logging log4net log level</returns>
		internal static log4net.Core.Level ConvertLevel(LogLevel level)
		{
		    if (level == null)
		    {
		        return null;
		    }

		    // Matching is by equality against the eight known levels; any other LogLevel instance
		    // throws ArgumentException.
		    if (LogLevel.Off == level)
		    {
		        return log4net.Core.Level.Off;
		    }

		    if (LogLevel.Debug == level)
		    {
		        return log4net.Core.Level.Debug;
		    }

		    if (LogLevel.Error == level)
		    {
		        return log4net.Core.Level.Error;
		    }

		    if (LogLevel.Fatal == level)
		    {
		        return log4net.Core.Level.Fatal;
		    }

		    if (LogLevel.Info == level)
		    {
		        return log4net.Core.Level.Info;
		    }

		    if (LogLevel.Trace == level)
		    {
		        return log4net.Core.Level.Trace;
		    }

		    if (LogLevel.Warn == level)
		    {
		        return log4net.Core.Level.Warn;
		    }

		    if (LogLevel.All == level)
		    {
		        return log4net.Core.Level.All;
		    }

		    throw new ArgumentException("Invalid LogLevel", "level");
		}
		
	    /// <summary>
		/// Convert the log4net log level to log level.
		/// </summary>
		/// <param name="level">the log4net logger level</param>
		/// <returns>the new Spcf-Logging log level</returns>
		internal static LogLevel ConvertLevel(log4net.Core.Level level)
		{
		    if (level == null)
		    {
		        return null;
		    }

		    // The checks must stay in ascending order. Each log4net level maps to the first
		    // LogLevel whose log4net value is not below it, so a level between Info and Warn maps
		    // to Warn. Anything above Off throws.
		    if (level.Value <= log4net.Core.Level.All.Value)
		    {
		        return LogLevel.All;
		    }

		    if (level.Value <= log4net.Core.Level.Trace.Value)
		    {
		        return LogLevel.Trace;
		    }

		    if (level.Value <= log4net.Core.Level.Debug.Value)
		    {
		        return LogLevel.Debug;
		    }

		    if (level.Value <= log4net.Core.Level.Info.Value)
		    {
		        return LogLevel.Info;
		    }

		    if (level.Value <= log4net.Core.Level.Warn.Value)
		    {
		        return LogLevel.Warn;
		    }

		    if (level.Value <= log4net.Core.Level.Error.Value)
		    {
		        return LogLevel.Error;
		    }

		    if (level.Value <= log4net.Core.Level.Fatal.Value)
		    {
		        return LogLevel.Fatal;
		    }

		    if (level.Value <= log4net.Core.Level.Off.Value)
		    {
		        return LogLevel.Off;
		    }

		    throw new ArgumentException("Invalid LogLevel", "level");
		}

	    /// <summary>
		/// Sets the Logger level to the newLevel, and returns the oldLevel.
		/// </summary>
		/// <param name="newLevel">The level on which this logger should be set.</param>
		/// <returns>The old level.</returns>
		public override LogLevel SetLevel(LogLevel newLevel)
		{
			try
			{
			    // The old level is read before any change and is returned even for a security
			    // logger, whose level is left unchanged.
			    LogLevel retVal = Level;
			    if (!IsSecurityLogger())
			    {
			        // This assumes the log4net logger is a hierarchy Logger; any other type throws
			        // InvalidCastException, and null is returned.
			        Logger logger = (Logger) mSpecificLogger;
			        logger.Level = ConvertLevel(newLevel);
			    }

			    return retVal;
			}
			catch (System.Exception t)
			{
			    BaseLogManagerImpl.InternalLogError("Exception thrown setting the level to the logger: ", t);
			    return null;
			}
		}
		
	    /// <summary>
		/// Get the current threshold of this Logger.
		/// </summary>
		/// <returns>The current threshold.  If none, returns null.</returns>
		public override LogLevel Level
		{
		    get
		    {
		        try
		        {
		            Logger logger = (Logger) mSpecificLogger;
		            // Logger.Level is only the level set on this logger, so it is null when the
		            // level is inherited, and null is returned.
		            Level level = logger.Level;
		            return ConvertLevel(level);
		        }
		        catch (System.Exception t)
		        {
		            BaseLogManagerImpl.InternalLogError("Exception thrown getting the level to the logger: ", t);
		            return null;
		        }
		    }
		}

	    /// <summary>
		/// Logs a method entry with parameters.
		/// 
		/// </summary>
		/// <param name="methodName">The name of the method being called</param>
		/// <param name="parameterNames">An array containing the parameter names</param>
		/// <param name="parameterValues">An array containing the parameter values</param>
		/// <see cref="BaseLogger.LogMethod(String, String[], Object[])">For more information.</see>
		public override void  LogMethod(System.String methodName, System.String[] parameterNames, System.Object[] parameterValues)
		{
		    try
		    {
		        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		        if (methodName == null)
		        {
		            stringBuilder.Append("<null>");
		        }
		        else
		        {
		            stringBuilder.Append(methodName);
		        }

		        // Parameters are listed only when both arrays exist and have the same length;
		        // otherwise only the method name is logged.
		        if (parameterNames != null && parameterValues != null && parameterNames.Length == parameterValues.Length)
		        {
		            for (short i = 0; i < parameterValues.Length; i++)
		            {
		                stringBuilder.Append(' ');
		                if (parameterNames[i] == null)
		                {
		                    stringBuilder.Append("<null>");
		                }
		                else
		                {
		                    stringBuilder.Append(parameterNames[i]);
		                }
		                stringBuilder.Append(": '");
		                System.Object parameterValueObj = parameterValues[i];
		                System.String parameterValue;
		                if (parameterValueObj == null)
		                {
		                    parameterValue = "<null>";
		                }
		                else
		                    if (parameterValueObj.GetType().IsArray)
		                    {
		                        // An array's ToString gives its type name, so a string array of 3
		                        // elements is shown as "System.String[3]".
		                        System.String parameterString = parameterValueObj.ToString();
		                        System.Int32 arrayLength = ((System.Array) parameterValueObj).Length;
		                        parameterValue = parameterString.Replace("[]", "[" + arrayLength + "]");
		                    }
		                    else
		                    {
		                        parameterValue = parameterValueObj.ToString();
		                    }
		                stringBuilder.Append(parameterValue);
		                stringBuilder.Append('\'');
		            }
		        }
		        // This goes through Log, so the SwallowNewLine flattening applies here too.
		        Log(LogLevel.Debug, stringBuilder.ToString(), null);
		    }
		    catch (System.Exception e)
		    {
		        BaseLogManagerImpl.InternalLogError("Exception thrown logging method info: ", e);
		    }
		}
		
	    /// <summary>
		/// Check to whether the current logger instance is a security logger
		/// or not.
		/// </summary>
		/// <returns>true if security logger, and false otherwise.</returns>
		public bool IsSecurityLogger()
		{
		    // Whether a logger is a security logger depends only on its name.
		    return BaseLogManagerImpl.IsSecurityLogger(mSpecificLogger.Name);
		}
		
		/// <summary>
		/// Store the logger.
		/// </summary>
		private log4net.Core.ILogger mSpecificLogger;
	}
}
