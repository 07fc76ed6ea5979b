using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;

namespace Intuit.Dalvevik.Map.Logging
{
    /// <summary>
    /// Level helpers capture the caller's assembly and then route to the abstract Log. Derived
    /// classes supply the threshold check and the output.
    /// </summary>
    [Localizable(false)]
    public abstract class BaseLogger : ILogger
    {
        public const string EventIdContextKeyString = "EventID";

        #region Members
        /// <summary>
        /// Set by each level helper for the length of one Log call, so LogHeader names the assembly
        /// that called the helper rather than this logging assembly.
        /// </summary>
        private Assembly myCallingAssembly = null;

        #endregion

        #region BaseLogger implementation

        /// <summary>
        ///  Log a message object with the level including an exception.
        /// </summary>
        /// <param name="level">The level of this log message</param>
        /// <param name="obj">The message to log</param>
        /// <param name="t">The exception to log, including its stack trace. Pass null to not log an exception. </param>
        public abstract void Log(LogLevel level, object obj, Exception t);

        /// <summary>
        /// Log a message object with the level.
        /// </summary>
        /// <param name="level">The level of this log message</param>
        /// <param name="obj">The message to log</param>
        public virtual void Log(LogLevel level, object obj)
        {
            // Does not set myCallingAssembly, so LogHeader falls back to its own caller's
            // assembly.
            Log(level, obj, null);
        }

        /// <summary>
        /// Checks if this is is enabled for a given LogLevel passed as parameter.
        /// </summary>
        /// <param name="level">LogLevel to compare with the appender's LogLevel.</param>
        /// <returns>True if the logger is enabled for the level, otherwise false</returns>
        protected abstract bool IsEnabledFor(LogLevel level);

        /// <summary>
        /// Logs a method entry with its parameters; writes the method name at Trace unless a
        /// derived logger formats the parameters itself.
        /// </summary>
        public virtual void LogMethod(string methodName, string[] parameterNames, object[] parameterValues)
        {
            Log(LogLevel.Trace, methodName, null);
        }

        /// <summary>
        /// Set the log-level of this logger.
        /// </summary>
        /// <param name="newLevel">The new log-level</param>
        /// <returns>The current log-level of this logger.</returns>
        public abstract LogLevel SetLevel(LogLevel newLevel);

        /// <summary>
        /// The current log-level of this logger.
        /// </summary>
        public abstract LogLevel Level { get; }
        #endregion

        #region Handle Log-Level

        /// <summary>
        /// Each check asks the derived threshold whether that particular level would be written.
        /// </summary>
        public virtual bool IsDebugEnabled() { return IsEnabledFor(LogLevel.Debug); }
        public virtual bool IsErrorEnabled() { return IsEnabledFor(LogLevel.Error); }
        public virtual bool IsFatalEnabled() { return IsEnabledFor(LogLevel.Fatal); }
        public virtual bool IsWarnEnabled() { return IsEnabledFor(LogLevel.Warn); }
        public virtual bool IsInfoEnabled() { return IsEnabledFor(LogLevel.Info); }
        public virtual bool IsTraceEnabled() { return IsEnabledFor(LogLevel.Trace); }

        /// <summary>
        /// GetCallingAssembly must run here. Called from inside Log or LogHeader, it would return
        /// this logging assembly instead of the caller's. The field is cleared afterwards so a
        /// later direct Log call does not reuse a stale assembly.
        /// </summary>
        public virtual void Trace(object obj)
        {
            myCallingAssembly = Assembly.GetCallingAssembly();
            Log(LogLevel.Trace, obj, null);
            myCallingAssembly = null;
        }
        public virtual void Trace(object obj, Exception t)
        {
            myCallingAssembly = Assembly.GetCallingAssembly();
            Log(LogLevel.Trace, obj, t);
            myCallingAssembly = null;
        }

        public virtual void Debug(object obj)
        {
            myCallingAssembly = Assembly.GetCallingAssembly();
            Log(LogLevel.Debug, obj, null);
            myCallingAssembly = null;
        }
        public virtual void Debug(object obj, Exception t)
        {
            myCallingAssembly = Assembly.GetCallingAssembly();
            Log(LogLevel.Debug, obj, t);
            myCallingAssembly = null;
        }

        public virtual void Info(object obj)
        {
            myCallingAssembly = Assembly.GetCallingAssembly();
            Log(LogLevel.Info, obj, null);
            myCallingAssembly = null;
        }
        public virtual void Info(object obj, Exception t)
        {
            myCallingAssembly = Assembly.GetCallingAssembly();
            Log(LogLevel.Info, obj, t);
            myCallingAssembly = null;
        }

        public virtual void Warn(object obj)
        {
            myCallingAssembly = Assembly.GetCallingAssembly();
            Log(LogLevel.Warn, obj, null);
            myCallingAssembly = null;
        }
        public virtual void Warn(object obj, Exception t)
        {
            myCallingAssembly = Assembly.GetCallingAssembly();
            Log(LogLevel.Warn, obj, t);
            myCallingAssembly = null;
        }

        public virtual void Error(object obj)
        {
            myCallingAssembly = Assembly.GetCallingAssembly();
            Log(LogLevel.Error, obj, null);
            myCallingAssembly = null;
        }
        public virtual void Error(object obj, Exception t)
        {
            myCallingAssembly = Assembly.GetCallingAssembly();
            Log(LogLevel.Error, obj, t);
            myCallingAssembly = null;
        }

        public virtual void Fatal(object obj)
        {
            myCallingAssembly = Assembly.GetCallingAssembly();
            Log(LogLevel.Fatal, obj, null);
            myCallingAssembly = null;
        }
        public virtual void Fatal(object obj, Exception t)
        {
            myCallingAssembly = Assembly.GetCallingAssembly();
            Log(LogLevel.Fatal, obj, t);
            myCallingAssembly = null;
        }

        #endregion

        #region LogFile

        /// <summary>
        /// Produces "yyyy-MM-dd HH:mm:ss,fff [thread id] assembly-version LEVEL assembly-name -".
        /// The level is left-aligned in 5 columns, so "INFO" becomes "INFO " and "ERROR" fills the
        /// field. The {6,3} width changes nothing because the milliseconds are already three
        /// digits.
        /// </summary>
        protected string LogHeader(LogLevel level)
        {
            DateTime now = DateTime.Now;
            string header = string.Format("{0}-{1}-{2} {3}:{4}:{5},{6,3}",
                now.Year.ToString("D4"), now.Month.ToString("D2"), now.Day.ToString("D2"),
                now.Hour.ToString("D2"), now.Minute.ToString("D2"),
                now.Second.ToString("D2"), now.Millisecond.ToString("D3"));

            // This fallback returns the assembly that called LogHeader, which is the derived
            // logger, not the original caller.
            Assembly asm = myCallingAssembly != null ? myCallingAssembly : Assembly.GetCallingAssembly();

            return string.Format("{0} [{1}] {2} {3,-5} {4} -",
                header, Thread.CurrentThread.ManagedThreadId, asm.GetName().Version.ToString(), level.ToString(),
                asm.GetName().Name);
        }
        #endregion
    }
}
