/*
 * Defines the abstract logger behind ILog. Each Fatal, Error, Warning, Info, Debug and Trace
 * overload tags its arguments with an EsdLogEntryType and forwards them, through private helpers
 * that fill in nulls, to the single abstract Log method that a subclass implements. Initialize
 * builds the concrete EsdLogImpl through CreateInstance and passes it the log file path via
 * DoInitialize, the other abstract hook. Level switches are static fields shared by every instance
 * and exposed as static properties. The forwarding methods here never read those switches, so any
 * filtering belongs to the Log override.
 */
using System;

namespace Intuit.Jalrato.Esd.Core.Portable.Logging
{
	/// <summary>
	/// Provides ESD logging functionality.
	/// </summary>
	/// <remarks>
	/// <para>This class is not thread-safe.</para>
	/// </remarks>
	public abstract class EsdLog : ILog
	{
		#region - Non-public instance fields -

		/// <summary>
		/// Source name captured at construction and left for subclasses to use; it is the value
		/// given to Initialize or CreateInstance.
		/// </summary>
		protected string mSourceName;
		/// <summary>
		/// The level switches are static, so they are shared by every EsdLog instance in the
		/// process rather than held per source; all start enabled except trace.
		/// </summary>
		protected static bool fatalIsEnabled = true;
		protected static bool errorIsEnabled = true;
		protected static bool warningIsEnabled = true;
		protected static bool infoIsEnabled = true;
		protected static bool debugIsEnabled = true;
		protected static bool traceIsEnabled = false;

		#endregion

		#region - Static methods -

		/// <summary>
		/// Creates a new implementation for sourceName and immediately calls DoInitialize with the
		/// full log file path; the created instance is neither stored nor returned by this method.
		/// </summary>
		public static void Initialize(string sourceName, string fullLogFileName)
		{
			CreateInstance(sourceName).DoInitialize(fullLogFileName);
		}

		/// <summary>
		/// Returns a new EsdLogImpl on every call; no instance is cached.
		/// </summary>
		internal static EsdLog CreateInstance(string sourceName)
		{
			return new Specific.Logging.EsdLogImpl(sourceName);
		}

		#endregion

		#region - Constructor -

		protected EsdLog(string sourceName)
		{
			mSourceName = sourceName;
		}

		#endregion

		#region - Public/non-public members -

		/// <summary>
		/// Subclass hook, run once per Initialize call with the path that call received.
		/// </summary>
		protected abstract void DoInitialize(string fullLogFileName);
        /// <summary>
        /// Single sink for all levels: message or ex may be null, and id is null unless the caller
        /// used an overload that takes an int id.
        /// </summary>
        protected abstract void Log(EsdLogEntryType type, string message, System.Exception ex, int? id);

		#endregion

        #region - ILog implementation-
        public void Fatal(String message)
        {
            this.Log(EsdLogEntryType.Fatal, message);
        }

        public void Fatal(System.Exception ex)
        {
            this.Log(EsdLogEntryType.Fatal, ex);
        }

        public void Fatal(String message, System.Exception ex)
        {
            this.Log(EsdLogEntryType.Fatal, message, ex);
        }
        public void Fatal(String message, System.Exception ex, int id)
        {
            this.Log(EsdLogEntryType.Fatal, message, ex, id);
        }
        public void Error(String message)
        {
            this.Log(EsdLogEntryType.Error, message);
        }

        public void Error(System.Exception ex)
        {
            this.Log(EsdLogEntryType.Error, ex);
        }

        /// <summary>
        /// The only overload with an id but no message; it passes a null message straight to the
        /// four-argument Log.
        /// </summary>
        public void Error(System.Exception ex, int id)
        {
            this.Log(EsdLogEntryType.Error, null, ex, id);
        }

        public void Error(String message, System.Exception ex)
        {
            this.Log(EsdLogEntryType.Error, message, ex);
        }
        public void Error(String message, System.Exception ex, int id)
        {
            this.Log(EsdLogEntryType.Error, message, ex, id);
        }

        public void Warning(String message)
        {
            this.Log(EsdLogEntryType.Warning, message);
        }

        public void Warning(System.Exception ex)
        {
            this.Log(EsdLogEntryType.Warning, ex);
        }

        public void Warning(String message, System.Exception ex)
        {
            this.Log(EsdLogEntryType.Warning, message, ex);
        }
        public void Warning(String message, System.Exception ex, int id)
        {
            this.Log(EsdLogEntryType.Warning, message, ex, id);
        }
        public void Info(String message)
        {
            this.Log(EsdLogEntryType.Info, message);
        }

        public void Info(System.Exception ex)
        {
            this.Log(EsdLogEntryType.Info, ex);
        }

        public void Info(String message, System.Exception ex)
        {
            this.Log(EsdLogEntryType.Info, message, ex);
        }

        public void Info(String message, System.Exception ex, int id)
        {
            this.Log(EsdLogEntryType.Info, message, ex, id);
        }

        public void Debug(String message)
        {
            this.Log(EsdLogEntryType.Debug, message);
        }

        public void Debug(System.Exception ex)
        {
            this.Log(EsdLogEntryType.Debug, ex);
        }

        public void Debug(String message, System.Exception ex)
        {
            this.Log(EsdLogEntryType.Debug, message, ex);
        }
        public void Debug(String message, System.Exception ex, int id)
        {
            this.Log(EsdLogEntryType.Debug, message, ex, id);
        }

        public void Trace(String message)
        {
            this.Log(EsdLogEntryType.Trace, message);
        }

        public void Trace(System.Exception ex)
        {
            this.Log(EsdLogEntryType.Trace, ex);
        }

        public void Trace(String message, System.Exception ex)
        {
            this.Log(EsdLogEntryType.Trace, message, ex);
        }
        public void Trace(String message, System.Exception ex, int id)
        {
            this.Log(EsdLogEntryType.Trace, message, ex, id);
        }

        /// <summary>
        /// Static, so callers can check a level without holding a logger; Fatal, Error and Warning
        /// have only these static forms in this class.
        /// </summary>
        public static bool IsFatalEnabled
        {
            get { return fatalIsEnabled; }
        }

        public static bool IsErrorEnabled
        {
            get { return errorIsEnabled; }
        }

        public static bool IsWarningEnabled
        {
            get { return warningIsEnabled; }
        }

        public static bool IsInfoEnabled
        {
            get { return infoIsEnabled; }
        }

        /// <summary>
        /// This explicit ILog member reads the same static flag as the static IsInfoEnabled, so
        /// both views always agree.
        /// </summary>
        Boolean ILog.IsInfoEnabled
        {
            get { return infoIsEnabled; ; }
        }

        public static bool IsDebugEnabled
        {
            get { return debugIsEnabled; }
        }

        Boolean ILog.IsDebugEnabled
        {
            get { return debugIsEnabled; ; }
        }

        public static bool IsTraceEnabled
        {
            get { return traceIsEnabled; }
        }

        Boolean ILog.IsTraceEnabled
        {
            get { return traceIsEnabled; ; }
        }

        #endregion

        #region - Non-public methods -

        /// <summary>
        /// default(Int32?) is null, meaning no id; these three helpers only pad the missing
        /// arguments before reaching the abstract Log.
        /// </summary>
        private void Log(EsdLogEntryType type, string message)
        {
            this.Log(type, message, null, default(Int32?));
        }

        private void Log(EsdLogEntryType type, System.Exception ex)
        {
            this.Log(type, null, ex, default(Int32?));
        }

        private void Log(EsdLogEntryType type, string message, System.Exception ex)
        {
            this.Log(type, message, ex, default(Int32?));
        }
        #endregion
    }
}
