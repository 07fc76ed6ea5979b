/*
 * Writes log entries to a text file through a TextWriterTraceListener. The file name combines a
 * hash of the base directory with the date at startup, and it moves to a new counter when the
 * current file has grown past a size limit. Construction sets the level, chooses the file, writes
 * a Begin marker and hooks process exit so an End marker gets written; Dispose writes the same End
 * marker. Log, SetLevel and the End marker lock the listener, and each entry is flushed, so
 * entries from several threads do not interleave.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Intuit.Dalvevik.Map.Logging
{
    public class LoggingTraceListener : BaseLogger, IDisposable
    {
        #region Members

        private TextWriterTraceListener myTraceListener = null;
        private string myAppName = null;
        private string myBaseDirectory = null;
        /// <summary>
        /// Rollover threshold in bytes (512,000); an existing file larger than this makes
        /// LogFileName pick the next counter.
        /// </summary>
        private const int RolloverFileSize = 512 * 1000;

        private LogLevel myLogLevel;

        /// <summary>
        /// Filled with the directory hash, file counter and date part, then used by LogFileName as
        /// the new extension of the base log name.
        /// </summary>
        private string LogFilePattern = "{0}-{1}.{2}"; // [0]: Directory hash, [1] File Counter, [2] Date part
        #endregion
  
        #region Constructors

        /// <summary>
        /// The default log is named after the calling assembly with a .log extension, next to it,
        /// and logs at every level.
        /// </summary>
        public LoggingTraceListener()
            : this(PathFinder.CombineWithAbsolutePathOfCallingAssembly(Assembly.GetCallingAssembly().GetName().Name + ".log"), LogLevel.All)
        {
        }
        
        public LoggingTraceListener(string logName, LogLevel defaultLevel)
            : base()
        {
            myAppName = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
            myBaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // Runs while myTraceListener is still null, so it only stores the level and writes
            // nothing; the Begin line below reports the level instead.
            SetLevel(defaultLevel);

            string logFilename = LogFileName(logName);

            // Create dir if it not exists
            Directory.CreateDirectory(Path.GetDirectoryName(logFilename));
            myTraceListener = new TextWriterTraceListener(logFilename);
            myTraceListener.WriteLine(string.Format("[{0} Begin] Level = {1}, {2}", myAppName, Level.LevelString, myBaseDirectory));
            myTraceListener.IndentSize = 3;

            // Handle the ProcessExit event to output our logging end string before exiting. We have to use this because
            // myTraceListener.Dispose() does not seem to be called by the runtime.
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(CurrentDomain_ProcessExit);
        }

        private void WriteLogFileEnd()
        {
            lock (myTraceListener)
            {
                myTraceListener.WriteLine(string.Format("[{0} End] Level = {1}, {2}", myAppName, myLogLevel.LevelString, myBaseDirectory));
                myTraceListener.WriteLine(string.Empty);
                myTraceListener.Flush();
            }
        }

        private void CurrentDomain_ProcessExit(Object sender, EventArgs e)
        {
            try
            {
                WriteLogFileEnd();
            }
            catch (Exception)
            {
                //If this get called twice, just ignore it. The file writer is disposed already.
            }
        }

        /// <summary>
        /// Picks the file to open. Example: base C:\logs\App.log, directory hash 1A2B and three
        /// matching files App.1A2B-1..3-yyyy-MM-dd.log give fileCounter 2, so the name ends in -3-,
        /// reopening the newest file; if that file is over RolloverFileSize the counter becomes 4.
        /// With no matching files the counter is 1.
        /// </summary>
        public string LogFileName(string baseFileName)
        {
            string filename = baseFileName;

            DateTime now = DateTime.Now;
            string datePart = string.Format("{0}-{1}-{2}{3}",
                now.Year.ToString("D4"), now.Month.ToString("D2"), now.Day.ToString("D2"),
                Path.GetExtension(baseFileName));

            // Hex text of the base directory's string hash, so runs from different directories
            // write to differently named files.
            int hashCode = myBaseDirectory.GetHashCode();
            string directoryHash = hashCode.ToString("X");

            // Find the file counter of the last log file
            string pattern = Path.ChangeExtension(baseFileName, string.Format(LogFilePattern, directoryHash, "*", datePart));
            int fileCounter = 0;
            if (Directory.Exists(Path.GetDirectoryName(pattern)))
            {
                string[] logFiles = Directory.GetFiles(Path.GetDirectoryName(pattern), Path.GetFileName(pattern));
                // The count of matching files stands in for the highest counter, which holds while
                // the files are numbered 1..n with no gaps.
                if (logFiles.Length > 0) fileCounter = logFiles.Length - 1;
            }

            filename = Path.ChangeExtension(baseFileName, string.Format(LogFilePattern, directoryHash, fileCounter + 1, datePart));

            // Handle Log-File-Rollover
            if (File.Exists(filename))
            {
                if (new FileInfo(filename).Length > RolloverFileSize)
                {
                    filename = Path.ChangeExtension(baseFileName, string.Format(LogFilePattern, directoryHash, fileCounter + 2, datePart));
                }
            }

            return filename;
        }

        #endregion

        #region BaseLogger implementation
        /// <summary>
        /// Drops the entry when the level is below the threshold. Otherwise it writes the LogHeader
        /// line at indent 0, then the message and any exception indented beneath it. It then resets
        /// the indent and flushes, so each entry reaches the file immediately.
        /// </summary>
        public override void Log(LogLevel level, object obj, Exception t)
        {
            if (!IsEnabledFor(level))
                return;

            lock (myTraceListener)
            {
                myTraceListener.IndentLevel = 0;
                myTraceListener.WriteLine(LogHeader(level));
                myTraceListener.IndentLevel = 1;

                if (obj != null)
                {
                    myTraceListener.WriteLine(obj.ToString());
                }

                if (t != null)
                {
                    LogException(t);
                }
                myTraceListener.IndentLevel = 0;
                myTraceListener.Flush();
            }
        }

        protected override bool IsEnabledFor(LogLevel level)
        {
            lock (myTraceListener)
            {
                // Equal ranks pass, so a listener set to Warn still logs Warn messages.
                return level.LevelInt >= myLogLevel.LevelInt;
            }
        }
        #endregion

        #region Handle Log-Level

        /// <summary>
        /// Set the log-level of this logger appender.
        /// </summary>
        /// <param name="newLevel"></param>
        /// <returns>The current log-level of this logger; unchanged if the newLevel is null.</returns>
        public override LogLevel SetLevel(LogLevel newLevel)
        {
            // A null argument keeps the current level, so the call then only reports it.
            if (newLevel != null)
            {
                myLogLevel = newLevel;
            }

            if (myTraceListener != null)
            {
                lock (myTraceListener)
                {
                    myTraceListener.WriteLine(string.Format("[{0}] Level = {1}", myAppName, myLogLevel.LevelString));
                }
            }
            return myLogLevel;
        }

        public override LogLevel Level
        {
            get { return myLogLevel; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Recurses to the innermost exception first, each level one indent deeper. The deepest
        /// cause is therefore written before the exceptions that wrap it, and each inner block is
        /// closed by an end marker line.
        /// </summary>
        private void LogException(Exception t)
        {
            if (t.InnerException != null)
            {
                myTraceListener.IndentLevel++;
                LogException(t.InnerException);
                myTraceListener.WriteLine("--- End Inner Exception Log");
                myTraceListener.IndentLevel--;
            }
            myTraceListener.WriteLine(t);
        }

        #endregion

        #region IDisposable Members

        private bool disposed = false;

        internal bool IsDisposed
        {
            get { return disposed; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only an explicit Dispose writes the End marker and closes the file; the finalizer path
        /// touches no managed objects. The flag is set either way, so later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources.
                    if (myTraceListener != null)
                    {
                        WriteLogFileEnd();
                        myTraceListener.Dispose();
                    }
                    myTraceListener = null;
                }
            }
            disposed = true;
        }

        ~LoggingTraceListener()
        {
            Dispose(false);
        }
        #endregion
    }
}
