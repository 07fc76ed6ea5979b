/*
 * Provides one process-wide trace source, logging at Error level, that writes to a rolling log
 * file in the version-specific data folder. The instance is built during static initialization,
 * which reads MetrixConfiguration.Current, so that configuration is created first. Callers reach
 * it through Instance, and LogFileName reports the file path once the rolling listener has been
 * found.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Intuit.Jalrato.Map.Core.Tracing;
using System.IO;
using System.Reflection;

namespace Intuit.Jalrato.Map.Features.Metrix.Tracing
{
    public class MetrixTraceSource : DynamicTraceSource
    {
        [NonSerialized]
        private static MetrixTraceSource mSingleton = new MetrixTraceSource();
        private const string constTraceSourceName = "MetrixTraceSource";

        private string mLogFileName = null;

        private MetrixTraceSource()
            : base(constTraceSourceName, SourceLevels.Error)
        {
            TraceListener newTraceListener = null;
            // The file is named after the running process, so a process called App writes
            // AppMetrixLog.txt under the Logs subfolder.
            string logFileName = Process.GetCurrentProcess().ProcessName + "MetrixLog.txt";
            string tracingFileName = Path.Combine(MetrixConfiguration.Current.VersionSpecificLocalDataFolder,
                @"Logs\" + logFileName);
            RollingLogTraceListener rollingLogTraceListener = new RollingLogTraceListener(tracingFileName);
            // Caps the rolling log at 2621440 bytes (2.5 MB) in total, spread over at most five
            // files.
            rollingLogTraceListener.Attributes.Add("maxTotalSizeInBytes", "2621440");
            rollingLogTraceListener.Attributes.Add("maxFileCount", "5");

            base.Listeners.Add(rollingLogTraceListener);

            // Remove the default listener. 
            foreach (TraceListener listener in base.Listeners)
            {
                if (listener.GetType().IsAssignableFrom(typeof(RollingLogTraceListener)))
                {
                    mLogFileName = tracingFileName;
                }
                else if (listener.GetType().IsAssignableFrom(typeof(DefaultTraceListener)))
                {
                    newTraceListener = listener;
                }
            }
            // The default listener is removed after the loop, not inside it, because the
            // collection is being enumerated; it stays if it is the only listener.
            if (newTraceListener != null && base.Listeners.Count > 1)
            {
                base.Listeners.Remove(newTraceListener);
            }

            // Write Greeting in log.
            AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
            string greetingFormat = "--------------------- {0} {1} -----------------------";
            this.Greeting(TraceEventType.Information, greetingFormat, assemblyName.Name, assemblyName.Version);
        }

        public static MetrixTraceSource Instance
        {
            get
            {
                return mSingleton;
            }
        }
        public static string LogFileName
        {
            get
            {
                return mSingleton.mLogFileName;
            }
        }
    }
}
