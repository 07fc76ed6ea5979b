using System;
using System.Threading;

namespace Intuit.Dalvevik.Map.Logging
{
    /// <summary>
	/// 
	/// Interface for BaseLogManager provides the necessary methods to set and get the over all log manager properties and a method to create and initiliaze logger properties.
	/// 
	/// <remarks>
	/// The BaseLogManager is similar to the DALVEVIK static.LogMgr and is meant as a unified logging framework that hides the implemntation of any specific
	/// logging framework.  The BaseLogManager has two static APIs, SetLogger() and GetLogger().  The first sets the singleton BaseLogManager implementation
	/// class instance which is cached about for easy access.  The second API goes to the BaseLogManager implementation instance and
	/// creates the actual BaseLogger implementation instance wrapping the specific logging framework API (log4net in this case).
	/// The implementation class fetches properties associated with loggers to create named loggers from the default logger.
	/// </remarks>
	/// 
	/// </summary>
	
	/// <summary>
	/// 
	/// Interface for BaseLogManager provides the necessary methods to set and
	/// get the over all log manager properties and a method to create and
	/// initiliaze logger properties.
	/// 
	/// </summary>
	public abstract class BaseLogManager
	{
	    /// <summary>Volatile instance of log manager object.</summary>
	    private static volatile BaseLogManager sLogMgr = null;
        
        /// <summary>Object to synchronize the singleton class on.</summary>
        private static readonly String SyncObj = String.Copy("BaseLogManager-Sync-Object");
        
        /// <summary>Whether to show internal logging.</summary>
        private static bool sInternalDebugging = false;
        
        /// <summary>Whether to swallow new line characters.</summary>
        private static bool sSwallowNewLine = false;
        
        /// <summary>Whether to use a shared logging repository.</summary>
        private static bool sUseSharedRepository = false;

	    /// <summary>
	    /// Constructor for our Base LogManager.  This class contains all of the helper API
	    /// methods used by the static BaseLogManager class.
	    /// </summary>
	    /// <see cref="LogManager"></see>
	    protected BaseLogManager()
	    {
	    }

	    /// <summary>
	    /// Get a named logger based upon the passed in logger name.
	    /// </summary>
	    /// <param name="loggerName">the name of the logger</param>
	    /// <returns>The BaseLogger instance.</returns>
	    /// <see cref="BaseLogger"></see>
	    public static BaseLogger GetLogger(System.String loggerName)
	    {
	        // The two try blocks are separate so that a failure in the implementation still
	        // reaches the NullLoggerImpl fallback. Callers therefore get a logger that swallows
	        // calls rather than null or an exception.
	        BaseLogger retVal = null;
	        try
	        {
	            // If no instance was set through Instance, the first access here creates a
	            // BaseLogManagerImpl.
	            retVal = LogMgrInstance.DoGetLogger(loggerName);
	        }
	        catch (System.Exception t)
	        {
	            BaseLogManager.InternalLogError("Exception thrown getting platform specific instance of BaseLogger: ", t);
	        }

	        try
	        {
	            // This covers both an implementation that returned null and one that threw. The
	            // no-op logger keeps the requested name so its internal error messages can show
	            // it.
	            if (retVal == null)
	            {
	                retVal = new NullLoggerImpl(loggerName);
	            }
	        }
	        catch (System.Exception t)
	        {
	            BaseLogManager.InternalLogError("Exception thrown getting null version of BaseLogger: ", t);
	        }
	        
	        return retVal;
	    }

	    /// <summary>
	    /// Get a logger based upon the passed in class.
	    /// </summary>
	    /// <param name="loggerClass">the class for the logger</param>
	    /// <returns>a BaseLogger instance</returns>
	    public static BaseLogger GetLogger(System.Type loggerClass)
	    {
	        // A null type is routed to the Logger property, which asks for a logger with a null
	        // name.
	        if (loggerClass == null)
	        {
	            return BaseLogManager.Logger;
	        }
	        System.String @class = loggerClass.FullName;
	        // Nested types report FullName as Outer+Inner, so "Ns.Outer+Inner" becomes
	        // "Ns.Outer.Inner". That puts the nested class under its outer class in the dotted
	        // logger hierarchy.
	        @class = @class.Replace('+', '.');
	        
	        return BaseLogManager.GetLogger(@class);
	    }

	    /// <summary>
	    /// Resets the logging configuration to the default configuration.
	    /// </summary>
	    protected static void ResetConfiguration()
	    {
	        try
	        {
	            LogMgrInstance.DoResetConfiguration();
	        }
	        catch (System.Exception t)
	        {
	            // Failures are reported only through internal logging; callers get no sign that
	            // the reset did not happen.
	            BaseLogManager.InternalLogError("Exception thrown in BaseLogManager.setConfiguration ", t);
	            return ;
	        }
	    }

	    /// <summary>
	    /// Set the necessary logging properties and return the older Threshold.
	    /// </summary>
	    /// <param name="level">the logging level</param>
	    /// <returns>The older logging treshold.</returns>
	    public static LogLevel SetThreshold(LogLevel level)
	    {
	        try
	        {
	            // Null here and every failure below both return null, so a null result cannot tell
	            // a rejected call from a failed one.
	            if (level == null)
	            {
	                BaseLogManager.InternalLogError("Null level parameter not allowed in BaseLogManager.setThreshold.", null);
	                return null;
	            }
	            
	            return LogMgrInstance.DoSetThreshold(level);
	        }
	        catch (System.Exception t)
	        {
	            BaseLogManager.InternalLogError("Exception thrown in BaseLogManager.setThreshold ", t);
	            return null;
	        }
	    }

	    /// <summary>
	    /// Log the message to StdOut using a Console.Write.
	    /// </summary>
	    /// <param name="logOutStr">the message to log</param>
	    public static void InternalLogOut(System.String logOutStr)
	    {
	        // Output appears only while InternalDebugging is true; otherwise every internal
	        // message from the logging classes is dropped.
	        if (sInternalDebugging)
	        {
	            LogManagerInternalLog.InternalLogOut(logOutStr);
	        }
	    }

	    /// <summary>
	    /// Log the message and thrown exception when internal debugging is enabled
	    /// to StdOut using a COnsole.Error.Write.
	    /// </summary>
	    /// <param name="logErrorStr">the message to log</param>
	    /// <param name="e">the exception thrown</param>
	    public static void InternalLogError(System.String logErrorStr, System.Exception e)
	    {
	        // Every catch block in the logging classes reports through here, so with
	        // InternalDebugging off their exceptions vanish silently.
	        if (sInternalDebugging)
	        {
	            LogManagerInternalLog.InternalLogError(logErrorStr, e);
	        }
	    }

        /// <summary>
        /// Allows to create a separate repository for our logging purposes if necessary.
        /// </summary>
        protected virtual void OnChangeRepository()
	    {
	    }

	    /// <summary>
	    /// Configure the logger based upon the parameters passed in.
	    /// </summary>
	    /// <param name="loggerName">name of the logger to use for configuration</param>
	    /// <param name="fullFilePath">the file in which to log</param>
	    /// <param name="level">the logging level</param>
	    /// <param name="outputToConsole">whether to write to the console as well</param>
	    /// <returns>true if successfully configured, and false otherwise</returns>
	    public static bool ConfigureLogger(System.String loggerName, System.String fullFilePath, LogLevel level, bool outputToConsole)
	    {
	        try
	        {
	            // Any exception from the implementation is turned into false; callers must check
	            // the result.
	            return LogMgrInstance.DoConfigureLogger(loggerName, fullFilePath, level, outputToConsole);
	        }
	        catch (System.Exception t)
	        {
	            BaseLogManager.InternalLogError("Exception thrown in BaseLogManager.configureLogger", t);
	            return false;
	        }
	    }
	    
	    /// <summary>
	    /// Configure the logger based upon the parameters passed in.
	    /// </summary>
	    /// <param name="loggerName">name of the logger to use for configuration</param>
	    /// <param name="fullFilePath">the file in which to log</param>
	    /// <param name="level">the logging level</param>
	    /// <param name="outputToConsole">whether to write to the console as well</param>
	    /// <param name="logFileSize">the maximum size of a single log before rolling it over</param>
	    /// <returns>true if successfully configured, and false otherwise</returns>
	    public static bool ConfigureLogger(System.String loggerName, System.String fullFilePath, LogLevel level, bool outputToConsole, int logFileSize)
	    {
	        try
	        {
	            return LogMgrInstance.DoConfigureLogger(loggerName,
                    fullFilePath, level, outputToConsole, logFileSize);
	        }
	        catch (System.Exception t)
	        {
	            BaseLogManager.InternalLogError("Exception thrown in BaseLogManager.configureLogger", t);
	            return false;
	        }
	    }

	    /// <summary>
	    /// Get a context variable based upon the key, consistent with the c# logger implementation.
	    /// </summary>
	    /// <param name="key">the context to get the matching value for</param>
	    /// <returns>null if not found or the key is null, else the context value</returns>
	    public static System.String GetContext(System.String key)
	    {
	        try
	        {
	            // A null key is rejected before the implementation is reached, and null is
	            // returned just as for a missing key.
	            if (key == null)
	            {
	                BaseLogManager.InternalLogError("Null key parameter not allowed in LoggerContext.getContext.", null);
	                return null;
	            }

	            return LogMgrInstance.DoGetContext(key);
	        }
			catch (System.Exception t)
			{
			    BaseLogManager.InternalLogError("Exception thrown in LoggerContext.getContext ", t);
			    return null;
			}
	    }

	    /// <summary>
	    /// Set the context key and associated value.
	    /// </summary>
	    /// <param name="key">the context key</param>
	    /// <param name="val">the context value</param>
	    public static void  PutContext(System.String key, System.String val)
	    {
			try
			{
			    // Both key and value must be non-null; a null value does not remove the key, use
			    // RemoveContext for that.
			    if ((key == null) || (val == null))
			    {
			        BaseLogManager.InternalLogError("Null key or val parameter not allowed in LoggerContext.putContext.", null);
			        return ;
			    }

			    LogMgrInstance.DoPutContext(key, val);
			}
			catch (System.Exception t)
			{
			    BaseLogManager.InternalLogError("Exception thrown in LoggerContext.put ", t);
			}
	    }
		
		/// <summary>
		/// Clear the context variable.
		/// </summary>
		/// <param name="key">the key to look for and clear the context of.</param>
	    public static void RemoveContext(System.String key)
		{
			try
			{
			    if (key == null)
			    {
			        BaseLogManager.InternalLogError("Null key parameter not allowed in LoggerContext.removeContext.", null);
			        return ;
			    }

			    LogMgrInstance.DoRemoveContext(key);
			}
			catch (System.Exception t)
			{
			    BaseLogManager.InternalLogError("Exception thrown in LoggerContext.remove ", t);
			}
		}
		
        /// <summary>
		/// Retrieve the singleton instance of this class, create if it is not set.
		/// 
		/// </summary>
		/// <returns> Singleton instance of the Spcf Logger Base Log Manager
		/// </returns>
	    private static BaseLogManager LogMgrInstance
	    {
	        get
	        {
	            // Double-checked creation: the field is volatile, so a thread that skips the lock
	            // still sees a fully constructed instance.
	            if (sLogMgr == null)
	            {
	                // SyncObj is a copied string, a separate instance from the interned literal,
	                // so other code locking on the same text cannot contend for this lock.
	                lock (SyncObj)
	                {
	                    if (sLogMgr == null)
	                    {
	                        sLogMgr = new BaseLogManagerImpl();
	                    }
	                }
	            }

	            return sLogMgr;
	        }
	    }

	    /// <summary>
	    /// Set the implementation logging manager instance.
	    /// </summary>
	    public static BaseLogManager Instance
	    {
	        set
	        {
                // Replacing the instance does not touch loggers already handed out by the previous
                // manager. Setting null makes the next access create a default BaseLogManagerImpl.
                lock (SyncObj)
                {
                    sLogMgr = value;
                }
	        }
	    }

	    /// <summary>
		/// This function returns a Logger instance for the specific class provided.
		/// </summary>
		/// <value> log extending console logging with this
		/// new SPCF-Logging functionality.</value>
		/// <see cref="BaseLogger"></see>
	    public static BaseLogger Logger
	    {
	        get
	        {
	            // The null name is passed to DoGetLogger unchanged; what it maps to is up to the
	            // implementation.
	            System.String loggerWithNoNameReferencesRoot = null;
	            return BaseLogManager.GetLogger(loggerWithNoNameReferencesRoot);
	        }
	    }

	    /// <summary>
	    /// Get the current logger threshold level.
	    ///            
	    /// </summary>
	    /// <returns>The current overal Spcf-Logging threshold.</returns>
	    public static LogLevel Threshold
	    {
	        get
	        {
	            try
	            {
	                // Null is returned both when the implementation reports no threshold and when
	                // it throws.
	                return LogMgrInstance.DoGetThreshold();
	            }
	            catch (System.Exception t)
	            {
	                BaseLogManager.InternalLogError("Exception thrown in BaseLogManager.getThreshold", t);
	                return null;
	            }
	        }
	    }

        /// <summary>
        /// Sets whether to turn on Debugging.
        /// </summary>
	    public static bool InternalDebugging
	    {
	        // These flags are plain static fields with no lock, read on every log call.
	        get { return sInternalDebugging; }
	        set { sInternalDebugging = value; }
	    }

        /// <summary>
        /// Set whether to swallow new line characters or not.
        /// </summary>
	    public static bool SwallowNewLine
	    {
	        get
	        {
	            return sSwallowNewLine;
	        }
	        set
	        {
	            sSwallowNewLine = value;
	        }
	    }

        /// <summary>
        /// Set whether to use the shared logging repository or not.
        /// </summary>
	    public static bool UseSharedRepository
	    {
	        get
	        {
	            return sUseSharedRepository;
	        }
	        set
	        {
	            // Only a real change calls OnChangeRepository; setting the current value again
	            // does nothing. The flag is stored first so the implementation sees the new value
	            // in its callback.
	            if (value != sUseSharedRepository)
	            {
	                sUseSharedRepository = value;
	                LogMgrInstance.OnChangeRepository();
	            }
	        }
	    }

	    /// <summary>Method to create a specific logger.</summary>
	    /// <param name="loggerName">name of the logger</param>
	    /// <returns>the matching BaseLogger instance</returns>
		abstract protected BaseLogger DoGetLogger(string loggerName);

        /// <summary>
        /// replaces the currently used log configuration with the 
        /// default configuration.
        /// </summary>
        abstract protected void DoResetConfiguration();
	    
        /// <summary>
        /// Returns the required threshold property.
        /// </summary>
        /// <returns>the logging level threshold</returns>
        abstract protected LogLevel DoGetThreshold();

        /// <summary>
        /// Set the logging threshold for the overall logging context.
        /// </summary>
        /// <param name="level">the higest level of logging</param>
        /// <returns>the logging threshold</returns>
        abstract protected LogLevel DoSetThreshold(LogLevel level);

        /// <summary>
        /// Configure the specified logger based upon the parameters passed in.
        /// </summary>
        /// <param name="loggerName">the name of the logger to configure</param>
        /// <param name="fullFilePath">the full path the log file=</param>
        /// <param name="level">the logging level</param>
        /// <param name="outputToConsole">whether to also write to console</param>
        /// <returns>true if successful in configuring the named logger, false otherwise</returns>
        abstract protected bool DoConfigureLogger(
            string loggerName, string fullFilePath,
			LogLevel level, bool outputToConsole);

        /// <summary>
        /// Configure the specified logger based upon the parameters passed in.
        /// </summary>
        /// <param name="loggerName">the name of the logger to configure</param>
        /// <param name="fullFilePath">the full path the log file=</param>
        /// <param name="level">the logging level</param>
        /// <param name="outputToConsole">whether to also write to console</param>
        /// <param name="logFileSize">maximum size of a single log file before rolling it over</param>
        /// <returns>true if successful in configuring the named logger, false otherwise</returns>
        abstract protected bool DoConfigureLogger(
            string loggerName, string fullFilePath,
            LogLevel level, bool outputToConsole,
            int logFileSize);

        /// <summary>
        /// Retrieve a value for a specific context key.
        /// </summary>
        /// <param name="key">the key for which to retrieve the value</param>
        /// <returns>the matching context value</returns>
        abstract protected string DoGetContext(string key);

        /// <summary>
        /// Set a context association for a key and associated value.
        /// </summary>
        /// <param name="key">the key to create/update a context for</param>
        /// <param name="val">the value to set for the context key</param>
        abstract protected void DoPutContext(string key, string val);

        /// <summary>
        /// Remove the context for the specified key.
        /// </summary>
        /// <param name="key">the key for which to remove context</param>
        abstract protected void DoRemoveContext(string key);
	}
}
