using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using ConfigurationUtilities = Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities.ConfigurationUtilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging
{
	/// <summary>
	/// Summary description for LogManager.
	/// </summary>
	public class LogManager
	{
		/// <summary>
		/// Constructor
		/// </summary>
		private LogManager()
		{
		}

		/// <summary>
		/// 
		/// </summary>
		public static string FileLogFullPath
		{
			get
			{
				return mFileLog.LogFileName;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public static string ErrorLogFullPath
		{
			get
			{
				return mErrorLog.LogFileName;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public static string ReportLogFullPath
		{
			get
			{
				return mReportLog.LogFileName;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public static string[] ReportLogFullPaths
		{
			get
			{
				string reportLogPath = ReportLogFullPath;
				// The report log keeps its current file plus up to three numbered older copies, so
				// callers that collect reports should read all four paths.
				return new string[]{reportLogPath, reportLogPath + ".1", reportLogPath + ".2", reportLogPath + ".3"};
			}
		}

        /// <summary>
        /// Gets an ILog instance to use for logging.
        /// </summary>
        /// <param name="name">The type of the ILog object that you want to create.</param>
        /// <returns>An ILog object that the caller can use for logging.</returns>
        public static ILog GetLogger(System.Type name)
        {
            // Every logger request goes through Initialize so the first caller, whichever it is,
            // starts the background writer; later calls return at once.
            Initialize();
            return new Logger(name.ToString());
        }

        /// <summary>
        /// Gets an ILog instance to use for logging.
        /// </summary>
        /// <param name="name">The name of the ILog object that you want to create.</param>
        /// <returns>An ILog object that the caller can use for logging.</returns>
        public static ILog GetLogger(string name)
        {
            Initialize();
            return new Logger(name);
        }

        /// <summary>
        /// Do initialization
        /// </summary>
        public static void Initialize()
		{
			try
			{
				lock (mSyncRoot) 
				{
					// Initialize runs at most once until Shutdown clears this flag, which stops a
					// second writer thread and a second ProcessExit handler from being added.
					if (mIsInitialized) return;

					Configure();

					mIsInitialized = true;

					// If all three logs are disabled no writer thread is started, and Log then
					// drops every entry without queuing it.
					if (mFileLog.Enabled || mReportLog.Enabled || mErrorLog.Enabled)
					{
						// Both events are reset before the writer is queued so a stop signal left
						// over from an earlier Shutdown cannot end the new thread at once.
						mStopLogThread.Reset();
						mLogThreadStopped.Reset();

						// Queue thread to log
						ThreadPool.QueueUserWorkItem(new WaitCallback(LogFirstThread));

						// Hook to ProcessExit event
						AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
					}
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Error initializing logging: " + e.Source + "," + e.Message + "," + e.StackTrace);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public static void OnProcessExit(object sender, EventArgs e)
		{
			// Make sure the notification only happens once.
			Shutdown();
		}

		/// <summary>
		/// 
		/// </summary>
		public static void Shutdown()
		{
			try
			{
				lock (mSyncRoot) 
				{
					// The flag is cleared first so a later Initialize can configure and start
					// logging again.
					mIsInitialized = false;
					if (!mFileLog.Enabled && !mReportLog.Enabled && !mErrorLog.Enabled) 
						return;

					try
					{
						// remove handler
						AppDomain.CurrentDomain.ProcessExit -= new EventHandler(OnProcessExit);
					}
					catch (Exception e)
					{
						Console.Error.WriteLine("Error closing reporting: " + e.Message);
					}

					try
					{
						// Signal the log thread to stop
						mStopLogThread.Set();

						ManualResetEvent[] mres = {mLogThreadStopped};
						// Shutdown waits at most three seconds for the writer to drain and
						// confirm; on timeout it only reports the failure, so entries still queued
						// may be lost at process exit.
						bool logClosed = WaitHandle.WaitAll(mres, 3000, true);
						if (!logClosed)
						{
							Console.Error.WriteLine("Failed to stop log thread");
						}
					}
					catch (Exception e)
					{
						Console.Error.WriteLine("Error stopping thread " + e.Message);
					}
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Error shutting down logging: " + e.Source + "," + e.Message + "," + e.StackTrace);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		private static void Configure()
		{
			// With no config file present, all three logs are enabled with default file names in
			// the data folder.
			FileInfo configFile = ConfigurationUtilities.GetConfigFileLocation("IntuitEntitlementLog.config");
			if (configFile.Exists)
			{
				ConfigureFromFile(configFile);
			}
			else
			{	// Default Configuration
				mFileLog.LogFileInfo = ConfigurationUtilities.GetDataFileLocation("IntuitEntitlementLog.txt");
				mFileLog.Enabled = true;
				mReportLog.LogFileInfo = ConfigurationUtilities.GetDataFileLocation("IntuitEntitlementReport.txt");
				mReportLog.Enabled = true;
				mErrorLog.LogFileInfo = ConfigurationUtilities.GetDataFileLocation("IntuitEntitlementErrorLog.txt");
				mErrorLog.Enabled = true;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="configFile"></param>
		private static void ConfigureFromFile(FileInfo configFile)
		{
			string configText;
			using (StreamReader reader = configFile.OpenText())
			{
				configText = reader.ReadToEnd();
			}
		
			XmlDocument config = new XmlDocument();
			// Clearing the resolver keeps the loader from fetching external DTDs or entities named
			// in the config file.
			config.XmlResolver = null;
			config.LoadXml(configText);

			// The root element must be named EntitlementLogging; if it is missing, root is null
			// and the next lookup throws, which Initialize catches and reports to stderr.
			XmlNode root = config.SelectSingleNode("EntitlementLogging");

			// Log additional information
			XmlNode currentNode = root.SelectSingleNode("FileLog");
			if (currentNode != null)
			{
				mFileLog.Initialize(currentNode);
			}

			// The config file can set up only the main and report logs, so the error log keeps the
			// defaults of a new FileLog when a config file exists.
			currentNode = root.SelectSingleNode("ReportLog");
			if (currentNode != null)
			{
				mReportLog.Initialize(currentNode);
			}

			FilterManager.Initialize(root);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="stateInfo"></param>
		private static void LogFirstThread(Object stateInfo)
		{
			// The greeting with assembly and file versions is written only when the writer starts
			// from Initialize, not when Log restarts it.
			LogGreeting();

			LogThread(stateInfo);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="stateInfo"></param>
		private static void LogThread(Object stateInfo)
		{
			bool shouldShutDown = false;
			
			// Each pass flushes all queues, then stops if asked to or after enough idle passes,
			// otherwise sleeps one second before the next pass.
			while (true) 
			{
				// Flush log queues
				try
				{
					FlushQueues(out shouldShutDown);
				}
				catch (System.Threading.ThreadAbortException)
				{
					shouldShutDown = true;
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("Failed to flush queues:" + e.ToString() + ":" + e.Message);
				}

				try
				{
					// Check for commands from the main thread
					if (mStopLogThread.WaitOne(0, true) || shouldShutDown)
					{
						// Setting the stopped event lets Shutdown's wait finish and tells Log to
						// queue a fresh writer when new entries arrive.
						mLogThreadStopped.Set();
						break;
					}

					// wait a second
					Thread.Sleep(1000);
				}
				catch (System.Threading.ThreadAbortException)
				{
					break;
				}
				catch (Exception e)
				{
					mLogThreadStopped.Set();
					Console.Error.WriteLine("Failed in flush queus:" + e.ToString() + ":" + e.Message);
					break;
				}
			}
		}

		/// <summary>
		/// Flush all log queues.
		/// </summary>
		private static void FlushQueues(out bool shouldAbort)
		{
			int logCount = 0;

			// The named mutex serialises file writes across processes that share these log files;
			// if it cannot be taken in three seconds this throws and nothing is flushed this pass.
			Mutex mutex = GetLockedMutexOnString(mMutexName);
            
			try
			{
				// Each flush opens and closes its own file, so another process can take the mutex
				// and write between passes.
				logCount = FlushFileQueueToLog();

				logCount += FlushReportQueueToLog();
				
				logCount += FlushErrorQueueToLog();
			}
			finally
			{
				mutex.ReleaseMutex();
				mutex.Close();
			}

			// After 30 idle passes in a row, about 30 seconds, the writer ends itself; Log starts
			// it again on the next entry.
			if (logCount == 0 && mNothingLoggedInARowCount >= 30) 
			{
				shouldAbort = true;
			}
			else 
			{
				if (logCount == 0) 
				{
					shouldAbort = false;
					mNothingLoggedInARowCount ++;
				}
				else 
				{
					shouldAbort = false;
					mNothingLoggedInARowCount = 0;
				}
			}
		}

        /// <summary>
        /// Returns a locked mutext
        /// </summary>
        /// <param name="mutexName">String to base mutex name on.</param>
        /// <returns></returns>
	    private static Mutex GetLockedMutexOnString(String mutexName)
	    {
	        Mutex mutex = null;
	        try
	        {
	            mutex = new Mutex(false, mutexName);
	        }
	        catch
	        {
	            // The one-second pause before rethrowing keeps the writer loop, which catches this
	            // and retries, from spinning when the mutex cannot be created.
	            Thread.Sleep(1000);
	            throw;
	        }

	        try
	        {
	            // The mutex is returned already held, and the caller must release and close it; on
	            // any failure here it is closed before the exception is passed on.
	            if (!mutex.WaitOne(3000, true))
	            {
	                throw new FailedToAcquireMutexException("Failed to acquire mutex: '" + mutexName + "'");
	            }
	            return mutex;
	        }
	        catch
	        {
	            if (mutex != null) 
	            {
	                mutex.Close();
	            }
	            throw;
	        }
	    }

		/// <summary>
		/// Flush report messages to the report log file
		/// </summary>
		/// <returns></returns>
		private static int FlushReportQueueToLog()
		{
			if (mReportQueue.Count <= 0)
				return 0;

			// When the report log or the report filter is off, queued reports are thrown away so
			// the queue cannot grow without limit.
			if (!mReportLog.Enabled || !FilterManager.ReportIsEnabled)
			{	// Discard if not logging
				mReportQueue.Clear();
				return 0;
			}

			int count = 0;
			try
			{
				mReportLog.Open();
				
				// If a write fails, the loop stops and the entries not yet taken stay queued for
				// the next pass; the entry being written is lost.
				while (mReportQueue.Count > 0)
				{
					count ++;
					LogEntry currentEntry = (LogEntry)mReportQueue.Dequeue();
					mReportLog.Write(currentEntry);
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Error writing to report log: " + e.Source + "," + e.Message + "," + e.StackTrace);
			}
			finally
			{
				mReportLog.Close();
			}

			return count;
		}

		/// <summary>
		/// Flush messages to the log file
		/// </summary>
		/// <returns></returns>
		private static int FlushFileQueueToLog()
		{
			if (mFileQueue.Count <= 0)
				return 0;

			if (!mFileLog.Enabled)
			{	// Discard if not logging
				mFileQueue.Clear();
				return 0;
			}

			int count = 0;
			try
			{
				mFileLog.Open();
					
				// Entries whose type is filtered out are still removed and simply not counted, so
				// a queue of only filtered entries counts as an idle pass.
				while (mFileQueue.Count > 0)
				{
					LogEntry currentEntry = (LogEntry)mFileQueue.Dequeue();
					if (currentEntry.LogTypeEnabled())
					{
						count ++;
						mFileLog.Write(currentEntry);
					}
				}				
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Error writing to log: " + e.Source + "," + e.Message + "," + e.StackTrace);
			}
			finally
			{
				mFileLog.Close();
			}

			return count;
		}

		/// <summary>
		/// Flush messages to the log file
		/// </summary>
		/// <returns></returns>
		private static int FlushErrorQueueToLog()
		{
			if (mErrorQueue.Count <= 0)
				return 0;

			if (!mErrorLog.Enabled)
			{	// Discard if not logging
				mErrorQueue.Clear();
				return 0;
			}

			int count = 0;
			try
			{
				mErrorLog.Open();
					
				while (mErrorQueue.Count > 0)
				{
					LogEntry currentEntry = (LogEntry)mErrorQueue.Dequeue();
					if (currentEntry.LogTypeEnabled())
					{
						count ++;
						mErrorLog.Write(currentEntry);
					}
				}				
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Error writing to error log: " + e.Source + "," + e.Message + "," + e.StackTrace);
			}
			finally
			{
				mErrorLog.Close();
			}

			return count;
		}
		
		/// <summary>
		/// 
		/// </summary>
		private static void LogGreeting()
		{
			try
			{
				Assembly assy = Assembly.GetExecutingAssembly();
				FileVersionInfo info = FileVersionInfo.GetVersionInfo(assy.Location);
				AssemblyName an = assy.GetName();
				string comment = string.Format("{0} file version: {1}, assembly version: {2}",
					an.Name, info.FileVersion, an.Version);

				LogEntry entry = LogEntryFactory.CreateLogEntry(LogEntryType.Info);
				entry.Source = "LogManager";
				entry.Message = comment;
				Log(entry);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Error logging greeting: " + e.Message);
			}
		}

		/// <summary>
		/// log a log entry
		/// </summary>
		/// <param name="toLog"></param>
		internal static void Log(LogEntry toLog)
		{
			lock (mSyncRoot) 
			{
				// With every log disabled entries are dropped here instead of queued, since no
				// writer would ever drain them.
				if (!mFileLog.Enabled && !mReportLog.Enabled && !mErrorLog.Enabled)
					return;

				// add to queue
				mFileQueue.Enqueue(toLog);
					
				// add to error if needed
				if (toLog.EntryType == LogEntryType.Error || toLog.EntryType == LogEntryType.Fatal || toLog.EntryType == LogEntryType.Warning)
				{
					mErrorQueue.Enqueue(toLog);	
				}

				// may aslo add to report queue
				if (toLog.EntryType == LogEntryType.Report)
				{
					mReportQueue.Enqueue(toLog);
				}

				// If the writer ended itself after being idle, a new one is queued under the same
				// lock, so only one writer is restarted even with concurrent callers.
				if (mLogThreadStopped.WaitOne(0, true))
				{
					mStopLogThread.Reset();
					mLogThreadStopped.Reset();

					// Queue thread to log
					ThreadPool.QueueUserWorkItem(new WaitCallback(LogThread));
				}
			}
		}

		/// <summary>
		/// 
		/// </summary>
		private static FileLog mFileLog = new FileLog();

		/// <summary>
		/// 
		/// </summary>
		private static FileLog mErrorLog = new FileLog();

		/// <summary>
		/// 
		/// </summary>
		private static ReportFileLog mReportLog = new ReportFileLog();

		/// <summary>
		/// 
		/// </summary>
		private static ManualResetEvent mStopLogThread = new ManualResetEvent(false);

		/// <summary>
		/// 
		/// </summary>
		private static ManualResetEvent mLogThreadStopped = new ManualResetEvent(false);

		/// <summary>
		/// Queue of messages to log
		/// </summary>
        private static Queue mFileQueue = Queue.Synchronized(new Queue());

		/// <summary>
		/// Queue of messages to log to the errors log
		/// </summary>
        private static Queue mErrorQueue = Queue.Synchronized(new Queue());

		/// <summary>
		/// Queue of messages to log to the reports log
		/// </summary>
        private static Queue mReportQueue = Queue.Synchronized(new Queue());

		/// <summary>
		/// Is this object static and initialized?
		/// </summary>
		private static bool mIsInitialized = false;

		/// <summary>
		/// Internal object to sync on
		/// </summary>
		private static Object mSyncRoot = new Object();

		/// <summary>
		/// The name of the mutex guarding the log files
		/// </summary>
		private static string mMutexName = "Somebody_Was_Here";

		/// <summary>
		/// The number of times in a row when nothing happens
		/// </summary>
		private static int mNothingLoggedInARowCount = 0;
     
    }
}
