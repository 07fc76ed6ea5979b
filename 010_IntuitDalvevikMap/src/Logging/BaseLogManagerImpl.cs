using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Text;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Filter;
using log4net.Layout;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using Intuit.Dalvevik.Map.Base.Config;
using System.Xml;
using System.IO;
using log4net.Core;

namespace Intuit.Dalvevik.Map.Logging
{
    using ILogger = log4net.Core.ILogger;
    using Logger = log4net.Repository.Hierarchy.Logger;

    /// <summary>
    /// This class is an implementation of the BaseLogManager abstract class.
    /// This implementation uses log4net.
    /// </summary>
    public class BaseLogManagerImpl : BaseLogManager
    {

        /// <summary>
        /// Public constructor for the BaseLogManagerImpl
        /// </summary>
        public BaseLogManagerImpl()
        {
            // Configure the log.
            // The root repository to use when we are just using a single logger.
           
            if ( !mIsConfigured )
            {
                // The static flag means only the first instance builds the default configuration,
                // and later instances reuse the shared static state.
                SetDefaultConfiguration();
            }
        }

        // The string literal used for the log.  This literal is used to grab a
        // boolean value from the configuration data.  This boolean value 
        // determines if the logger should log out any debug logging that it recieves.
        private static string mInternalDebugConfigStr = "SPCFLoggingInternalDebugging";

        // The string literal used for the log.  This literal is used to grab a
        // boolean value from the configuration data.  This boolean value 
        // determines if the logger should log out any debug logging that it recieves.
        public static string InternalDebugConfigStr 
        { 
            get { return mInternalDebugConfigStr; } 
        }
        // The string literal used for the log.  This literal is used to grab an XML string
        // from the configuration data.  This XML string is used to configure a logger.
        private static string mPlatformSpecificConfigStr = "PlatformSpecificLoggerXml";

        // The string literal used for the log.  This literal is used to grab an XML string
        // from the configuration data.  This XML string is used to configure a logger.
        public static string PlatformSpecificConfigStr 
        {
            get { return mPlatformSpecificConfigStr; }
        }
        // The string literal used to specifiy whether we will swallow new 
        // lines in the message text of log message.
        private static string mSwallowNewLineStr = "SPCFLoggingSwallowNewLine";
        // The string literal used to specifiy whether we will swallow new 
        // lines in the message text of log message.
        public static string SwallowNewLineStr 
        {
            get { return mSwallowNewLineStr; }
        }

        // The string literal used to specifiy whether we will use the shared log4net
        // repository.
        private static string sUseSharedRepositoryStr = "SPCFUseSharedRepository";

        /// <summary>
        /// The string literal used to specifiy whether we will use the shared log4net
        /// repository.  
        /// </summary>
        public static string UseSharedRepositoryStr
        {
            get { return sUseSharedRepositoryStr; }
        }

        // Member Variable.
        // Boolean used to indicate whether the logger has been configured for security logging.
        private static Boolean sIsSecurityLoggingConfigured = false;
        // The name of the "module" that we will use for setting up security logging
        private static String ModuleId = "SpcfLogger-2";

        // Member Variable.
        // The root repository for the domain, use SPCFLogger-2 to keep the repo unique.
        private static ILoggerRepository mLoggerRepository = null;
        // The flag indicating whether or not the manager has been configured.
        private static bool mIsConfigured = false;

        // The hash from logger name to logger interface.  Used to cache loggers so they don't
        // have to be recreated each time they are retrieved.
        private static Dictionary<string, BaseLogger> loggerHash = new Dictionary<string, BaseLogger>();

        // The root logger.  This is cached separately so that it doesn't have to be recreated.
        private static BaseLogger rootLogger = null;

        /// <summary>
        /// Each logger in a Spcf XML config file is defined with an element called
        /// "logger";  This literal is used to describe that tag in the configuration.
        /// </summary>
        private static string CategoryElementName = "logger";

        /// <summary>
        /// Each appender in a Spcf XML config file is defined with an element called
        /// "appender";  This literal is used to describe that tag in the configuration.
        /// </summary>
        private static string AppenderElementName = "appender";

        /// <summary>
        /// This is the attribute name of the "appender" tag that is used to find the
        /// name of the appender.
        /// </summary>
        private static string AppenderAttributeName = "name";

        /// <summary>
        /// This is the attribute name of the "logger" tag that is used to find the
        /// name of the logger.
        /// </summary>
        private static string CategoryAttributeName = "name";

        // The log that cannot be overwritted by the other logger
        private static List<string> sSecurityLoggerList = new List<string>();
        // The log appenders that cannot be overwritted by the other logger
        private static List<string> sSecurityAppenderList = new List<string>();
        // The logger hash.
        private static Dictionary<string, BaseLogger> sLoggerHash = new Dictionary<string, BaseLogger>();

        // The minimum level that the logger can log.  If the security logging has been
        // configured then this member will track the minimum level, so that the 
        // non-security loggers can be limited by this amount.
        private static LogLevel sMinimumLevel = LogLevel.Off;

        /// <summary>
        /// This is the default message that we will use to test the security
        /// logging.
        /// </summary>
        public static readonly string DefaultSecurityLoggingTestMessage = "Security Logger Configuration - Testing Fatal Logging.";
        // The message that we will use to test the security logging
        private static string sSecurityLoggingTestMessage = DefaultSecurityLoggingTestMessage;

        /// <summary>
        /// This function retrieves the log instance based on the provided name.
        /// </summary>
        /// <param name="name">The name of the requested logger.</param>
        /// <returns>BaseLogger object.</returns>
        protected override BaseLogger DoGetLogger(string name)
        {
            // This call makes sure mLoggerRepository is set before it is cast or queried below.
            GetLoggerRepository();
          
            if ( name == null ) 
            {
                // Root Logger
                if ( rootLogger == null )
                {
                    // The cast assumes the repository is a log4net Hierarchy, which holds for both
                    // the default shared repository and one from LogManager.CreateRepository.
                    rootLogger = new BaseLoggerImpl(((log4net.Repository.Hierarchy.Hierarchy)mLoggerRepository).Root);
                }
            
                return rootLogger;
            }
          
            BaseLogger baseLogger = null;
            // A placeholder put in by InternalSetConfiguration holds null, so it falls through to
            // creating a real wrapper.
            if ( loggerHash.ContainsKey(name) )
            {
                baseLogger = loggerHash[name];
            }
         
            if ( baseLogger != null )
            {
                return baseLogger;
            }

            // The log4net API builds the repository upon the first call to GetLogger.  If there
            // is no repository then it will configure the default log4net repository.
            baseLogger = new BaseLoggerImpl(mLoggerRepository.GetLogger(name));
                
            // In the cash
            if ( loggerHash.ContainsKey(name) ) 
            {
                loggerHash.Remove(name);
            }
                
            loggerHash.Add(name, baseLogger);
                
            return baseLogger;
        }

        /// <summary>
        /// This function checks to see if a logger with a given name exists in 
        /// the logger hash.
        /// </summary>
        /// <param name="loggerName">The name to check for.</param>
        /// <returns>True if the logger exists in the hash, false if the hash doesn't	
        /// contain a logger with the name, or if the hash doesn't exist.</returns>
        private Boolean Exists(string loggerName)
        {
            return ( loggerHash.ContainsKey(loggerName) );
        }

        private static ILoggerRepository GetLoggerRepository()
        {
            // The ModuleId string instance is the lock object shared with OnChangeRepository, so
            // creating or swapping the repository is serialised between the two. Other static
            // state in this class is read and written outside this lock.
            lock (ModuleId)
            {
                if (mLoggerRepository == null)
                {
                    InternalLogOut("Initializing Logger Repository.");
                    
                    if (UseSharedRepository)
                    {
                        mLoggerRepository = LogManager.GetRepository();
                    }
                    else
                    {
                        mLoggerRepository = CreateIsolatedRepository();
                    }
                }
                else
                {
                    // Make sure we are up to date with the use share repos boolean.
                    if (UseSharedRepository)
                    {
                        mLoggerRepository = LogManager.GetRepository();
                    }
                }
            }
            
            return mLoggerRepository;
        }

        // This is the main configuration load for Logging.
        private static void InternalSetConfiguration(IBaseImmutableConfiguration logConfigData)
        {
            // Each flag is changed only when its key is present, so a configuration that omits a
            // key leaves the current value as it was.
            if (logConfigData.ContainsKey(InternalDebugConfigStr))
                InternalDebugging = logConfigData.GetBoolean(InternalDebugConfigStr);

            if (logConfigData.ContainsKey(SwallowNewLineStr))
                SwallowNewLine = logConfigData.GetBoolean(SwallowNewLineStr);

            if (logConfigData.ContainsKey(UseSharedRepositoryStr))
                UseSharedRepository = logConfigData.GetBoolean(UseSharedRepositoryStr);

            // The repository must exist before XmlConfigurator.Configure below, and it is fetched
            // only after UseSharedRepository is read, so the shared-or-isolated choice in this
            // same configuration takes effect.
            GetLoggerRepository();

            if ( logConfigData.ContainsKey(PlatformSpecificConfigStr))
            {
                string xmlData = logConfigData.GetString(PlatformSpecificConfigStr);

                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, external entities and DTD references in the configuration XML
                // are not fetched while it loads.
                xmldoc.XmlResolver = null;
                // Load the xml data into the xml document.
                xmldoc.LoadXml(xmlData);
                XmlElement element = xmldoc.DocumentElement;

                // Reserved security loggers and appenders are stripped from the incoming XML
                // before it is applied, so a later configuration cannot redefine them. When
                // security logging is not configured, the XML is applied unchanged.
                if (sIsSecurityLoggingConfigured)
                {
                    // Remove any category/logger tags that have already been configured to
                    // ignore
                    XmlNodeList categoryTags = xmldoc.GetElementsByTagName(CategoryElementName);
                    // The index advances only when a node is kept, because GetElementsByTagName
                    // returns a live list: removing a node shifts the next one into slot i, so
                    // incrementing after a removal would skip it. A logger element without a name
                    // attribute makes GetNamedItem return null and this line throws.
                    for ( int i = 0; i < categoryTags.Count; ) 
                    {
                         XmlNode categoryNode = categoryTags.Item(i);
                        // Find the name attribute of the appender.
                        string loggerName = categoryNode.Attributes.GetNamedItem(CategoryAttributeName).Value.ToString();
                        // The logger with the same name exists.
                        if (sSecurityLoggerList.Contains(loggerName))
                        {
                            // Remove the logger.
                            categoryNode.ParentNode.RemoveChild(categoryNode);
                        }
                        else
                        {
                            i++;
                        }
                    }

                    XmlNodeList appenderTags = xmldoc.GetElementsByTagName(AppenderElementName);
                    // Same live-list rule as the logger loop: i only moves past appenders that
                    // stay, since a removed appender lets the next one slide into the same index.
                    for ( int i = 0; i < appenderTags.Count; ) 
                    {
                        XmlNode appenderNode = appenderTags.Item(i);
                        // Find the name attribute of the appender.
                        string appenderName = appenderNode.Attributes.GetNamedItem(
                            AppenderAttributeName).Value.ToString();
                        // The appender with the same name exists.
                        if (sSecurityAppenderList.Contains(appenderName))
                        {
                            // Remove the appender.
                            appenderNode.ParentNode.RemoveChild(appenderNode);
                        }
                        else 
                        {
                            i++;
                        }
                    }
                } // End of "if (sIsSecurityLoggingConfigured)" block.

                // Configure the repository, applying the new configuration.
                XmlConfigurator.Configure(mLoggerRepository, element);

                mIsConfigured = true;

                // When we configure a new xml file we can add more log ids that we should
                // be caching.  Don't override them if the cache already has them
                // in the cache.
                XmlNodeList logConfigs = xmldoc.GetElementsByTagName(CategoryElementName);
                // Logger names from the applied XML are cached with a null value. DoGetLogger
                // treats a null entry as a miss, creates the wrapper, and replaces the
                // placeholder, so existing non-null entries are never overwritten here.
                for ( int i = 0; i < logConfigs.Count; i++) 
                {
                    string loggerName = logConfigs.Item(i).Attributes.GetNamedItem(
                        CategoryAttributeName).Value;
                    if (!loggerHash.ContainsKey(loggerName)) 
                    {
                        loggerHash.Add(loggerName, null);
                    }
                }
            }
        }

        /// <summary>
        /// This function sets the logging configuration based on the configuration manager
        /// parameter.
        /// </summary>
        /// <param name="configManager">a configuration manager that will hold configuration data</param>
        public static void SetConfiguration(BaseConfigurationManager configManager)
        {
            // Retrieve the configuration data for the logging API.
            IBaseImmutableConfiguration logConfigData = configManager.GetConfiguration(ModuleId).ToImmutable();

            // Set the configuration data to set the debugging mode.
            InternalSetConfiguration(logConfigData);
        }

        /// <summary>
        /// This function sets the logging configuration based on the immutable configuration provided.
        /// </summary>
        /// <param name="logConfigData">configuration data for the log4net logging API.</param> 
        public static void SetConfiguration(IBaseImmutableConfiguration logConfigData)
        {
            // Set the configuration data to set the debugging mode.
            InternalSetConfiguration(logConfigData);
        }

        /// <summary>
        /// Reset all the configuration for the domain and restore it back to initial 
        /// state.
        /// </summary>
        protected override void DoResetConfiguration()
        {
            SetDefaultConfiguration();
        }

        /// <summary>
        /// Dynamically configure a file appender usign the level input. 
        /// </summary>
        /// <param name="loggerName">A string containing the name of the BaseLogger to configure with a 
        /// file appender.</param>
        /// <param name="fullFilePath">A string containing the path and file name of the log file to write 
        /// the log output.</param>
        /// <param name="level">The minimum level to output to the log file.</param>
        /// <param name="outputToConsole">If true, the log output is also sent to the
        /// console (Output window).</param>
		/// <returns>True is configured, else fails</returns>
        protected override bool DoConfigureLogger(string loggerName, string fullFilePath, LogLevel level, bool outputToConsole)
        {
            // Use the default size.
            return DoConfigureLogger(loggerName, fullFilePath, level, outputToConsole, 250);
        } 

        /// <summary>
        /// Dynamically configure a file appender usign the level input. 
        /// </summary>
        /// <param name="loggerName">A string containing the name of the BaseLogger to configure with a 
        /// file appender.</param>
        /// <param name="fullFilePath">A string containing the path and file name of the log file to write 
        /// the log output.</param>
        /// <param name="level">The minimum level to output to the log file.</param>
        /// <param name="outputToConsole">If true, the log output is also sent to the
        /// console (Output window).</param>
        /// <param name="logFileSize">The maximum size in KB of the log file.  
        /// The log file will rolled over automatically if it grows larger
        /// than this limit.  After 4 of these log files
        /// the log will be overwritted.</param>
		/// <returns>True is configured, else fails</returns>
        protected override bool DoConfigureLogger(string loggerName, string fullFilePath, LogLevel level, bool outputToConsole, int logFileSize)
        {
            // Do not allow a user to configure a Security Logger.  This should only be able to done via the
            // configuration data.
            if (IsSecurityLogger(loggerName))
            {
                return false;
            }

            bool isConfigured = false;
            bool isConsoleConfigured = false;

            StringBuilder appenderName = new StringBuilder(loggerName + "FileAppender");
            StringBuilder consoleAppenderName = new StringBuilder(loggerName + "ConsoleAppender");

            // Find out what processor we are, so that we can append to the pattern.
            string procId = Process.GetCurrentProcess().Id.ToString();

            // True if the logger was created, false if we appended to the existing logger.
            bool loggerExists = true;
            // Get a handle to the logger.
            ILogger logger = GetLoggerRepository().Exists(loggerName);
            // Whether the logger already existed decides below if its additivity and level may be
            // changed; an existing logger with a level or an appender keeps its own settings.
            if (logger == null || (((Logger)logger).Level == null && ((Logger)logger).Appenders.Count == 0))
            {
                loggerExists = false;
                logger = GetLoggerRepository().GetLogger(loggerName);
            }

            // Dynamically create the rolling file appender.
            if (((Logger)logger).GetAppender(appenderName.ToString()) != null)
            {
                isConfigured = true;
            }
            else if (!IsSecurityAppender(appenderName.ToString()))
            {
                PatternLayout layout = new PatternLayout(
                    "%d %-5p [%c] [Thread: %t]  [Process: " + procId + "] %m%n");
                //    %-5p - the level of the logging event should be left justified and occupy a minimum of 5 characters
                try
                {
                    LogBufferedRollingFileAppender rollingAppender = new LogBufferedRollingFileAppender();
                    rollingAppender.Name = appenderName.ToString();
                    rollingAppender.Layout = layout;
                    rollingAppender.File = fullFilePath;
                    rollingAppender.AppendToFile = true;
                    // The rolling limits are set after ActivateOptions, so they only govern rolls
                    // that happen later. Example: logFileSize 250 gives "250KB", and with 4
                    // backups the logs take up at most about 1.25 MB.
                    rollingAppender.ActivateOptions();

                    // Set the rolling parameters.
                    rollingAppender.MaximumFileSize = logFileSize.ToString() + "KB";

                    // Keep 4 backup files.
                    rollingAppender.MaxSizeRollBackups = 4;
                    ((Logger)logger).AddAppender(rollingAppender);
                    isConfigured = true;
                }
                catch (Exception)
                {
                }
            }

            // Add console output.
            if (outputToConsole && ((Logger)logger).GetAppender(consoleAppenderName.ToString()) != null)
            {
                isConsoleConfigured = true;
            }
            else if (outputToConsole && !IsSecurityAppender(consoleAppenderName.ToString()))
            {
                PatternLayout layout = new PatternLayout(
                    "%d %-5p [%c] [Thread: %t]  [Process: " + procId + "] %m%n");
                // Dynamically create Console Appender.
                ConsoleAppender consoleAppender = new ConsoleAppender();
                consoleAppender.Name = consoleAppenderName.ToString();
                consoleAppender.Layout = layout;
                consoleAppender.ActivateOptions();
                ((Logger)logger).AddAppender(consoleAppender);
                isConsoleConfigured = true;
            }

            // True if at least one appender was added or is already there. A logger whose name matches a security
            // appender on both counts gets nothing, and the method returns false.
            if (isConfigured || isConsoleConfigured)
            {
                // The logger was newly created, not just appended to.
                if ( !loggerExists )
                {
                    // Set the logger parameters.
                    // This will prevent messages from being sent to the parent logger, 
                    // which it would do if it were not set.
                    ((Logger)logger).Additivity = false;
                    // Set the level of the logger.
                    ((Logger)logger).Level = BaseLoggerImpl.ConvertLevel(level);
                }

                BaseLogger mLogger = BaseLogManager.GetLogger(loggerName);
                 
                // sLoggerHash keeps the first wrapper registered under a name, and later calls for
                // the same name do not replace it.
                if ( !sLoggerHash.ContainsKey(loggerName))
                {
                    sLoggerHash.Add(loggerName, mLogger);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// SetDefaultConfiguration -- sets the scope to a local repository
        /// and configures a rolling file appender with the log level set to all.
        /// To prevent the log4net regex parsing from failing on a windows 
        /// path, parse the string and replace all backslashes with double 
        /// backslashes
        /// </summary>
        private static void SetDefaultConfiguration()
        {
            // Handle the case where the Shared repository has already
            // been configured for Security Logging
            sIsSecurityLoggingConfigured = false;
            // Resetting drops any security reservations, so loggers and appenders that were
            // protected before can afterwards be configured like any other.
            sSecurityLoggerList.Clear();
            sSecurityAppenderList.Clear();
            sSecurityLoggingTestMessage = DefaultSecurityLoggingTestMessage;

            // The shared repository is never reset or given the default XML here, which leaves its
            // existing configuration in place. Only an isolated repository is rebuilt.
            if (!UseSharedRepository)
            {
                StringBuilder xmlStrBuilder = GetDefaultConfigurationXml();

                // Build the configuration data.
                BaseInMemoryConfiguration baseConfiguration = new BaseInMemoryConfiguration();
                baseConfiguration.SetString(PlatformSpecificConfigStr, xmlStrBuilder.ToString());

                // Reset the state of the repository.
                GetLoggerRepository().ResetConfiguration();

                // Apply the configuration data.
                InternalSetConfiguration(baseConfiguration);
            }

            // Clear the logger hash.
            loggerHash.Clear();
            SwallowNewLine = false;
            rootLogger = null;

            mIsConfigured = true;

        }

        /// <summary>
        /// This function retrieves the default configuration xml.  It should be used to
        /// help initialize the repository for log4net.
        /// </summary>
        /// <returns>
        /// An xml configuration input strings for log4net.
        /// </returns>
        private static StringBuilder GetDefaultConfigurationXml()
        {
            StringBuilder filePathSb = new StringBuilder(System.IO.Path.GetTempPath());
            // GetTempPath normally ends with a separator already, so the path may hold a doubled
            // separator, which Windows accepts.
            filePathSb.Append(Path.DirectorySeparatorChar);
            filePathSb.Append("Intuit");
            filePathSb.Append(Path.DirectorySeparatorChar);
            filePathSb.Append("SpcfLogging");

            string defaultFile = filePathSb.Append(Path.DirectorySeparatorChar).Append("DefaultFileLog.log").ToString();

            // To prevent the log4net regex parsing from failing on a windows path, 
            // parse the string and replace all backslashes with double backslashes.
            defaultFile = defaultFile.Replace("\\", "\\\\");

            // Build the Xml configuration stirng for the log4net API.
            StringBuilder xmlStrBuilder = new StringBuilder();
            // Merge mode adds this configuration on top of what the repository already holds,
            // instead of replacing it.
            xmlStrBuilder.Append("<log4net update=\"Merge\" debug=\"false\">");
            xmlStrBuilder.Append( "<appender name=\"DefaultAppender\" " 
                + "type=\"Intuit.Dalvevik.Map.Logging.LogBufferedRollingFileAppender\" >");
            xmlStrBuilder.Append( "<param name=\"File\" value=\"" + defaultFile + "\" />" );
            xmlStrBuilder.Append( "<param name=\"AppendToFile\" value=\"true\" />" );
            xmlStrBuilder.Append( "<param name=\"MaximumFileSize\" value=\"250KB\" />" );
            xmlStrBuilder.Append( "<param name=\"MaxSizeRollBackups\" value=\"4\" />" );
            xmlStrBuilder.Append( "<param name=\"RollingStyle\" value=\"Size\" />" );

            // The event definition should be in the next line.
            xmlStrBuilder.Append("<layout type=\"log4net.Layout.PatternLayout\">");
            xmlStrBuilder.Append("<param name=\"ConversionPattern\" value=\"%d %-5p [%c] [%t] %m%n\"/></layout>");
            // End of file appender.
            xmlStrBuilder.Append("</appender>");

            // Set the root logger to ALL output.
            xmlStrBuilder.Append("<root>");
            // The root is opened to every level; the repository Threshold can still cut output off
            // above this.
            xmlStrBuilder.Append("   <level value =\"ALL\" />");
            xmlStrBuilder.Append("   <appender-ref ref=\"DefaultAppender\" />");
            xmlStrBuilder.Append("</root>");

            xmlStrBuilder.Append("</log4net>");

            return xmlStrBuilder;
        }

        /// <summary>
        /// This function retrieves the application folder.
        /// </summary>
        /// <returns>A stringbuilder object that represents the application folder.</returns>
        private static StringBuilder GetApplicationFolder()
        {
            return new StringBuilder("C:\\");
        }

        /// <summary>
        /// This function retrieves the log level for the current logger.
        /// </summary>
        /// <returns>The log level of the current domain.</returns>
        protected override LogLevel DoGetThreshold()
        {
            return BaseLoggerImpl.ConvertLevel(GetLoggerRepository().Threshold);
        }

        /// <summary>
        /// This function sets the log threshold for the entire log domain,
        /// this value will apply to all loggers in the current domain, that
        /// currently exist, and any that are created after the function is called.
        /// </summary>
        /// <param name="level">The new log level of the current domain.</param>
        /// <returns>The initial log level of the current domain.</returns>
        protected override LogLevel DoSetThreshold(LogLevel level)
        {
            LogLevel oldLevel = DoGetThreshold();

            // If security is configured 
            if (sIsSecurityLoggingConfigured &&
                level.LevelInt > sMinimumLevel.LevelInt)
            {
                level = sMinimumLevel;
            }

            GetLoggerRepository().Threshold = BaseLoggerImpl.ConvertLevel(level);

            // Return the old value in case 
            // the user needs to restore it
            return oldLevel;
        }

        /// <summary>
        /// This function logs out the parameter to the Output window in Visual Studio.
        /// Only when the member variable is set true by
        /// accepting configration data.
        /// </summary>
        /// <param name="logOutStr">The string to output to the Output window.</param>
        public static void InternalLogOut(string logOutStr)
        {
            BaseLogManager.InternalLogOut(logOutStr);
        }

        /// <summary>
        /// This function logs out an error and exception
        /// for any internal debugging errors that may occur
        /// in the log api.  The log out will only occur
        /// if internal debugging is set to true
        /// through the configuration manager.
        /// </summary>
        /// <param name="logErrorStr">The string to log out.</param>
        /// <param name="e">The exception to log out.</param>
        public static void InternalLogError(string logErrorStr, Exception e)
        {
            BaseLogManager.InternalLogError(logErrorStr, e);
        }

        /// <summary>
        /// This function retrieves a value from the thread context.  The value is mapped
        /// to the string value provided.
        /// </summary>
        /// <param name="key">The key value to retrieve context data for.</param>
        /// <returns>The value represented by the key.</returns>
        protected override string DoGetContext(string key)
        {
            // MDC values belong to the calling thread only. A key that was never set on this
            // thread returns null.
            return log4net.MDC.Get(key);
        }

        /// <summary>
        /// This function puts a new key-value pair in the thread context.
        /// </summary>
        /// <param name="key">The key for the new key-value pair.</param>
        /// <param name="val">The value for the new key-value pair.</param>
        protected override void DoPutContext(string key, string val)
        {
            log4net.MDC.Set(key, val);
        }

        /// <summary>
        /// This function removes a value from the thread context.
        /// </summary>
        /// <param name="key">The key for the key-value pair that is to be removed.</param>
        protected override void DoRemoveContext(string key)
        {
            log4net.MDC.Remove(key);
        }

        /// <summary>
        /// This function validates the log filters associated with the appender.
        /// If the minimum level for the whole logging domain is the highest, then
        /// lowest valid level for this filter will be set to the minimum (or Fatal).
        /// This is the opposite also.  If the minimum level for the whole thing is
        /// the lowest (all), then this filter will be allowed to set the minimum as
        /// low as it wants.  The other thing is that the maximum level can't be lower
        /// than the minimum level.
        /// </summary>
        /// <param name="appenderSkeleton"></param>
        private static void ValidateFilters( AppenderSkeleton appenderSkeleton)
        {
            // If we aren't the default logger, then we need to make sure that
            // the default logger level is the minimum of the two loggers.
            for (IFilter filter = appenderSkeleton.FilterHead; filter != null; filter = filter.Next )
            {
                if ( filter is LevelRangeFilter )
                {
                    LevelRangeFilter levelRangeFilter = (LevelRangeFilter)filter;

                    // If we are the lowest level, then we want to set those down
                    // to TRACE and that is the wider range we can populate.
                    if ( sMinimumLevel == LogLevel.All )
                    {
                        levelRangeFilter.LevelMin = BaseLoggerImpl.ConvertLevel(LogLevel.Trace);
                        levelRangeFilter.LevelMax = BaseLoggerImpl.ConvertLevel(LogLevel.Fatal);
                    }
                    else
                    {
                        if ( levelRangeFilter.LevelMin != null)
                        {
                            // Convert the log level to an int to see if it is lower than the minimum
                            int filterMinLevel = BaseLoggerImpl.ConvertLevel(levelRangeFilter.LevelMin).LevelInt;
                            // If we are lower than the minimum, then we have to raise the level to the minimum.
                            if ( filterMinLevel > sMinimumLevel.LevelInt)
                            {
                                levelRangeFilter.LevelMin = BaseLoggerImpl.ConvertLevel(sMinimumLevel);
                            }
                        }

                        // Make sure that the maximum is not lower than the minimum.
                        if (levelRangeFilter.LevelMax != null && levelRangeFilter.LevelMax < levelRangeFilter.LevelMin)
                        {
                            levelRangeFilter.LevelMax = levelRangeFilter.LevelMin;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This function returns true if the logger is in the list of security loggers.
        /// </summary>
        /// <param name="loggerName">The name of the logger to test.</param>
        /// <returns>True if the logger is a security logger.  False if it is not.</returns>
        public static bool IsSecurityLogger(string loggerName)
        {
            // Only call this if logging is configured for security.
            if (!sIsSecurityLoggingConfigured) return false;
            return sSecurityLoggerList.Contains(loggerName);
        }

        /// <summary>
        /// This function returns true if the appender is in the list of security appenders.
        /// </summary>
        /// <param name="appenderName">The name of the appender to test.</param>
        /// <returns>True if the appender is a security appender.  False if it is not.</returns>
        private static bool IsSecurityAppender(string appenderName)
        {
            // Only call this if logging is configured for security.
            if (!sIsSecurityLoggingConfigured) return false;
            return sSecurityAppenderList.Contains(appenderName);
        }

        /// <summary>
        /// The repository is swapped first and SetDefaultConfiguration runs afterwards, so the
        /// reset is applied to the new repository. The lock is held by this thread throughout, so
        /// the nested GetLoggerRepository call enters it again without blocking.
        /// </summary>
        protected override void OnChangeRepository()
        {
            lock(ModuleId)
            {
                // Check to see if the user is using the shared repository.
                if (UseSharedRepository)
                {
                    mLoggerRepository = LogManager.GetRepository();
                }
                else
                {
                    mLoggerRepository = CreateIsolatedRepository();
                }

                // Put the logger back to a initial state. They were 
                // configured with the shared repository, this will
                // put them back to a default state.
                SetDefaultConfiguration();
            }
        }

        /// <summary>
        /// This function creates a new isolated logger repository.
        /// </summary>
        private static ILoggerRepository CreateIsolatedRepository()
        {
            ILoggerRepository loggerRepository = null;
            try
            {
                // CreateRepository throws a LogException when a repository named ModuleId already
                // exists. That case falls through to GetRepository below, which returns the
                // existing one.
                loggerRepository = LogManager.CreateRepository(ModuleId);
            }
            catch (LogException logException)
            {
                InternalLogError("Exception thrown getting the logger repository: ", logException);
                InternalLogError("LogException, DomainID " + ModuleId + " already exists.", null);
            }
            catch (Exception e)
            {
                InternalLogError("Exception thrown creating the domain: ", e);
            }

            try
            {
                // If the repository is still null after we tried to set it then
                // get it from the log manager.  The method will create a new
                // non-configured repository if one doesn't exist already.
                if (loggerRepository == null)
                {
                    loggerRepository = LogManager.GetRepository(ModuleId);
                }
            }
            catch (Exception e)
            {
                InternalLogError("Exception thrown getting the logger repository: ", e);
            }

            // Make sure that the repositories configuration is reset to null.
            loggerRepository.ResetConfiguration();
            return loggerRepository;
        }

    }
}
