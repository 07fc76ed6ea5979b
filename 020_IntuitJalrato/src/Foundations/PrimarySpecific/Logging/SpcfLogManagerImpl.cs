/*
 * Wraps log4net to configure and hand out the platform's loggers, and adds a security-logging mode
 * whose loggers, appenders and minimum level later configuration cannot weaken. All state is
 * static: a repository chosen lazily as either log4net's shared repository or an isolated one
 * named by ModuleId, a cache of logger wrappers, and the lists of security logger and appender
 * names. General configuration arrives as log4net XML inside an ISpcfImmutableConfiguration, has
 * any security entries removed once security logging is on, and is applied through
 * XmlConfigurator; DoConfigureLogger instead attaches file and console appenders in code.
 * SetSecurityLoggingConfiguration records the security names and applies its XML, then
 * ValidateSecurityLogging clamps thresholds, levels and filters to the minimum and writes a test
 * message through each security logger. The exception thrown when that setup or validation fails
 * is defined at the end.
 */
namespace Intuit.Jalrato.Foundations.PrimarySpecific.Logging
{
    using global::System;
    using global::System.Collections;
    using global::System.Text;
    using global::System.Xml;

    using global::log4net;
    using global::log4net.Core;
    using global::log4net.Repository;
    using global::log4net.Repository.Hierarchy;
    using global::log4net.Config;
    using global::log4net.Appender;
    using global::log4net.Layout;
    using global::log4net.Util;
    using global::log4net.Filter;

    using Intuit.Jalrato.Foundations.Primary.Config;
    using Intuit.Jalrato.Foundations.Primary.Logging;
    using Intuit.Jalrato.Foundations.Portability;
    using Intuit.Jalrato.Foundations.Portability.Collections;
    using Intuit.Jalrato.Foundations.PrimarySpecific.Logging.CustomAppender;

    ///<summary>
    /// ManagerImpl for Logging.
    ///
    /// SpcfLogManagerImpl is used to configure Logging in the Platform Specific Module.
    ///</summary>
    internal class SpcfLogManagerImpl : SpcfLogManager
    {
        ///<summary>
        /// Constructor ensures default configuration.
        /// </summary>
        public SpcfLogManagerImpl()
        {
            // ensure that the default configuration is set
            if (!mIsConfigured)
            {
                // mIsConfigured is static and stays true once any configuration or default setup
                // has run, so only an instance created before that point installs the defaults;
                // later instances reuse the repository as it stands.
                SetDefaultConfiguration();
            }
        }

        ///<summary>
        /// Get the Internal Debug Config property name.
        /// </summary>
        public static string InternalDebugConfigStr
        {
            get { return SpcfLogManagerImpl.mInternalDebugConfigStr; }
        }
        /// <summary>
        /// Configuration key read by InternalSetConfiguration; when present its boolean value is
        /// copied to SpcfLogManager.InternalDebugging.
        /// </summary>
        private static string mInternalDebugConfigStr = "SPCFLoggingInternalDebugging";

        ///<summary>
        /// Get the platformSpecificConfig property name.
        /// </summary>
        public static string PlatformSpecificConfigStr
        {
            get { return SpcfLogManagerImpl.mPlatformSpecificConfigStr; }
        }
        /// <summary>
        /// Configuration key whose string value must be a complete log4net XML document; it is the
        /// only key here that changes loggers and appenders.
        /// </summary>
        private static string mPlatformSpecificConfigStr = "PlatformSpecificLoggerXml";

        ///<summary>
        /// Get the Swallow New Line Config property name.
        /// </summary>
        public static string SwallowNewLineStr
        {
            get { return SpcfLogManagerImpl.mSwallowNewLineStr; }
        }
        /// <summary>
        /// Key for a boolean copied to SpcfLogManager.SwallowNewLine; SetDefaultConfiguration puts
        /// that flag back to false.
        /// </summary>
        private static string mSwallowNewLineStr = "SPCFLoggingSwallowNewLine";

        ///<summary>
        /// Get the Use Shared Repository property name.
        /// </summary>
        public static string UseSharedRepositoryStr
        {
            get { return SpcfLogManagerImpl.sUseSharedRepositoryStr; }
        }
        /// <summary>
        /// Key for a boolean copied to SpcfLogManager.UseSharedRepository before the repository is
        /// fetched, so the same configuration call decides which repository its XML goes into.
        /// </summary>
        private static string sUseSharedRepositoryStr = "SPCFUseSharedRepository";

        /// <summary>
        /// True from a successful SetSecurityLoggingConfiguration until the next
        /// SetDefaultConfiguration; while set, security names are protected and levels are clamped
        /// to sMinimumLevel.
        /// </summary>
        private static bool sIsSecurityLoggingConfigured = false;

        /// <summary>
        /// Serves three roles: the object locked around repository selection, the name of the
        /// isolated log4net repository, and the section name looked up in SpcfConfigurationManager.
        /// </summary>
        private static string ModuleId = "SpcfLogger-2";

        /// <summary>
        /// Holds either the shared log4net repository or the isolated one; set lazily by
        /// GetLoggerRepository and replaced by OnChangeRepository.
        /// </summary>
        private static ILoggerRepository mLoggerRepository = null;
        private static bool mIsConfigured = false;

        ///<summary>
        /// Gets a SpcfLogger Interface based on the name.
        /// </summary>
        protected override SpcfLogger DoGetLogger(string name)
        {
            // Called for its side effect of creating or refreshing mLoggerRepository, which is
            // then read through the field below.
            GetLoggerRepository(); // ensure that the logger repository has been configured

            if (name == null)
            {
                // The root wrapper is cached apart from named loggers; SetDefaultConfiguration
                // nulls it so the next request wraps the root of the current repository.
                if (rootLogger == null)
                {
                    rootLogger = new SpcfLoggerImpl(((Hierarchy)mLoggerRepository).Root);
                }
                return rootLogger;
            }

            // Names read from configuration XML are stored with a null value, so a lookup of such
            // a name still falls through and a wrapper is built below.
            SpcfLogger spcfLogger = loggerHash.GetItem(name);
            if (spcfLogger != null)
            {
                return spcfLogger;
            }

            // GetLogger creates the log4net logger when none exists, so an unknown name still
            // yields a logger, which takes its behaviour from its ancestors until configured.
            spcfLogger = new SpcfLoggerImpl(mLoggerRepository.GetLogger(name));
            loggerHash.Add(name, spcfLogger);

            return spcfLogger;
        }

        /// <summary>
        /// Cache of wrappers by logger name, also seeded with null values for every logger name
        /// found in applied XML; emptied by SetDefaultConfiguration.
        /// </summary>
        private static SpcfHashMap<string, SpcfLogger> loggerHash = SpcfFactory.Instance.CreateHashMap<string, SpcfLogger>();
        private static SpcfLogger rootLogger = null;

        /// <summary>
        /// Element and attribute names searched in log4net XML: logger and appender elements, each
        /// identified by its name attribute.
        /// </summary>
        private static string CategoryElementName = "logger";
        private static string AppenderElementName = "appender";
        private static string AppenderAttributeName = "name";
        private static string CategoryAttributeName = "name";

        /// <summary>
        /// Names of loggers and appenders declared in the security XML; once security logging is
        /// configured, general XML and DoConfigureLogger may not create or change these.
        /// </summary>
        private static SpcfList<string> sSecurityLoggerList = SpcfFactory.Instance.CreateArrayList<string>();
        private static SpcfList<string> sSecurityAppenderList = SpcfFactory.Instance.CreateArrayList<string>();

        /// <summary>
        /// Loggers set up through DoConfigureLogger, plus every security logger name with a null
        /// value.
        /// </summary>
        private static SpcfHashMap<string, SpcfLogger> sLoggerHash = SpcfFactory.Instance.CreateHashMap<string, SpcfLogger>();

        /// <summary>
        /// Lowest level that security output must still pass; Off is its starting value, and every
        /// read of it happens only while sIsSecurityLoggingConfigured is true.
        /// </summary>
        private static SpcfLevel sMinimumLevel = SpcfLevel.Off;

        private bool Exists(string loggerName)
        {
            return loggerHash.ContainsKey(loggerName);
        }
        
        private static ILoggerRepository GetLoggerRepository()
        {
            // Monitor locks are reentrant, so OnChangeRepository can hold this lock and still
            // reach this method through SetDefaultConfiguration without blocking.
            lock (ModuleId)
            {
                if (mLoggerRepository == null)
                {
                    InternalLogOut("Initializing Logger Repository.");
                    if (SpcfLogManager.UseSharedRepository)
                    {
                        mLoggerRepository = LogManager.GetRepository();
                    }
                    else
                    {
                        mLoggerRepository = CreateIsolatedRepository();
                    }
                }
                else if (SpcfLogManager.UseSharedRepository)
                {
                    // With a repository already held, the shared flag makes each call refetch the
                    // shared one; so turning UseSharedRepository on later moves logging to the
                    // shared repository, while turning it off keeps whichever repository is held.
                    mLoggerRepository = LogManager.GetRepository();
                }
            }
            return mLoggerRepository;
        }

        private static void InternalSetConfiguration(ISpcfImmutableConfiguration logConfigData)
        {
            // InternalDebugging
            if (logConfigData.ContainsKey(InternalDebugConfigStr))
            {
                // Each flag changes only when its key is present; an absent key leaves the current
                // value as it was.
                SpcfLogManager.InternalDebugging = logConfigData.GetBoolean(InternalDebugConfigStr);
            }

            // SwallowNewLine
            if (logConfigData.ContainsKey(SwallowNewLineStr))
            {
                SpcfLogManager.SwallowNewLine = logConfigData.GetBoolean(SwallowNewLineStr);
            }

            // UseSharedRepository
            if (logConfigData.ContainsKey(UseSharedRepositoryStr))
            {
                SpcfLogManager.UseSharedRepository = logConfigData.GetBoolean(UseSharedRepositoryStr);
            }

            // Runs after UseSharedRepository is updated, so the flag set by this same call decides
            // which repository the XML below is applied to.
            GetLoggerRepository(); // ensure that the logger repository has been configured

            // PlatformSpecificLoggerXml

            if (logConfigData.ContainsKey(PlatformSpecificConfigStr))
            {
                // setup localXmlDoc in the format required by Log4Net
                string xmlStr = logConfigData.GetString(PlatformSpecificConfigStr);
                // The configured text must be well-formed XML; LoadXml throws XmlException
                // otherwise, and the exception leaves mIsConfigured and loggerHash unchanged.
                XmlDocument localXmlDoc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities referenced by
                // the text.
                localXmlDoc.XmlResolver = null;
                localXmlDoc.LoadXml(xmlStr);
                XmlElement rootElement = localXmlDoc.DocumentElement;
                // Once security logging is on, every logger or appender in general configuration
                // whose name matches a security one is deleted before log4net sees it, so general
                // configuration cannot redirect or silence them.
                if (sIsSecurityLoggingConfigured)
                {
                    XmlNodeList loggerNodeList = localXmlDoc.GetElementsByTagName(CategoryElementName);
                    //Remove the configured security logger configuration from the provided configuration.
                    for (int i = 0; i < loggerNodeList.Count; ) // Only incrementing i in the else condition below...
                    {
                        // The list from GetElementsByTagName is live and shrinks when a node is
                        // removed, so i advances only past kept nodes. For loggers A, S, B with S
                        // protected: A is kept (i=1), S is removed and B slides to index 1, B is
                        // kept (i=2) and the loop ends.
                        XmlNode node = loggerNodeList.Item(i);
                        // Every logger element must carry a name attribute; without one
                        // GetNamedItem returns null and this line throws.
                        string name = node.Attributes.GetNamedItem(CategoryAttributeName).Value.ToString();
                        if (sSecurityLoggerList.Contains(name))
                        {
                            node.ParentNode.RemoveChild(node);
                        }
                        else
                        {
                            i++;
                        }
                    }
                    XmlNodeList appenderNodeList = localXmlDoc.GetElementsByTagName(AppenderElementName);
                    //Remove the configured security appender configuration from the provided configuration.
                    for (int i = 0; i < appenderNodeList.Count; ) // Only incrementing i in the else condition below...
                    {
                        // Same live-list removal as above, this time for appender elements matched
                        // against sSecurityAppenderList.
                        XmlNode node = appenderNodeList.Item(i);
                        string name = node.Attributes.GetNamedItem(AppenderAttributeName).Value.ToString();
                        if (sSecurityAppenderList.Contains(name))
                        {
                            node.ParentNode.RemoveChild(node);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }

                // Get the top level element and call the xmlConfigurator
                XmlConfigurator.Configure(mLoggerRepository, rootElement);

                // Set only after the XML has been applied, so a constructor running afterwards
                // skips installing defaults.
                mIsConfigured = true;

                // put the names from the configData into the hash table so that
                // all configured logger names are known
                XmlNodeList nodeList = localXmlDoc.GetElementsByTagName(CategoryElementName);
                // Reads the pruned document, so removed security loggers are not recorded; names
                // already present keep their cached wrapper.
                for (int index = 0; index < nodeList.Count; index++)
                {
                    String name = nodeList.Item(index).Attributes.GetNamedItem(CategoryAttributeName).Value;
                    if (!loggerHash.ContainsKey(name))
                    {
                        loggerHash.Add(name, null);
                    }
                }
            } // End: PlatformSpecificLoggerXml
        }

        ///<summary>
        /// Sets the Logging Configuration based on the ISpcfImmutableConfiguration object.
        ///
        /// Sets Logging Application Properties.
        /// Sets Platform Specific Logging Configuration.
        ///
        /// Callers are responcible for calling Flush on loggers if they expect messages to be logged prior to the configuration call.
        /// </summary>
        public static void SetConfiguration(ISpcfImmutableConfiguration logConfigData)
        {
            // Both SetConfiguration overloads funnel into InternalSetConfiguration; this one takes
            // the settings exactly as given.
            InternalSetConfiguration(logConfigData);
        }

        ///<summary>
        /// Sets the Logging Configuration based on the SpcfConfigurationManager object.
        ///
        /// Sets Logging Application Properties.
        /// Sets Platform Specific Logging Configuration.
        ///
        /// The SpcfConfigurationManager object must first be configured via a SPCF configuration call,
        /// such as SpcfConfigurationManager.Configure(... or SpcfConfigurationManager.GetConfiguration().
        ///
        /// Callers are responcible for calling Flush on loggers if they expect messages to be logged prior to the configuration call.
        /// </summary>
        public static void SetConfiguration(SpcfConfigurationManager configManager)
        {
            // The logging settings are the section named by ModuleId, which the configuration
            // manager must already hold.
            ISpcfImmutableConfiguration logConfigData = configManager.GetConfiguration(SpcfLogManagerImpl.ModuleId).ToImmutable();
            InternalSetConfiguration(logConfigData);
        }

        ///<summary>
        /// Resets logging system to a default configuration.
        /// </summary>
        protected override void DoResetConfiguration()
        {
            // Same reset as at first construction: security state is cleared and, for an isolated
            // repository, the default XML is reapplied.
            SetDefaultConfiguration();
        }

        ///<summary>
        /// Enables logging to a specific file
        /// </summary>
        protected override bool DoConfigureLogger(string loggerName, string fullFilePath, SpcfLevel level, bool outputToConsole)
        {
            /* use the default logFileSize */
            return DoConfigureLogger(loggerName, fullFilePath, level, outputToConsole, 250);
        }

        ///<summary>
        /// Enables logging to a specific file
        /// </summary>
        protected override bool DoConfigureLogger(string loggerName, string fullFilePath, SpcfLevel level, bool outputToConsole, int logFileSize)
        {
            // Security loggers are configured only through SetSecurityLoggingConfiguration; this
            // returns false before any appender or level is touched.
            if (SpcfLogManagerImpl.IsSecurityLogger(loggerName))
            {
                return false; // SecurityLogger should be configured using SecurityLogging APIs
            }
            bool appenderFound = false;
            bool consoleAppenderFound = false;
            // Appender names derive from the logger name, e.g. logger "Billing" gets
            // "BillingFileAppender" and "BillingConsoleAppender", so calling again for the same
            // logger finds and reuses them instead of adding duplicates.
            SpcfStringBuilder appenderNameStrBuffer =
                    SpcfFactory.Instance.CreateStringBuilder(loggerName + "FileAppender");
            SpcfStringBuilder consoleAppenderNameStrBuffer =
                    SpcfFactory.Instance.CreateStringBuilder(loggerName + "ConsoleAppender");

            /*
             * Obtain the PID of the current process.
             */
            string processId = SpcfSystem.CurrentProcessID;

            // Records whether the logger already had a level or appenders; only a logger that had
            // neither gets its level and additivity set further down.
            bool wasLoggerConfigured = true;
            // Exists returns null for a logger never created; one created but given no level and
            // no appender (as by GetLogger) is not configured yet either.
            ILogger logger = GetLoggerRepository().Exists(loggerName);
            // Example: a logger fetched earlier through DoGetLogger but never given a level or
            // appender counts as unconfigured, so this call may set its level.
            if (logger == null || (((Logger)logger).Level == null && ((Logger)logger).Appenders.Count == 0))
            {
                wasLoggerConfigured = false;
                logger = GetLoggerRepository().GetLogger(loggerName);
            }

            // An existing file appender is reused as it is, keeping its file path and size even if
            // the arguments differ.
            if (((Logger)logger).GetAppender(appenderNameStrBuffer.ToString()) != null)
            {
                appenderFound = true;
            }
            else if (!SpcfLogManagerImpl.IsSecurityAppender(appenderNameStrBuffer.ToString()))
            {
                // Create the layout first.
                PatternLayout layout =
                    new PatternLayout("%d %-5p [%c] [Thread: %t]  [Process: " + processId + "] %m%n");

                // Reached only when no file appender of this name exists and the name is not a
                // security appender. The layout embeds the current process id string, and any
                // failure while building or activating the appender is swallowed, leaving
                // appenderFound false.
                try
                {
                    //
                    // Try to configure the specified logger for file logging.
                    //
                    SpcfBufferedRollingFileAppender appenderToAdd = new SpcfBufferedRollingFileAppender();
                    appenderToAdd.Name = appenderNameStrBuffer.ToString();
                    appenderToAdd.Layout = layout;
                    appenderToAdd.File = fullFilePath;
                    appenderToAdd.AppendToFile = true;
                    appenderToAdd.ActivateOptions();
                    // The size limit is the kilobyte count as a log4net size string: the
                    // four-argument overload passes 250, giving "250KB", and up to 4 rolled-over
                    // files are kept.
                    appenderToAdd.MaximumFileSize = logFileSize + "KB";
                    appenderToAdd.MaxSizeRollBackups = 4;
                    ((Logger)logger).AddAppender(appenderToAdd);
                    // Set only once AddAppender has returned without throwing.
                    appenderFound = true;
                }
                catch (Exception)
                {
                    /* There was a problem configuring the file appender.
                     * If console logging was requested, that will still continue.
                     */
                }
            }

            // With outputToConsole false neither branch runs and consoleAppenderFound stays false.
            if (outputToConsole && ((Logger)logger).GetAppender(consoleAppenderNameStrBuffer.ToString()) != null)
            {
                consoleAppenderFound = true;
            }
            else if (outputToConsole && !SpcfLogManagerImpl.IsSecurityAppender(consoleAppenderNameStrBuffer.ToString()))
            {
                // Create the layout first.
                PatternLayout layout =
                    new PatternLayout("%d %-5p [%c] [Thread: %t]  [Process: " + processId + "] %m%n");

                //
                // Try to configure the specified logger for file console logging.
                //
                ConsoleAppender consoleAppender = new ConsoleAppender();
                // Unlike the file appender this setup is not wrapped in a try, so an exception
                // here propagates to the caller.
                consoleAppender.Name = consoleAppenderNameStrBuffer.ToString();
                consoleAppender.Layout = layout;
                consoleAppender.ActivateOptions();
                ((Logger)logger).AddAppender(consoleAppender);

                consoleAppenderFound = true;
            }

            // Succeeds when at least one appender, existing or new, is attached; e.g. a failed
            // file appender with outputToConsole true still returns true. Level and Additivity are
            // set only for a previously unconfigured logger, so the level argument has no effect
            // on one configured earlier; Additivity false keeps its events out of ancestor
            // appenders such as the root's default file.
            if (appenderFound || consoleAppenderFound)
            {
                // Set a few properties
                if (!wasLoggerConfigured)
                {
                    ((Logger)logger).Additivity = false;
                    ((Logger)logger).Level = SpcfLoggerImpl.ConvertLevel(level);
                }

                // The wrapper is fetched through SpcfLogManager.GetLogger and recorded once per
                // name in sLoggerHash; a repeat call keeps the first entry.
                SpcfLogger spcfLogger = SpcfLogManager.GetLogger(loggerName);
                if (!sLoggerHash.ContainsKey(loggerName))
                {
                    sLoggerHash.Add(loggerName, spcfLogger);
                }

                return true;
            }
            // Returned when neither appender could be attached, for example a security file
            // appender name with no console output requested.
            return false;
        }

        ///<summary>
        /// Sets the default configuration.
        /// </summary>
        private static void SetDefaultConfiguration()
        {
            // Clearing the flag and both name lists drops every protection, so afterwards
            // IsSecurityLogger returns false and SetSecurityLoggingConfiguration may be called
            // again.
            sIsSecurityLoggingConfigured = false;
            sSecurityLoggerList.Clear();
            sSecurityAppenderList.Clear();
            // The test message goes back to its default, so it can be set again before the next
            // security setup.
            sSecurityLoggingTestMessage = DefaultSecurityLoggingTestMessage;

            // With the shared repository the defaults are not applied, leaving whatever the host
            // configured; only an isolated repository is reset and given the default file
            // appender. In both cases loggerHash is emptied afterwards, dropping cached wrappers
            // and recorded names.
            if (!UseSharedRepository)
            {
                SpcfStringBuilder xmlBuffer = GetDefaultConfigurationXml();
                SpcfInMemoryConfiguration logConfigData = new SpcfInMemoryConfiguration();
                logConfigData.SetString(SpcfLogManagerImpl.PlatformSpecificConfigStr, xmlBuffer.ToString());
                // ResetConfiguration clears existing appenders and levels first, so the default
                // XML starts from an empty repository instead of merging with the earlier setup.
                GetLoggerRepository().ResetConfiguration();
                SpcfLogManagerImpl.InternalSetConfiguration(logConfigData);
            }

            /* Clear the logger hash so that we can re-read all configured logger names */
            loggerHash.Clear();

            SpcfLogManager.SwallowNewLine = false;
            // Dropped so the next DoGetLogger(null) wraps the root of the current repository.
            rootLogger = null;

            // Set even when the shared repository skipped the default XML.
            mIsConfigured = true;
        }

        ///<summary>
        /// Returns the xml that is needed to configure the default file logger.
        /// Used to setup configuration when it is not done programmatically.
        /// </summary>
        private static SpcfStringBuilder GetDefaultConfigurationXml()
        {
            // The default log file sits in a fixed two-level subfolder under the temporary
            // directory and is named DefaultFileLog.log.
            StringBuilder filePathStrBuffer =
                new StringBuilder(SpcfSystem.GetCommonDirectory(SpcfCommonDirectoryEnum.Temporary));
            filePathStrBuffer.Append(SpcfSystem.FileSeparator)
                .Append("Intuit")
                .Append(SpcfSystem.FileSeparator)
                .Append("SpcfLogging");
            string localApplicationFolder = filePathStrBuffer
                .Append(SpcfSystem.FileSeparator)
                .Append("DefaultFileLog.log")
                .ToString();
            //path string needs to be double backslashified for log4net configuration
            localApplicationFolder = localApplicationFolder.Replace(@"\", @"\\");

            // The path has already had each backslash doubled for the File value, e.g. C:\Temp
            // becomes C:\\Temp.
            SpcfStringBuilder xmlBuffer =
                SpcfFactory.Instance.CreateStringBuilder();
            // Merge mode adds to the repository's existing settings; the root at level ALL sends
            // every event to one size-rolling file appender limited to 250KB with 4 backups.
            xmlBuffer.Append("<log4net update=\"Merge\" debug=\"false\">");
            xmlBuffer.Append("<appender name=\"DefaultAppender\" type=\"Intuit.Jalrato.Foundations.PrimarySpecific.Logging.CustomAppender.SpcfBufferedRollingFileAppender\" >");
            xmlBuffer.Append("<param name=\"File\" value=\"" + localApplicationFolder + "\" />");
            xmlBuffer.Append("<param name=\"AppendToFile\" value=\"true\" />");
            xmlBuffer.Append("<param name=\"MaximumFileSize\" value=\"250KB\" />");
            xmlBuffer.Append("<param name=\"MaxSizeRollBackups\" value=\"4\" />");
            xmlBuffer.Append("<param name=\"RollingStyle\" value=\"Size\" />");
            xmlBuffer.Append("<layout type=\"log4net.Layout.PatternLayout\">");
            // This layout leaves out the process id that DoConfigureLogger adds to its own
            // layouts.
            xmlBuffer.Append("<param name=\"ConversionPattern\" value=\"%d %-5p [%c] [%t] %m%n\"/></layout>");
            xmlBuffer.Append("</appender>");
            xmlBuffer.Append("<root>");
            xmlBuffer.Append("   <level value =\"ALL\" />");
            xmlBuffer.Append("   <appender-ref ref=\"DefaultAppender\" />");
            xmlBuffer.Append("</root>");
            xmlBuffer.Append("</log4net>");

            return xmlBuffer;
        }

        ///<summary>
        /// Return a string containing the base application folder.
        /// </summary>
        private static StringBuilder GetApplicationFolder()
        {
            return new StringBuilder(@"C:\");
        }

        protected override SpcfLevel DoGetThreshold()
        {
            // Reads the repository-wide threshold, which log4net checks before any logger level,
            // so it caps what every logger can write.
            return SpcfLoggerImpl.ConvertLevel(GetLoggerRepository().Threshold);
        }

        protected override SpcfLevel DoSetThreshold(SpcfLevel level)
        {
            SpcfLevel orgValue = DoGetThreshold();
            // With security logging on, a requested threshold whose LevelInt is above
            // sMinimumLevel's is replaced by sMinimumLevel so security messages still pass. The
            // threshold as it was before the change is returned.
            if (sIsSecurityLoggingConfigured && level.LevelInt > sMinimumLevel.LevelInt)
            {
                level = sMinimumLevel;
            }
            GetLoggerRepository().Threshold = SpcfLoggerImpl.ConvertLevel(level);
            return orgValue;
        }

        public static void InternalLogOut(string logOutStr)
        {
            SpcfLogManager.InternalLogOut(logOutStr);
        }

        public static void InternalLogError(string logErrorStr, Exception e)
        {
            SpcfLogManager.InternalLogError(logErrorStr, e);
        }

        protected override string DoGetContext(string key)
        {
            // Context values live in log4net's MDC, which is kept per thread, so a value put on
            // one thread is not seen by another.
            return MDC.Get(key);
        }

        protected override void DoPutContext(string key, string val)
        {
            MDC.Set(key, val);
        }

        protected override void DoRemoveContext(string key)
        {
            MDC.Remove(key);
        }

        public static void SetSecurityLoggingConfiguration(String securityLoggingConfigXml, SpcfLevel minimumLevel)
        {
            // Both arguments are checked first, so a null fails before any state changes.
            SpcfParamValidator.CheckIsNotNull(securityLoggingConfigXml, "securityLoggingConfigXml");
            SpcfParamValidator.CheckIsNotNull(minimumLevel, "minimumLevel");

            // Only one security setup is allowed until SetDefaultConfiguration clears the flag,
            // through a reset or a repository change.
            if (sIsSecurityLoggingConfigured)
            {
                InternalLogError("Cannot call setSecurityLoggingConfiguration() when security logging has " +
                                 "already been configured.", null);
                throw new SpcfSecurityLoggingConfigurationException("Cannot call setSecurityLoggingConfiguration() " +
                                                                    "after security logging has already been " +
                                                                    "configured.");
            }

            try
            {
                // Each doubled backslash in the input is doubled again before parsing, e.g. \\
                // becomes \\\\.
                string slConfigXml = securityLoggingConfigXml.Replace(@"\\", @"\\\\");
                XmlDocument localXmlDoc = new XmlDocument();
                localXmlDoc.XmlResolver = null;
                localXmlDoc.LoadXml(slConfigXml);
                XmlElement rootElement = localXmlDoc.DocumentElement;

                // Names are recorded before XmlConfigurator runs; if a later step fails before the
                // flag is set, the added names stay in the lists while IsSecurityLogger still
                // answers false.
                XmlNodeList loggerNodeList = localXmlDoc.GetElementsByTagName(CategoryElementName);
                for (int i = 0; i < loggerNodeList.Count; i++)
                {
                    XmlNode node = loggerNodeList.Item(i);
                    string name = node.Attributes.GetNamedItem(CategoryAttributeName).Value.ToString();
                    sSecurityLoggerList.Add(name);
                    // Stored with a null wrapper so sLoggerHash knows every security logger name.
                    sLoggerHash.Add(name, null);
                }

                XmlNodeList appenderNodeList = localXmlDoc.GetElementsByTagName(AppenderElementName);
                for (int i = 0; i < appenderNodeList.Count; i++)
                {
                    XmlNode node = appenderNodeList.Item(i);
                    string name = node.Attributes.GetNamedItem(AppenderAttributeName).Value.ToString();
                    sSecurityAppenderList.Add(name);
                }

                // Applied to the same repository as general configuration, merging its loggers and
                // appenders into it.
                XmlConfigurator.Configure(GetLoggerRepository(), rootElement);

                // The minimum and the flag are set before validation, because
                // ValidateSecurityLogging refuses to run without the flag and clamps everything to
                // sMinimumLevel.
                sMinimumLevel = minimumLevel;
                sIsSecurityLoggingConfigured = true;

                ValidateSecurityLogging();
            }
            catch (SpcfSecurityLoggingConfigurationException e)
            {
                // Validation failures are rethrown as they are instead of being wrapped by the
                // general handler below.
                throw e;
            }
            catch (Exception e)
            {
                // Any other failure, such as malformed XML or a logger element without a name
                // attribute, is logged and wrapped.
                InternalLogError("Exception thrown configuring the platform specific logger: ", e);
                throw new SpcfSecurityLoggingConfigurationException("Exception thrown configuring the platform specific " +
                                                                    "security logger.", e);
            }
        } // End: setSecurityLoggingConfiguration(string securityLoggingConfigXml, SpcfLevel minimumLevel)

        public static void ValidateSecurityLogging()
        {
            // Public, so callers can rerun the checks later; each run also reapplies the clamping.
            if (!sIsSecurityLoggingConfigured)
            {
                InternalLogError("validateSecurityLogging - Failed - Security logging has not been configured.", null);
                throw new SpcfSecurityLoggingConfigurationException("Security logging has not been configured.");
            }

            // A repository threshold above the minimum is lowered to it, since that threshold
            // would otherwise drop security events for all loggers.
            int thresholdLevel = SpcfLoggerImpl.ConvertLevel(GetLoggerRepository().Threshold).LevelInt;
            if (thresholdLevel > sMinimumLevel.LevelInt)
            {
                GetLoggerRepository().Threshold = SpcfLoggerImpl.ConvertLevel(sMinimumLevel);
            }

            if (sSecurityLoggerList.IsEmpty())
            {
                InternalLogError("validateSecurityLogging - Failed - No security loggers have been configured.", null);
                throw new SpcfSecurityLoggingConfigurationException("No security loggers have been configured.");
            }

            if (sSecurityAppenderList.IsEmpty())
            {
                InternalLogError("validateSecurityLogging - Failed - No security appenders have been configured.", null);
                throw new SpcfSecurityLoggingConfigurationException("No security appenders have been configured.");
            }

            // Only loggers present in the repository are inspected; at least one of them must
            // match a listed security name.
            ILogger[] loggerArray = GetLoggerRepository().GetCurrentLoggers();
            bool securityLoggerConfigured = false;
            foreach (ILogger logger in loggerArray)
            {
                Logger loggerImpl = (Logger)logger;
                if (sSecurityLoggerList.Contains(loggerImpl.Name))
                {
                    securityLoggerConfigured = true;

                    int level;
                    // A security logger must have its own level, as one inherited from an ancestor
                    // fails validation; a level above the minimum is lowered to it.
                    if (loggerImpl.Level != null)
                    {
                        level = SpcfLoggerImpl.ConvertLevel(loggerImpl.Level).LevelInt;
                        if (level > sMinimumLevel.LevelInt)
                        {
                            loggerImpl.Level = SpcfLoggerImpl.ConvertLevel(sMinimumLevel);
                        }
                    }
                    else
                    {
                        InternalLogError("validateSecurityLogging - Failed - No level was set on security logger \""
                                         + loggerImpl.Name + "\".", null);
                        throw new SpcfSecurityLoggingConfigurationException("No level was set on security logger \""
                                                                            + loggerImpl.Name + "\".");
                    }

                    AppenderCollection appenderCollection = loggerImpl.Appenders;
                    IAppender[] appenderArray = new IAppender[appenderCollection.Count];
                    appenderCollection.CopyTo(appenderArray, 0);
                    // Each security logger needs at least one appender from the security list
                    // attached to it directly; appenders with other names are ignored here.
                    bool securityAppenderConfigured = false;
                    foreach (IAppender appender in appenderArray)
                    {
                        if (sSecurityAppenderList.Contains(appender.Name))
                        {
                            securityAppenderConfigured = true;

                            AppenderSkeleton appenderSkeleton = (AppenderSkeleton)appender;
                            if (appenderSkeleton != null)
                            {
                                // An appender threshold above the minimum is lowered to it; a
                                // missing threshold becomes Level.All so the appender rejects
                                // nothing by level.
                                Level appenderLevel = appenderSkeleton.Threshold;
                                if (appenderLevel != null)
                                {
                                    int appndrLvl = SpcfLoggerImpl.ConvertLevel(appenderLevel).LevelInt;
                                    if (appndrLvl > sMinimumLevel.LevelInt)
                                    {
                                        appenderSkeleton.Threshold = SpcfLoggerImpl.ConvertLevel(sMinimumLevel);
                                    }
                                }
                                else
                                {
                                    appenderSkeleton.Threshold = Level.All;
                                }
                                // Filters are adjusted as well, since a level range filter could
                                // still reject events the thresholds now admit.
                                ValidateFilters(appenderSkeleton);
                            }
                        } // End: if (sSecurityAppenderList.contains(appender.getName()))
                    } // End: foreach (IAppender appender in appenderArray)

                    if (!securityAppenderConfigured)
                    {
                        InternalLogError("validateSecurityLogging - Failed - No security appenders have been " +
                                         "configured for logger \"" + loggerImpl.Name + "\".", null);
                        throw new SpcfSecurityLoggingConfigurationException("No security appenders have been " +
                                                                            "configured for logger \"" + loggerImpl.Name
                                                                            + "\".");
                    }

                    // The test message is logged at the minimum level, which all clamping above
                    // lets through; an exception from the log call fails validation.
                    try
                    {
                        loggerImpl.Log(SpcfLoggerImpl.ConvertLevel(sMinimumLevel), sSecurityLoggingTestMessage +
                                       " [Logger: \"" + loggerImpl.Name + "\"]", null);
                    }
                    catch (Exception e)
                    {
                        InternalLogError("validateSecurityLogging - Failed - Logger \"" + loggerImpl.Name +
                                         "\" threw an exception when trynig to log test message.", e);
                        throw new SpcfSecurityLoggingConfigurationException("Logger \"" + loggerImpl.Name +
                                                                            "\" threw an exception when trynig to" +
                                                                            " log test message.", e);
                    }
                } // End: if (sSecurityLoggerList.Contains(loggerImpl.Name))
            } // End: foreach (ILogger logger in loggerArray)
            // Reached only when no repository logger matched any listed security name.
            if (!securityLoggerConfigured)
            {
                InternalLogError("validateSecurityLogging - Failed - No security loggers have been configured.", null);
                throw new SpcfSecurityLoggingConfigurationException("No security loggers have been configured.");
            }
        } // End: public static void ValidateSecurityLogging()

        private static void ValidateFilters(AppenderSkeleton appenderSkeleton)
        {
            // Walks the appender's filter chain through Next until null, adjusting each
            // LevelRangeFilter and leaving other filter types alone.
            IFilter filter = appenderSkeleton.FilterHead;
            while (filter != null)
            {
                if (filter is LevelRangeFilter)
                {
                    LevelRangeFilter levelRangeFilter = (LevelRangeFilter)filter;

                    // A minimum of All widens the range to cover Trace through Fatal outright.
                    if (sMinimumLevel == SpcfLevel.All)
                    {
                        levelRangeFilter.LevelMin = SpcfLoggerImpl.ConvertLevel(SpcfLevel.Trace);
                        levelRangeFilter.LevelMax = SpcfLoggerImpl.ConvertLevel(SpcfLevel.Fatal);
                    }
                    else
                    {
                        // Otherwise a lower bound above the minimum is brought down to it; a null
                        // lower bound is left as it is.
                        if (levelRangeFilter.LevelMin != null)
                        {
                            int levelMin = SpcfLoggerImpl.ConvertLevel(levelRangeFilter.LevelMin).LevelInt;
                            if (levelMin > sMinimumLevel.LevelInt)
                            {
                                levelRangeFilter.LevelMin = SpcfLoggerImpl.ConvertLevel(sMinimumLevel);
                            }
                        }
                        // Keeps the range non-empty: if the upper bound lies below the new lower
                        // bound it is raised to equal it, so at least that level passes.
                        if (levelRangeFilter.LevelMax != null && levelRangeFilter.LevelMax < levelRangeFilter.LevelMin)
                        {
                            levelRangeFilter.LevelMax = levelRangeFilter.LevelMin;
                        }
                    }
                }
                filter = filter.Next;
            }
        }

        public static bool IsSecurityLogger(string loggerName)
        {
            // Before security setup every name answers false, so DoConfigureLogger and general XML
            // treat all names normally.
            if (!sIsSecurityLoggingConfigured)
            {
                return false;
            }
            return sSecurityLoggerList.Contains(loggerName);
        }

        private static bool IsSecurityAppender(string appenderName)
        {
            // Same rule as IsSecurityLogger, applied to appender names checked by
            // DoConfigureLogger.
            if (!sIsSecurityLoggingConfigured)
            {
                return false;
            }
            return sSecurityAppenderList.Contains(appenderName);
        }

        /// <summary>
        /// Default text written by ValidateSecurityLogging; SetDefaultConfiguration restores it.
        /// </summary>
        public static readonly string DefaultSecurityLoggingTestMessage = "Security Logger Configuration - Testing Fatal Logging.";
        private static string sSecurityLoggingTestMessage = DefaultSecurityLoggingTestMessage;

        public static string SecurityLoggingTestMessage
        {
            get { return SpcfLogManagerImpl.sSecurityLoggingTestMessage; }
            set
            {
                // Changes are allowed only while security logging is off; once it is configured
                // the setter logs an error and throws.
                SpcfParamValidator.CheckIsNotNull(value, "securityLoggingTestMessage");
                if (sIsSecurityLoggingConfigured)
                {
                    InternalLogError("Cannot call setSecurityLoggingTestMessage() when security logging has " +
                                     "already been configured.", null);
                    throw new SpcfSecurityLoggingConfigurationException("Cannot call setSecurityLoggingTestMessage" +
                                                                        "() after security logging has already been " +
                                                                         "configured.");
                }
                sSecurityLoggingTestMessage = value;
            }
        }

        protected override void OnChangeRepository()
        {
            // Chooses the repository for the current flag under the same lock as
            // GetLoggerRepository, then reapplies defaults, which also clears all security state.
            lock (ModuleId)
            {
                if (SpcfLogManager.UseSharedRepository)
                {
                    mLoggerRepository = LogManager.GetRepository();
                }
                else
                {
                    mLoggerRepository = CreateIsolatedRepository();
                }
                SetDefaultConfiguration();
            }
        }

        private static ILoggerRepository CreateIsolatedRepository()
        {
            ILoggerRepository loggerRepository = null;
            try
            {
                // CreateRepository throws LogException when a repository with this name already
                // exists, e.g. on a second switch to isolated mode; the lookup below then fetches
                // it.
                loggerRepository = LogManager.CreateRepository(ModuleId);
            }
            catch (LogException e)
            {
                /*
                 * LogException: the repository already exists.
                 * This is okay. The repository is retrieved below.
                 */
                InternalLogError("Exception thrown getting the logger repository: ", e);
                InternalLogError("LogException, DomainID " + ModuleId + " already exists.", null);
            }
            catch (Exception e)
            {
                InternalLogError("Exception thrown creating the domain: ", e);
            }

            /* Either create() failed for some reason and we are just trying again.
             * OR
             * Create() returned either correctly or with a LogException. 
             * Either way we want a reference to the loggerRepository.
             * This call will return the correct Repository, either way
             */
            try
            {
                // Runs whenever creation did not return a repository, whatever the reason.
                if (loggerRepository == null)
                {
                    loggerRepository = LogManager.GetRepository(ModuleId);
                }
            }
            catch (Exception e)
            {
                InternalLogError("Exception thrown getting the logger repository: ", e);
            }

            // Whether new or reused, the repository is emptied of prior configuration before being
            // handed back.
            loggerRepository.ResetConfiguration();
            return loggerRepository;
        }
        
    } // EOF: class SpcfLogManagerImpl
} // Namespace: com.intuit.jalrato.foundations.primaryspecific.logging

namespace Intuit.Jalrato.Foundations.PrimarySpecific.Logging
{
    using global::System;
    using Intuit.Jalrato.Foundations.Portability;

    ///<summary>
    /// SpcfSecurityLoggingConfigurationException used to communicate that security logging cannot be guaranteed.
    ///
    /// The <code>SpcfSecurityLoggingConfigurationException</code> exception class is a portability module exception 
    /// used to communicate that security logging can not be guaranteed. The associated error which 
    /// it represents is SpcfPortabilityErrorEnum.SpcfSecurityLoggingConfigurationException.
    ///</summary>
    [Serializable()]
    internal class SpcfSecurityLoggingConfigurationException : SpcfPortabilityModuleException
    {
        private const long serialVersionUID = 2865729571038496607L;
        private static String sMessage;
        /// <summary>
        /// A static constructor runs before the first instance is built, so sMessage already holds
        /// the default text when the parameterless constructor passes it to the base.
        /// </summary>
        static SpcfSecurityLoggingConfigurationException()
        {
            SpcfSecurityLoggingConfigurationException.sMessage =
                SpcfPortabilityModuleException.GetDefaultMessage(SpcfPortabilityErrorEnum.
                    SpcfSecurityLoggingConfigurationException.Id);
        }
        ///<summary>
        /// Serialization Constuctor.
        /// </summary>
        public SpcfSecurityLoggingConfigurationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        #region Overidden methods

        ///<summary>
        ///Used for serialization. Returns SpcfSecurityLoggingConfigurationException 
        ///specific properties in a collection.
        ///</summary>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // No extra fields exist, so serialization is left entirely to the base class.
            base.GetObjectData(info, context);

            // No properties to add here right now.
        }

        /// <summary>
        /// Reports which SpcfPortabilityErrorEnum entry this exception stands for.
        /// </summary>
        protected override SpcfPortabilityErrorEnum SpcfPortabilityError
        {
            get
            {
                return SpcfPortabilityErrorEnum.SpcfSecurityLoggingConfigurationException;
            }
        }
        #endregion

        #region Constructors

        /**
         * Constructs a <code>SpcfSecurityLoggingConfigurationException</code>.
         * 
         */
        public SpcfSecurityLoggingConfigurationException()
            : base(sMessage)
        {
        }

        /**
         * Constructs a <code>SpcfSecurityLoggingConfigurationException</code> with the specified
         * message.
         *
         * @param message      An optional <code>string</code> message indicating the
         *                     reason for this exception
         */
        public SpcfSecurityLoggingConfigurationException(string message)
            : base(message)
        {
        }

        /**
         * Constructs a <code>SpcfSecurityLoggingConfigurationException</code> with the specified
         * message and cause. 
         *
         * @param message      An optional <code>string</code> message indicating the
         *                     reason for this exception
         * @param e            An optional <code>Exception</code> that caused this
         *                     exception to be thrown.
         */
        public SpcfSecurityLoggingConfigurationException(string message, Exception e)
            : base(message, e)
        {
        }

        /**
         * Constructs a <code>SpcfSecurityLoggingConfigurationException</code> caused by this
         * exception. 
         *
         * @param e            An optional <code>Exception</code> that caused this
         *                     exception to be thrown.
         */
        public SpcfSecurityLoggingConfigurationException(Exception e)
            : base(e)
        {
        }
        #endregion
    } // EOF: class SpcfSecurityLoggingConfigurationException
} // Namespace: com.intuit.jalrato.foundations.primaryspecific.logging
