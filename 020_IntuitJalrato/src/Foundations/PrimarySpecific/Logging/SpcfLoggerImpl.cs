/*
 * Adapts the portable logger to log4net. Each call converts the SpcfLevel to a log4net Level and
 * hands off to the wrapped ILogger, first flattening line breaks when SwallowNewLine is set. The
 * two ConvertLevel overloads map between the two level sets: exactly from SpcfLevel to log4net,
 * and by rounding down from log4net to SpcfLevel.
 */
namespace Intuit.Jalrato.Foundations.PrimarySpecific.Logging
{
    using global::System;
    using global::log4net.Core;
    using Intuit.Jalrato.Foundations.Primary.Logging;

    /// <summary>
    /// A SpcfLogger over a log4net logger, and the mapping between the two sets of levels.
    /// </summary>
    internal class SpcfLoggerImpl : SpcfLogger
    {
        private readonly ILogger mLogger;

        public SpcfLoggerImpl(ILogger logger)
        {
            mLogger = logger;
        }

        public override String Name
        {
            get { return mLogger.Name; }
        }

        public override bool IsEnabledFor(SpcfLevel level)
        {
            return mLogger.IsEnabledFor(ConvertLevel(level));
        }

        public override void Log(SpcfLevel level, Object message, Exception e)
        {
            if (SpcfLogManager.SwallowNewLine && message != null)
            {
                // CRLF is replaced first so that a Windows line break becomes one space rather
                // than two.
                message = message.ToString().Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
            }
            // Passing this type as the stack boundary lets log4net report the location of the code
            // that called the logger rather than this adapter.
            mLogger.Log(typeof(SpcfLoggerImpl), ConvertLevel(level), message, e);
        }

        public static Level ConvertLevel(SpcfLevel level)
        {
            if (level == null)
            {
                return null;
            }
            if (level == SpcfLevel.All) return Level.All;
            if (level == SpcfLevel.Trace) return Level.Trace;
            if (level == SpcfLevel.Debug) return Level.Debug;
            if (level == SpcfLevel.Info) return Level.Info;
            if (level == SpcfLevel.Warn) return Level.Warn;
            if (level == SpcfLevel.Error) return Level.Error;
            if (level == SpcfLevel.Fatal) return Level.Fatal;
            // Off is the remaining level and the fallback.
            return Level.Off;
        }

        /// <summary>The highest SpcfLevel at or below the log4net level (log4net has more levels).</summary>
        public static SpcfLevel ConvertLevel(Level level)
        {
            if (level == null)
            {
                return null;
            }
            // Values runs from low to high, so the last level not above the log4net value wins.
            // For example, log4net's Notice (50000) lies between Info (40000) and Warn (60000) and
            // maps to Info.
            SpcfLevel result = SpcfLevel.All;
            foreach (SpcfLevel l in SpcfLevel.Values)
            {
                if (l.LevelInt <= level.Value)
                {
                    result = l;
                }
            }
            return result;
        }
    }
}
