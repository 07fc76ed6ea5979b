/*
 * Abstract logger API that funnels every convenience call into one abstract Log(level, message,
 * exception), which a platform subclass implements. The per-level methods, Fatal through Trace,
 * each pass a fixed SpcfLevel. The id overloads go through the virtual four-argument Log, which
 * prefixes the id to the message before forwarding, so a subclass only has to implement Name,
 * IsEnabledFor and that one Log.
 */
using System;

namespace Intuit.Jalrato.Foundations.Primary.Logging
{
    /// <summary>
    /// A named logger. Every level method goes through Log; an id, when given, is written in
    /// front of the message as "[id] ".
    /// </summary>
    internal abstract class SpcfLogger
    {
        public abstract String Name { get; }

        public abstract bool IsEnabledFor(SpcfLevel level);

        public abstract void Log(SpcfLevel level, Object message, Exception e);

        /// <summary>
        /// Virtual so a subclass may override it; by default it forwards with a null exception.
        /// </summary>
        public virtual void Log(SpcfLevel level, Object message)
        {
            Log(level, message, null);
        }

        public virtual void Log(SpcfLevel level, Object message, Exception e, String id)
        {
            // With id "42" and message "Started", the logged message is the string "[42] Started".
            // Once an id is added, the message becomes a concatenated string rather than the
            // original object, and a null message leaves just "[42] ".
            Log(level, id == null ? message : "[" + id + "] " + message, e);
        }

        /// <summary>
        /// Lets callers skip building costly messages. Only Trace, Debug and Info have shortcuts
        /// here; other levels use IsEnabledFor directly.
        /// </summary>
        public bool IsTraceEnabled() { return IsEnabledFor(SpcfLevel.Trace); }
        public bool IsDebugEnabled() { return IsEnabledFor(SpcfLevel.Debug); }
        public bool IsInfoEnabled() { return IsEnabledFor(SpcfLevel.Info); }

        public void Fatal(Object message) { Log(SpcfLevel.Fatal, message, null); }
        public void Fatal(Object message, Exception e) { Log(SpcfLevel.Fatal, message, e); }
        public void Fatal(Object message, Exception e, String id) { Log(SpcfLevel.Fatal, message, e, id); }

        public void Error(Object message) { Log(SpcfLevel.Error, message, null); }
        public void Error(Object message, Exception e) { Log(SpcfLevel.Error, message, e); }
        public void Error(Object message, Exception e, String id) { Log(SpcfLevel.Error, message, e, id); }

        public void Warn(Object message) { Log(SpcfLevel.Warn, message, null); }
        public void Warn(Object message, Exception e) { Log(SpcfLevel.Warn, message, e); }
        public void Warn(Object message, Exception e, String id) { Log(SpcfLevel.Warn, message, e, id); }

        public void Info(Object message) { Log(SpcfLevel.Info, message, null); }
        public void Info(Object message, Exception e) { Log(SpcfLevel.Info, message, e); }
        public void Info(Object message, Exception e, String id) { Log(SpcfLevel.Info, message, e, id); }

        public void Debug(Object message) { Log(SpcfLevel.Debug, message, null); }
        public void Debug(Object message, Exception e) { Log(SpcfLevel.Debug, message, e); }
        public void Debug(Object message, Exception e, String id) { Log(SpcfLevel.Debug, message, e, id); }

        public void Trace(Object message) { Log(SpcfLevel.Trace, message, null); }
        public void Trace(Object message, Exception e) { Log(SpcfLevel.Trace, message, e); }
        public void Trace(Object message, Exception e, String id) { Log(SpcfLevel.Trace, message, e, id); }
    }
}
