/*
 * Implements the player-side ILogger by forwarding every log call and every IsXEnabled query to
 * the singleton returned by Map.Logger.Instance(). The singleton is fetched again on each call, so
 * this class holds no logger reference or state of its own. The Level property converts between
 * the player's LoggerLevel enum and the Map LogLevel. Reading matches the current level's LevelInt
 * against a fixed set of integers. Writing maps each enum member to the LogLevel static member of
 * the same name before calling SetLevel. Both conversions throw NotSupportedException on values
 * they do not list.
 */
using System;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.Wte.Fuego.Player.Interface.Capabilities;

namespace Intuit.Dalvevik.Wte.Service.Fuego.AppShellHandlers  
{ 
    public class WinAppShellLogger : ILogger
    {
        /// <summary>
        /// Each overload pair passes the optional exception through unchanged, and no level
        /// filtering happens here, so any IsXEnabled check is up to the caller.
        /// </summary>
        public void Debug(object message, Exception t)
        {
            Map.Logger.Instance().Debug(message, t);
        }

        public void Debug(object message)
        {
            Map.Logger.Instance().Debug(message);
        }

        public void Error(object message, Exception t)
        {
            Map.Logger.Instance().Error(message, t);
        }

        public void Error(object message)
        {
            Map.Logger.Instance().Error(message);
        }

        public void Fatal(object message, Exception t)
        {
            Map.Logger.Instance().Fatal(message, t);
        }

        public void Fatal(object message)
        {
            Map.Logger.Instance().Fatal(message);
        }

        public void Info(object message, Exception t)
        {
            Map.Logger.Instance().Info(message, t);
        }

        public void Info(object message)
        {
            Map.Logger.Instance().Info(message);
        }

        /// <summary>
        /// The enabled flags are read live from the shared logger, so they reflect any SetLevel
        /// made through Level or by other code.
        /// </summary>
        public bool IsDebugEnabled
        {
            get { return Map.Logger.Instance().IsDebugEnabled(); }
        }

        public bool IsErrorEnabled
        {
            get { return Map.Logger.Instance().IsErrorEnabled(); }
        }

        public bool IsFatalEnabled
        {
            get { return Map.Logger.Instance().IsFatalEnabled(); }
        }

        public bool IsInfoEnabled
        {
            get { return Map.Logger.Instance().IsInfoEnabled();  }
        }

        public bool IsTraceEnabled
        {
            get { return Map.Logger.Instance().IsTraceEnabled(); }
        }

        public bool IsWarnEnabled
        {
            get { return Map.Logger.Instance().IsWarnEnabled(); }
        }

        public void Trace(object message, Exception t)
        {
            Map.Logger.Instance().Trace(message, t);
        }

        public void Trace(object message)
        {
            Map.Logger.Instance().Trace(message);
        }

        public void Warn(object message, Exception t)
        {
            Map.Logger.Instance().Warn(message, t);
        }

        public void Warn(object message)
        {
            Map.Logger.Instance().Warn(message);
        }

        public LoggerLevel Level
        {
            get
            {
                // Reading throws if the shared logger's current level has a LevelInt that
                // MapLoggerLevel does not match.
                return MapLoggerLevel(Map.Logger.Instance().Level);
            }

            set
            {
                // The enum is converted before SetLevel, so an unknown LoggerLevel throws and the
                // shared logger's level is left unchanged.
                LogLevel logLevel = MapLogLevel(value);
                Map.Logger.Instance().SetLevel(logLevel);
            }
        }

        private LoggerLevel MapLoggerLevel(LogLevel logLevel)
        {
            // Matches on the numeric LevelInt rather than on the LogLevel instance, so any
            // LogLevel carrying LevelInt 30000 yields Warn whatever its name; int.MinValue gives
            // All and int.MaxValue gives Off.
            switch (logLevel.LevelInt)
            {
                case int.MinValue:
                    return LoggerLevel.All;
                case 10000:
                    return LoggerLevel.Debug;
                case 40000:
                    return LoggerLevel.Error;
                case 50000:
                    return LoggerLevel.Fatal;
                case 20000:
                    return LoggerLevel.Info;
                case int.MaxValue:
                    return LoggerLevel.Off;
                case 5000:
                    return LoggerLevel.Trace;
                case 30000:
                    return LoggerLevel.Warn;
                default:
                    throw new NotSupportedException("Unknown Loglevel - " + logLevel.LevelString);
            }
        }

        private LogLevel MapLogLevel(LoggerLevel value)
        {
            // Values outside the eight named members, such as an arbitrary integer cast to
            // LoggerLevel, reach the default branch and throw.
            switch (value)
            {
                case LoggerLevel.All:
                    return LogLevel.All;
                case LoggerLevel.Debug:
                    return LogLevel.Debug;
                case LoggerLevel.Error:
                    return LogLevel.Error;
                case LoggerLevel.Fatal:
                    return LogLevel.Fatal;
                case LoggerLevel.Info:
                    return LogLevel.Info;
                case LoggerLevel.Off:
                    return LogLevel.Off;
                case LoggerLevel.Trace:
                    return LogLevel.Trace;
                case LoggerLevel.Warn:
                    return LogLevel.Warn;
                default:
                    throw new NotSupportedException("Unknown LoggerLevel - " + value);
            }
        }
    }
}
