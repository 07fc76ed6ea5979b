using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Intuit.Jalrato.Map.Core.ExceptionHandling;
using System.Reflection;

namespace Intuit.Jalrato.Map.Core.Tracing
{
    /// <summary>
    /// A singleton class to encapsulate tracing for all of the MAP core assembly.
    /// </summary>
    public class CoreTraceSource : DynamicTraceSource
    {
        /// <summary>
        /// The trace source name.
        /// </summary>
        private const string constTraceSourceName = "MAPCore";

        /// <summary>
        /// The singleton instance.
        /// </summary>
        private static CoreTraceSource mSingleton = new CoreTraceSource();

        /// <summary>
        /// Path of the rolling log file.
        /// </summary>
        private string mLogFileName;

        /// <summary>
        /// Default Constructor
        /// </summary>
        private CoreTraceSource()
            : base(constTraceSourceName, SourceLevels.Error)
        {
            // The default listener is only noted here, because the listener collection cannot be
            // changed during the foreach.
            TraceListener deleteMe = null;
            foreach (TraceListener tl in Listeners)
            {
                // The check is inverted, so it matches the listener type and its base types rather
                // than subclasses.
                if (tl.GetType().IsAssignableFrom(typeof(RollingLogTraceListener)))
                {
                    // The log path is read from the listener's configuration attribute; it stays
                    // null if no rolling listener is set up.
                    mLogFileName = tl.Attributes["initializeData"];
                }
                else if (tl.GetType().IsAssignableFrom(typeof(System.Diagnostics.DefaultTraceListener)))
                {
                    deleteMe = tl;
                }
            }

            // The default listener is dropped only when another listener remains, so some output
            // is always kept.
            if (deleteMe != null && Listeners.Count > 1)
            {
                Listeners.Remove(deleteMe);
            }

            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            string greetingString = "--------------------- {0} {1} -----------------------";
            // Written in the static initializer, so the assembly name and version head the log the
            // first time the class is used.
            Greeting(TraceEventType.Information, greetingString, new object[] { name.Name, name.Version });
        }

        /// <summary>
        /// Static property for retrieveal of the singleton.
        /// </summary>
        public static CoreTraceSource Instance
        {
            get
            {
                return mSingleton;
            }
        }

        /// <summary>
        /// Expose LogFileName publicly to allow for error notifications to be more precise.
        /// </summary>
        public static string LogFileName
        {
            get
            {
                return mSingleton.mLogFileName;
            }
        }
    }
}
