/*
 * Times named operations with one Stopwatch per tracking id, kept in a shared dictionary that
 * every method locks. Start registers and starts a timer, and SessionElapsedTime and RestartTimer
 * read or reset it while it runs. Stop removes the timer and writes the result to the main logger
 * and, as an XML line, to a separate performance file. InitializeLogging sets that file's path and
 * should run before the first Stop, since writes to an unset path are discarded by an empty catch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;
using System.Diagnostics;

namespace Intuit.Dalvevik.Map.Logging
{
    [Localizable(false)]
    public static class PerformanceTracking
    {
        private static readonly Dictionary<string, Stopwatch> Stopwatches = new Dictionary<string, Stopwatch>();

        /// <summary>
        /// A duplicate id is ignored and the original timer keeps running. The stopwatch starts
        /// after leaving the lock, so time spent waiting for the lock is not counted.
        /// </summary>
        public static void Start(string trackingId)
        {
            var stopwatch = new Stopwatch();
            lock (Stopwatches)
            {
                if (Stopwatches.ContainsKey(trackingId)) return;
                Stopwatches.Add(trackingId, stopwatch);
            }
            stopwatch.Start();
        }

        /// <summary>
        /// Returns -1 for an id that was never started or was already stopped. Both log writes
        /// happen inside the lock, so concurrent Stops are written one at a time.
        /// </summary>
        public static long Stop(string trackingId)
        {
            Stopwatch stopwatch;

            /* Performance Code 
             * Step 1. Stop undermining stopwatch from Stopwatches list and In case trackingId doesn't contain just return -1 before doing anything.
             * Step 2. Once we got stopwatch from Stopwatches list stop the stop watch and remove it from Stopwatches list.
             * Step 3. Stor Performance data (trackingId and elapsedTimeInMilliseconds) in PrefereceTracking.Logger and log into normal file and performance specific file.
            */

            lock (Stopwatches)
            {
                if (Stopwatches.TryGetValue(trackingId, out stopwatch))
                {
                    stopwatch.Stop();
                    Stopwatches.Remove(trackingId);
                }
                else
                {
                    return -1;
                }

                // logging into file
                var ptd = new PerformanceTrackingData(trackingId, stopwatch.ElapsedMilliseconds);
                PerformanceLogger.LogToNormalLogFile(ptd);
                PerformanceLogger.LogToPerformanceLogFile(ptd);
            }
            // The stopwatch is already stopped, so this equals the value just logged.
            return stopwatch.ElapsedMilliseconds;
        }

        /// <summary>
        /// Deletes any existing file at the path, so each initialization starts a fresh performance
        /// log; a failed delete is logged and the old file is then appended to.
        /// </summary>
        public static void InitializeLogging(string perfLogFileName)
        {
            PerformanceLogger.PerformanceLogFile = perfLogFileName;
            try
            {
                if (File.Exists(perfLogFileName))
                {
                    File.Delete(perfLogFileName);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(string.Format("Unable to delete file: {0}", perfLogFileName), ex);
            }
        }

        /// <summary>
        /// Returns 0 for an unknown id; a found timer keeps running.
        /// </summary>
        public static long SessionElapsedTime(string trackingId)
        {
            // Returns the time from begining of the tracking process.

            lock (Stopwatches)
            {
                try
                {
                    Stopwatch stopwatch;
                    if (Stopwatches.TryGetValue(trackingId, out stopwatch))
                    {
                        if (stopwatch != null)
                        {
                            return stopwatch.ElapsedMilliseconds;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance().Error(string.Format("Unable to get ElapsedMilliseconds"), ex);
                }
            }
            return 0;
        }

        /// <summary>
        /// Resets a running timer to zero and keeps it running; an unknown id does nothing.
        /// </summary>
        public static void RestartTimer(string trackingId)
        {
            // Start timer fresh. 
            lock (Stopwatches)
            {
                try
                {
                    Stopwatch stopwatch;
                    if (Stopwatches.TryGetValue(trackingId, out stopwatch))
                    {
                        if (stopwatch != null)
                        {
                            stopwatch.Restart();
                        }
                    }
                    return;
                }
                catch (Exception ex)
                {
                    Logger.Instance().Error(string.Format("Unable to get Restart the Timer"), ex);
                }
            }
        }


        static class PerformanceLogger
        {
            internal static string PerformanceLogFile { private get; set; }

            internal static void LogToPerformanceLogFile(PerformanceTrackingData e)
            {
                try
                {
                    // Opens, appends one line and closes the file for every entry; any failure,
                    // including an unset path, is swallowed.
                    using (StreamWriter logWriter = File.AppendText(PerformanceLogFile))
                    {
                        logWriter.WriteLine(e.ToXmlString());
                    }
                }
                catch
                {
                }
            }

            internal static void LogToNormalLogFile(PerformanceTrackingData e)
            {
                // Goes through the main logger at Info level, where ToString supplies the text.
                Logger.Instance().Info(e);
            }

        }

        internal class PerformanceTrackingData
        {
            public PerformanceTrackingData(string trackingId, long timeElapsed)
            {
                TimeElapsed = timeElapsed;
                TrackingId = trackingId;
            }

            private string TrackingId { get; set; }
            private long TimeElapsed { get; set; }

            public string ToXmlString()
            {
                // Yields a single element such as <timing id="Load" timeElapsed="120" />.
                return (new XElement("timing", new XAttribute("id", TrackingId), new XAttribute("timeElapsed", TimeElapsed)).ToString());
            }

            public override string ToString()
            {
                return ("Performance Logging: " + TrackingId + " completed in " + TimeElapsed + "ms.");
            }

        }
    }
}
