/*
 * Wraps a log4net logger named by a source name behind an ILog interface. Fatal, Error, Warning,
 * Info, Debug and Trace overloads all pass their level, message, exception and optional event id
 * to Log. The static Initialize methods create an instance only to run log4net configuration, from
 * the application's config file or from an XML string, and write errors to standard error instead
 * of throwing. GetDefaultDotNetXmlConfiguration builds one such XML string. When an event id is
 * given, Log puts it in the MDC under "EventID" for that single write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Intuit.Jalrato.Esd.Core.Portable.Logging
{  
    public class EsdLog4NetLog : ILog
    {
        /// <summary>
        /// Every write goes through its inner Logger so that this wrapper's type can be given as
        /// the caller boundary.
        /// </summary>
        private log4net.ILog mLogger;

        // The key set in the log4net MDC context for the event id of a message.
        public const string EventIdContextKeyString = "EventID";

        /// <summary>
        /// Initialize a singleton instance at once of a custom Log Implementation
        /// </summary>
        /// <param name="sourceName">The Source Name for the Event Log</param>
        /// <param name="defaultLogFullName">The default log fill path</param>
        public static void Initialize(string sourceName, string defaultLogFullName)
        {
            // This overload ignores the XML route and configures log4net from the application's
            // config file.
            CreateInstance(sourceName).DoInitialize(defaultLogFullName);
        }
        /// <summary>
        /// Initialize a singleton instance at once of a custom Log Implementation
        /// </summary>
        /// <param name="sourceName">The Source Name for the Event Log</param>
        /// <param name="defaultLogFullName">The default log fill path</param>
        /// <param name="xmlConfiguration">The optional xml element of the configuration of the log library eg: log4net"log4net</param>
        public static void Initialize(string sourceName, string defaultLogFullName, string xmlConfiguration)
        {
            // The XML can come from GetDefaultDotNetXmlConfiguration or from the caller.
            CreateInstance(sourceName).DoInitialize(defaultLogFullName, xmlConfiguration);
        }

        internal static EsdLog4NetLog CreateInstance(string sourceName)
        {
            return new EsdLog4NetLog(sourceName);
        }

        /// <summary>
        /// The constructor will take a source name that will be used as the logger name.
        /// </summary>
        /// <param name="sourceName"></param>
        protected EsdLog4NetLog(string sourceName)
        {
            // log4net hands back the same named logger for the same name, so instances built with
            // one source name share it.
            mLogger = log4net.LogManager.GetLogger(sourceName);
        }

        private void DoInitialize(string defaultLogFullName)
        {
            try
            {
                // Reads the log4net section of the application's configuration file.
                log4net.Config.XmlConfigurator.Configure();
            }
            catch (Exception e)
            {
                // A configuration failure is only reported on standard error and execution carries
                // on.
                Console.Error.WriteLine(e.Message);
            }
        }

        private void DoInitialize(string defaultLogFullName, string xmlConfiguration)
        {
            try
            {
                // The XML text is encoded as UTF-8, which the XML reader assumes by default.
                var stream = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(xmlConfiguration));

                // log4net parses the whole XML document from the stream.
                log4net.Config.XmlConfigurator.Configure(stream);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Builds the XML only; the caller has to pass it to Initialize. The given path is inserted
        /// as is into the File value attribute.
        /// </summary>
        public static string GetDefaultDotNetXmlConfiguration(string defaultLogFullName)
        {
            var sb = new StringBuilder();

            // With update="Merge", log4net adds these settings to the existing repository
            // configuration instead of resetting it.
            sb.Append("<log4net update=\"Merge\">");

            // Console Appender
            sb.Append("<appender name=\"EsdDefaultConsoleAppender\" type=\"log4net.Appender.ConsoleAppender\" >");
            sb.Append("<layout type=\"log4net.Layout.PatternLayout\">");
            // Date, thread, level padded to five characters, logger name, nested context, message,
            // newline.
            sb.Append("<conversionPattern value=\"%d [%t] %-5p %c [%x] - %m%n\" />");
            sb.Append("</layout>");
            sb.Append("</appender>\t");

            //RollingLogFileAppender Tasks Log
            sb.Append(@"<appender name=""EsdDefaultRollingLogFileAppender"" type=""Intuit.Spc.Esd.Core.Portable.Logging.CustomAppender.EsdBufferedRollingLogFileAppender"">");

            // Keeps at most 4 rolled backups of up to 2MB each, rolled by size. With a static file
            // name, the file being written always keeps the configured name.
            sb.Append(@"<param name=""File"" value=""" + defaultLogFullName + @"""/>");
            sb.Append(@"<param name=""AppendToFile"" value=""true""/>");
            sb.Append(@"<param name=""MaxSizeRollBackups"" value=""4""/>");
            sb.Append(@"<param name=""MaximumFileSize"" value=""2MB""/>");
            // The appender is given a 20 second and 2048 byte buffering threshold.
            sb.Append(@"<param name=""BufferTime"" value=""20""/>");
            sb.Append(@"<param name=""BufferSize"" value=""2048""/>");
            sb.Append(@"<param name=""RollingStyle"" value=""Size""/>");
            sb.Append(@"<param name=""StaticLogFileName"" value=""true""/>");
            sb.Append(@"<layout type=""log4net.Layout.PatternLayout"">");
            sb.Append(@"<param name=""ConversionPattern"" value=""%d [%t] %-5p %c [%x] - %m%n""/>");
            sb.Append(@"</layout>");
            sb.Append(@"</appender>");

            //--------------------------------------
            // Applicative logger
            //--------------------------------------
            sb.Append(@"<logger name=""Intuit.Spc.Esd"">"); 
            // Events on this logger are not passed up to ancestor loggers. The next logger is its
            // ancestor and sends output to the same appender, so without this each event would be
            // written twice.
            sb.Append(@"<additivity value=""false"" />");
            // At Debug, Trace events are dropped for this logger.
            sb.Append(@"<level value=""Debug"" />");
            sb.Append(@"<appender-ref ref=""EsdDefaultRollingLogFileAppender"" />");
            sb.Append(@"</logger>");          

            sb.Append(@"<logger name=""Intuit.Spc"">");
            sb.Append(@"<level value=""Debug"" />");
            sb.Append(@"<appender-ref ref=""EsdDefaultRollingLogFileAppender"" />");
            sb.Append(@"</logger>");

            sb.Append("</log4net>");
            return sb.ToString();
        }

        public virtual void Fatal(Exception ex)
        {
            // The exception itself becomes the message object, with no separate exception
            // argument.
            Log(log4net.Core.Level.Fatal, ex, null, null);
        }
        public virtual void Fatal(string toLog)
        {
            Log(log4net.Core.Level.Fatal, toLog, null, null);
        }
        public virtual void Fatal(string message, Exception ex)
        {
            Log(log4net.Core.Level.Fatal, message, ex, null);
        }
        public virtual void Fatal(string message, Exception ex, int id)
        {
            // The integer id is turned into its decimal string and used as the event id.
            Log(log4net.Core.Level.Fatal, message, ex, id.ToString());
        }

        public virtual void Error(Exception ex)
        {
            Log(log4net.Core.Level.Error, ex, null, null);
        }
        public virtual void Error(Exception ex, int id)
        {
            // "NA" is used as the message text when only an exception and an id are given.
            Log(log4net.Core.Level.Error, "NA", ex, id.ToString());
        }
        public virtual void Error(string toLog)
        {
            Log(log4net.Core.Level.Error, toLog, null, null);
        }
        public virtual void Error(string message, Exception ex)
        {
            Log(log4net.Core.Level.Error, message, ex, null);
        }
        public virtual void Error(string message, Exception ex, int id)
        {
            Log(log4net.Core.Level.Error, message, ex, id.ToString());
        }

        public virtual void Warning(Exception ex)
        {
            Log(log4net.Core.Level.Warn, ex, null, null);
        }
        public virtual void Warning(string toLog)
        {
            Log(log4net.Core.Level.Warn, toLog, null, null);
        }
        public virtual void Warning(string message, Exception ex, int id)
        {
            Log(log4net.Core.Level.Warn, message, ex, id.ToString());
        }
        public virtual void Warning(string message, Exception ex)
        {
            Log(log4net.Core.Level.Warn, message, ex, null);
        }

        public virtual void Info(Exception ex)
        {
            Log(log4net.Core.Level.Info, ex, null, null);
        }
        public virtual void Info(string toLog)
        {
            Log(log4net.Core.Level.Info, toLog, null, null);
        }
        public virtual void Info(string message, Exception ex, int id)
        {
            Log(log4net.Core.Level.Info, message, ex, id.ToString());
        }
        public virtual void Info(Exception ex,  int id)
        {
            Log(log4net.Core.Level.Info, "NA", ex, id.ToString());
        }
        public virtual void Info(string message, Exception ex)
        {
            Log(log4net.Core.Level.Info, message, ex, null);
        }

        public virtual void Debug(Exception ex)
        {
            Log(log4net.Core.Level.Debug, ex, null, null);
        }
        public virtual void Debug(string toLog)
        {
            Log(log4net.Core.Level.Debug, toLog, null, null);
        }
        public virtual void Debug(string message, Exception ex)
        {
            Log(log4net.Core.Level.Debug, message, ex, null);
        }
        public virtual void Debug(string message, Exception ex, int id)
        {
            Log(log4net.Core.Level.Debug, message, ex, id.ToString());
        }

        public virtual void Trace(Exception ex)
        {
            Log(log4net.Core.Level.Trace, ex, null, null);
        }
        public virtual void Trace(string toLog)
        {
            Log(log4net.Core.Level.Trace, toLog, null, null);
        }
        public virtual void Trace(string message, Exception ex,  int id)
        {
            Log(log4net.Core.Level.Trace, message, ex, id.ToString());
        }
        public virtual void Trace(string message, Exception ex)
        {
            Log(log4net.Core.Level.Trace, message, ex, null);
        }

        #region Condition Check
        
        public virtual bool IsDebugEnabled
        {
            get
            {
                // Uses the logger's effective level, which may come from an ancestor logger or the
                // repository threshold.
                return mLogger.Logger.IsEnabledFor(log4net.Core.Level.Debug);
            }
        }
        public virtual bool IsInfoEnabled
        {
            get
            {
                return mLogger.Logger.IsEnabledFor(log4net.Core.Level.Info);
            }
        }
        public virtual bool IsTraceEnabled
        {
            get
            {
                return mLogger.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            }
        }
        #endregion

        #region log4net version
        public void Log(log4net.Core.Level level, object obj, Exception t, string eventId)
        {
            // Without an event id, the MDC is left untouched.
            if (eventId == null)
            {
                // Passing this type as the boundary lets log4net report the caller of this wrapper
                // as the event's location.
                mLogger.Logger.Log(GetType(), level, obj, t);
            }
            else
            {
                // The previous value is saved so that nested or outer event ids survive this call.
                var oldEventIdContext = log4net.MDC.Get(EventIdContextKeyString);
                log4net.MDC.Set(EventIdContextKeyString, eventId);
                mLogger.Logger.Log(GetType(), level, obj, t);
                // The MDC is per thread. A value of "7" set before a call with id 42 makes this
                // event carry "42", and "7" is restored afterwards. If no value was set before,
                // the key is removed.
                if (oldEventIdContext == null)
                {
                    log4net.MDC.Remove(EventIdContextKeyString);
                }
                else
                {
                    log4net.MDC.Set(EventIdContextKeyString, oldEventIdContext);
                }
            }
        }
        #endregion
    }
}
