using System;

namespace Intuit.Dalvevik.Map.Logging
{
	/// <summary>
	/// Null implementation of BaseLogger.
	/// </summary>
	internal class NullLoggerImpl : BaseLogger
	{
        /// <summary>
        /// No need to instantiate this since it is all static members.
        /// </summary>
        internal NullLoggerImpl()
	    {
	    }

	    /// <summary>
	    /// Retrieve a null logger for the named logger.
	    /// </summary>
        /// <param name="loggerName">the logger name to retrieve</param>
	    internal NullLoggerImpl(System.String loggerName)
	    {
            // The name is used only in the internal error messages below.
            this.mLoggerName = loggerName;
	    }
		
	    /// <summary>
	    /// Log a message and an exception.
	    /// does nothing
	    /// </summary>
	    /// <param name="level">The string indicating the log level of the message.</param>
	    /// <param name="obj">The object to log. If it is not a string or an exception 
	    /// it is stringified by calling toString(). If it is an Exception it is logged
	    /// along with its stacktrace.</param>
	    /// <param name="t">An exception or null.
	    /// The exception can be null when there is no exception detected or sent by the caller.</param>
	    /// <see cref="BaseLogger.Log(LogLevel, Object, Exception)"></see>
        /// <see cref="BaseLogger.Log(LogLevel, Object)"></see>
	    public override void  Log(LogLevel level, System.Object obj, System.Exception t)
	    {
	        // The event is dropped; the only trace is an internal error, visible only with
	        // InternalDebugging on.
	        BaseLogManager.InternalLogError("No logger obtained for: " + this.mLoggerName, null);
	    }
	    
	    /// <summary>
	    /// Check whether logging is enabled at this LogLevel.
	    /// Typically this is used around long running method calls that produce results that will
	    /// not be logged, if the Log Level is not enabled. This check can save the execution of 
	    /// the long running method call.
	    /// </summary>
	    /// <param name="level">The string indicating the log level of the message.</param>
	    /// <returns>true if logging at that level is enabled.</returns>
	    protected override bool IsEnabledFor(LogLevel level)
	    {
	        BaseLogManager.InternalLogError("No logger obtained for: " + this.mLoggerName, null);
	        // Returning false lets guarded callers skip building messages that would be dropped
	        // anyway.
	        return false;
	    }
	    
	    /// <summary>
	    /// Sets the Logger level to the newLevel, and returns the oldLevel.
	    /// </summary>
	    /// <param name="newLevel">The level on which this logger should be set.</param>
	    /// <returns>The old level.</returns>
	    public override LogLevel SetLevel(LogLevel newLevel)
	    {
	        BaseLogManager.InternalLogError("No logger obtained for: " + this.mLoggerName, null);
	        // Null as the old level matches what BaseLoggerImpl returns on failure.
	        return null;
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
	        BaseLogManager.InternalLogError("No logger obtained for: " + mLoggerName, null);
	    }
		
	    /// <summary>
		/// Get the current threshold of this Logger.
		/// </summary>
		/// <returns>The current threshold.  If none, returns null.</returns>
	    public override LogLevel Level
	    {
	        get
	        {
	            BaseLogManager.InternalLogError("No logger obtained for: " + this.mLoggerName, null);
	            return null;
	        }
	    }
		
		/// <summary>
		/// name to use for logging.
		/// </summary>
	    private string mLoggerName;
    }
}
