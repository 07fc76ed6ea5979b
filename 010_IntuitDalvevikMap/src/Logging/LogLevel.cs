/*
 * Defines a fixed set of named log levels, each pairing an integer rank with its display text.
 * Because the constructor is private, the eight static instances are the only ones. A logger
 * compares LevelInt values, so a higher rank is more severe: a listener set to Info (20000)
 * accepts Warn (30000) but drops Debug (10000).
 */
using System;
using System.ComponentModel;

namespace Intuit.Dalvevik.Map.Logging
{
    [Localizable(false)]
    public class LogLevel
    {
        private int mLevel;
        private string mLevelStr;

        /// <summary>
        /// These instances can read the constants declared below them because const values are
        /// fixed at compile time, not during static initialization.
        /// </summary>
        public static readonly LogLevel Off = new LogLevel(LogLevel.OffInt, "OFF");
        public static readonly LogLevel Fatal = new LogLevel(LogLevel.FatalInt, "FATAL");
        public static readonly LogLevel Error = new LogLevel(LogLevel.ErrorInt, "ERROR");
        public static readonly LogLevel Warn = new LogLevel(LogLevel.WarnInt, "WARN");
        public static readonly LogLevel Info = new LogLevel(LogLevel.InfoInt, "INFO");
        public static readonly LogLevel Debug = new LogLevel(LogLevel.DebugInt, "DEBUG");
        public static readonly LogLevel Trace = new LogLevel(LogLevel.TraceInt, "TRACE");
        public static readonly LogLevel All = new LogLevel(LogLevel.AllInt, "ALL");


        /// <summary>
        /// Off and All use the Int32 extremes, so every other level ranks below Off and above All.
        /// </summary>
        public const Int32 OffInt = Int32.MaxValue;
        public const Int32 FatalInt = 50000;
        public const Int32 ErrorInt = 40000;
        public const Int32 WarnInt = 30000;
        public const Int32 InfoInt = 20000;
        public const Int32 DebugInt = 10000;
        public const Int32 TraceInt = 5000;
        public const Int32 AllInt = Int32.MinValue;

        private LogLevel(int level, string levelStr)
        {
            this.mLevel = level;
            this.mLevelStr = levelStr;
        }

        public override string ToString()
        {
            return this.mLevelStr;
        }
        public virtual Int32 LevelInt
        {
            get { return this.mLevel; }
        }
        public virtual string LevelString
        {
            get { return this.mLevelStr; }
        }
    }
}
