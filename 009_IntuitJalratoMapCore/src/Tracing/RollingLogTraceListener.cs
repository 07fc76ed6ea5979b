/*
 * Trace listener that writes entries to a RollingLogFile through a background queue. Each trace
 * call runs under a lock, builds a LogEntry and enqueues it; a thread-pool worker wakes about once
 * a second, takes a named mutex derived from the log file's full path, and drains the queue into
 * the file, so listeners in other processes that point at the same file take turns. The worker
 * stops itself after about 30 idle passes, and WriteLine starts it again on the next entry. Setup
 * is lazy: the first trace call reads the configuration attributes and hooks ProcessExit so
 * Shutdown flushes what remains.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Intuit.Jalrato.Map.Core.Tracing
{
	public class RollingLogTraceListener : System.Diagnostics.TraceListener
	{
		/// <summary>
		/// Serializes InternalTrace and Shutdown; the worker thread does not take this lock.
		/// </summary>
		private object mSyncRoot = new Object();
		/// <summary>
		/// Filled with the listener's full type name and a hash of the file's full path, so every
		/// listener on the same file shares one mutex name.
		/// </summary>
		internal const string constMutexFormat = "{0}.Mutex.{1}";
		private string mFileName;
		private string mMutexName;
		/// <summary>
		/// Set by Shutdown to ask the worker to leave its loop after the current flush.
		/// </summary>
		private ManualResetEvent mStopLogThread = new ManualResetEvent(false);
		/// <summary>
		/// Set by the worker when it exits; WriteLine polls it to decide whether to start a new
		/// worker.
		/// </summary>
		private ManualResetEvent mLogThreadStopped = new ManualResetEvent(false);
		private bool mInitialized = false;
		/// <summary>
		/// Synchronized because trace calls enqueue under mSyncRoot while the worker dequeues
		/// without it.
		/// </summary>
		private Queue mFileQueue = Queue.Synchronized( new Queue());
		private RollingLogFile mLogFile = null;
		/// <summary>
		/// Counts consecutive flush passes that wrote nothing; reaching 30 makes the worker stop.
		/// </summary>
		private int mNothingLoggedInARowCount = 0;
		/// <summary>
		/// Read from the throwExceptions attribute; while false, errors go to standard error
		/// instead of propagating.
		/// </summary>
		private bool mThrowExceptions = false;

		public RollingLogTraceListener( string fileName )
		{
			// Token replacement is literal and case-sensitive: %APPDATA%\App\trace.log becomes the
			// roaming application-data folder followed by \App\trace.log.
			mFileName = fileName.Replace( "%APPDATA%", Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) );
			mFileName = mFileName.Replace( "%ALLUSERSPROFILE%", Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ) );
		}

		public RollingLogTraceListener( string fileName, string name )
			: base( name )
		{
			mFileName = fileName.Replace( "%APPDATA%", Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ) );
			mFileName = mFileName.Replace( "%ALLUSERSPROFILE%", Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ) );
		}

		public string FileName
		{
			get
			{
				return mFileName;
			}
		}

		public override bool IsThreadSafe
		{
			get
			{
				// Lets the tracing infrastructure skip its global lock around this listener,
				// because InternalTrace locks mSyncRoot itself.
				return true;
			}
		}

		/// <summary>
		/// Every overload funnels into InternalTrace, which turns a single data object into a
		/// one-element Data array.
		/// </summary>
		public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
		{
			this.InternalTrace(eventCache, source, eventType, id, null, null, data, null);
		}

		public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, params object[] data)
		{
			this.InternalTrace(eventCache, source, eventType, id, null, null, null, data);
		}

		public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
		{
			this.InternalTrace(eventCache, source, eventType, id, message, null, null, null);
		}

		public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
		{
			this.InternalTrace(eventCache, source, eventType, id, format, args, null, null);
		}

		/// <summary>
		/// Plain writes carry no event cache, so the entry's time, process and thread fields keep
		/// their defaults; they are logged as Information with id 0.
		/// </summary>
		public override void Write( string message )
		{
			InternalTrace( null, null, TraceEventType.Information, 0, message, null, null, null );
		}

		/// <summary>
		/// Same as Write; no separate newline handling happens here.
		/// </summary>
		public override void WriteLine( string message )
		{
			Write( message );
		}

		/// <summary>
		/// Lists the attribute names the listener accepts from configuration; Initialize and
		/// InitializeLogFile read them on the first trace call.
		/// </summary>
		protected override string[] GetSupportedAttributes()
		{
			return new string[] { "maxTotalSizeInBytes", "maxFileCount", "rolledFileNameFormat", "autoFlush", "elementDelimiter", "elementDelimiterReplacement", "lineDelimiterReplacement" , "throwExceptions" };
		}

		/// <summary>
		/// Disposing neither flushes the queue nor stops the worker; only Shutdown does.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
		}

		/// <summary>
		/// Only enqueues the entry; the file write happens later on the worker thread, so after the
		/// first call a trace does not wait for disk I/O.
		/// </summary>
		private void InternalTrace(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string formatOrMessage, object[] args, object data, object[] dataArray)
		{
			try
			{
				lock ( mSyncRoot )
				{
					// Setup runs under the same lock, so concurrent first calls initialize only
					// once.
					if ( !mInitialized )
						Initialize();

					if (Filter == null || Filter.ShouldTrace(eventCache, source, eventType, id, formatOrMessage, args, data, dataArray))
					{
						LogEntry logEntry = new LogEntry();
						if(eventCache != null)
						{
							logEntry.DateTime = eventCache.DateTime;
							logEntry.ProcessId = eventCache.ProcessId;
							logEntry.ThreadId = eventCache.ThreadId;
						}
						logEntry.TraceSourceName = source;
						logEntry.EventType = eventType;
						logEntry.EventId = id;
						string actualFormatOrMessage;
						// An extended message supplies class and method names along with the
						// actual text.
						if (ExtendedMessage.IsExtendedMessage(formatOrMessage))
						{
							ExtendedMessage extendedMessage = new ExtendedMessage(formatOrMessage);
							logEntry.ClassName = extendedMessage.ClassName;
							logEntry.MethodName = extendedMessage.MethodName;
							actualFormatOrMessage = extendedMessage.Message;
						}
						else
						{
							actualFormatOrMessage = formatOrMessage;
						}

						// With args, the text is stored as Format and the args as Data; otherwise
						// it is stored as Message.
						if(args != null)
						{
							logEntry.Format = actualFormatOrMessage;
							logEntry.Data = args;
						}
						else // not formatted args
						{
							logEntry.Message = actualFormatOrMessage;
						}
						// No public overload passes args together with data, so Data comes from
						// only one source.
						if(data != null)
							logEntry.Data = new object[] { data };
						else if(dataArray != null)
							logEntry.Data = dataArray;
						WriteLine(logEntry);
					}
				}
			}
			catch(Exception exception)
			{	
				// Errors, including ones raised by Initialize, go to standard error unless
				// throwExceptions is set.
				if ( mThrowExceptions )
					throw;
				Console.Error.WriteLine("Error writing to log: " + exception.ToString() );
			}
		}

		private void Initialize()
		{
			// Read first so that the attribute checks in InitializeLogFile already honor it; an
			// invalid value is reported and the default false stays.
			if ( Attributes.ContainsKey( "throwExceptions" ) )
			{
				try
				{
					mThrowExceptions = Convert.ToBoolean( Attributes[ "throwExceptions" ] );
				}
				catch( Exception )
				{
					Console.Error.WriteLine( "Ignoring invalid trace throwExceptions value: " + Attributes[ "throwExceptions" ] );
				}
			}

			// create/initialize log file
			InitializeLogFile();

			// Path.GetFullPath makes relative and absolute spellings of one file map to the same
			// mutex name.
			mMutexName = string.Format( constMutexFormat, this.GetType().FullName, GetStablePathHash( Path.GetFullPath( mFileName ) ) );

			mStopLogThread.Reset();
			mLogThreadStopped.Reset();

			// Starts the first worker; the events were reset just above, so WriteLine does not
			// start a second one.
			ThreadPool.QueueUserWorkItem( new WaitCallback( LogThread ) );
			AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
            // Set only after every step above succeeds, so a failure makes the next trace call run
            // Initialize again.
            mInitialized = true;
		}

		/// <summary>
		/// Case-insensitive hash that is the same in every process and runtime.
		/// </summary>
		private static int GetStablePathHash( string path )
		{
			// Example: for the path "A" the hash is 17 * 31 + 65 = 592. Upper-casing makes c:\log
			// and C:\LOG hash alike, and unchecked lets long paths wrap around rather than throw
			// under checked compilation.
			int hash = 17;
			foreach ( char c in path.ToUpperInvariant() )
				hash = unchecked( hash * 31 + c );
			return hash;
		}

		/// <summary>
		/// The backslash swap is used only to find the folder, and RollingLogFile still receives
		/// mFileName unchanged; a bare file name yields an empty folder, so none is created.
		/// </summary>
		private void InitializeLogFile()
		{
			// Callers name Windows paths; the separator of this platform finds their folder.
			string directoryName = Path.GetDirectoryName( mFileName.Replace( '\\', Path.DirectorySeparatorChar ) );
			if ( directoryName.Length > 0 && !Directory.Exists( directoryName ) )
				Directory.CreateDirectory( directoryName );

			mLogFile = new RollingLogFile( mFileName );

			// Each attribute below follows one pattern: a bad value is rethrown when
			// throwExceptions is set, otherwise it is reported and the RollingLogFile default is
			// kept.
			if ( Attributes.ContainsKey( "autoFlush" ) )
			{
				try
				{
					mLogFile.AutoFlush = Convert.ToBoolean( Attributes[ "autoFlush" ] );
				}
				catch( Exception )
				{
                    if (mThrowExceptions)
						throw;
                    Console.Error.WriteLine("Ignoring invalid trace autoflush value: " + Attributes["autoFlush"]);
				}
			}

			if ( Attributes.ContainsKey( "maxFileCount" ) )
			{
				try
				{
					mLogFile.MaxFileCount = Convert.ToInt32( Attributes[ "maxFileCount" ] );
				}
				catch( Exception )
				{
					if ( mThrowExceptions )
						throw;
					Console.Error.WriteLine( "Ignoring invalid trace maxFileCount value: " + Attributes[ "maxFileCount" ] );
				}
			}

			if ( Attributes.ContainsKey( "maxTotalSizeInBytes" ) )
			{
				try
				{
					// Parsed as Int32, so the largest accepted total is 2147483647 bytes, about 2
					// GB; a larger number fails conversion.
					mLogFile.MaxTotalSizeInBytes = Convert.ToInt32( Attributes[ "maxTotalSizeInBytes" ] );
				}
				catch( Exception )
				{
					if ( mThrowExceptions )
						throw;
					Console.Error.WriteLine( "Ignoring invalid trace maxTotalSizeInBytes value: " + Attributes[ "maxTotalSizeInBytes" ] );
				}
			}

			if ( Attributes.ContainsKey( "rolledFileNameFormat" ) )
			{
				try
				{
					mLogFile.RolledFileNameFormat = Attributes[ "rolledFileNameFormat" ];
				}
				catch( Exception )
				{
					if ( mThrowExceptions )
						throw;
					Console.Error.WriteLine( "Ignoring invalid trace rolledFileNameFormat value: " + Attributes[ "rolledFileNameFormat" ] );
				}
			}

			if ( Attributes.ContainsKey( "elementDelimiter" ) )
			{
				try
				{
					mLogFile.ElementDelimiter = Attributes[ "elementDelimiter" ];
				}
				catch( Exception )
				{
					if ( mThrowExceptions )
						throw;
					Console.Error.WriteLine( "Ignoring invalid trace elementDelimiter value: " + Attributes[ "elementDelimiter" ] );
				}
			}

			if ( Attributes.ContainsKey( "elementDelimiterReplacement" ) )
			{
				try
				{
					mLogFile.ElementDelimiterReplacement = Attributes[ "elementDelimiterReplacement" ];
				}
				catch( Exception )
				{
					if ( mThrowExceptions )
						throw;
					Console.Error.WriteLine( "Ignoring invalid trace elementDelimiterReplacement value: " + Attributes[ "elementDelimiterReplacement" ] );
				}
			}

			if ( Attributes.ContainsKey( "lineDelimiterReplacement" ) )
			{
				try
				{
					mLogFile.LineDelimiterReplacement = Attributes[ "lineDelimiterReplacement" ];
				}
				catch( Exception )
				{
					if ( mThrowExceptions )
						throw;
					Console.Error.WriteLine( "Ignoring invalid trace lineDelimiterReplacement value: " + Attributes[ "lineDelimiterReplacement" ] );
				}
			}
		}

		private void WriteLine( LogEntry logEntry )
		{
			// Queued only; FlushFileQueueToLog writes it later on the worker thread.
			mFileQueue.Enqueue( logEntry );

			// if the thread is not running, start a new thread
			if ( mLogThreadStopped.WaitOne( 0, true ) )
			{
				// Restart path: the worker set mLogThreadStopped when it went idle, and both
				// events are reset before a new worker is queued so the next call sees one
				// running.
				mStopLogThread.Reset();
				mLogThreadStopped.Reset();
				ThreadPool.QueueUserWorkItem( new WaitCallback( LogThread ) );
			}
		}

		private void LogThread( object stateInfo )
		{
			// The loop runs while done is true; each pass flushes once and then sleeps one second.
			bool done = true;
			
			try
			{
				while ( done )
				{
					try
					{
						// FlushQueue returns false once the idle count has reached 30, roughly 30
						// seconds without entries.
						done = FlushQueue();

						// if not asked to stop and still active, wait 1 second
						if ( !mStopLogThread.WaitOne( 0, true ) && done )
							Thread.Sleep( 1000 );
						else
							done = false;
					}
					catch( ThreadAbortException )
					{
						// An aborted pool thread leaves the loop quietly.
						done = false;
					}
					catch
					{
						done = false;
						if ( mThrowExceptions )
							throw;
					}
				}

				// Signals WriteLine and Shutdown that no worker is running.
				mLogThreadStopped.Set();
			}
			catch( Exception e )
			{
				if ( mThrowExceptions )
					throw;
				Console.Error.WriteLine( "Error flushing log queue: " + e.ToString() );
			}
		}

		private bool FlushQueue()
		{
			bool done = true;
			int flushCount = 0;

			// The mutex is held across the whole drain so another listener on the same file cannot
			// interleave its lines; it is released and closed even when writing throws.
			Mutex mutex = GetLockedMutexOnString( mMutexName );
			try
			{
				flushCount = FlushFileQueueToLog();
			}
			finally
			{
				mutex.ReleaseMutex();
				mutex.Close();
			}

			// nothing flushed this time and nothing flushed in recent memory
			if ( flushCount == 0 && mNothingLoggedInARowCount >= 30 )
			{
				// Idle counting: after a write the count is 0, each empty pass adds one, and the
				// pass that finds it at 30 stops the worker.
				done = false;
			}
				// nothing flushed this time but something flushed recently, so just track how long we've been idle
			else if ( flushCount == 0 )
			{
				mNothingLoggedInARowCount++;
			}
				// if something was flushed, reset the nothing count
			else
			{
				mNothingLoggedInARowCount = 0;
			}

			return done;
		}

		/// <summary>
		/// waits on a named mutex.
		/// </summary>
		/// <param name="mutexName">"global\name"</param>
		private Mutex GetLockedMutexOnString( string mutexName )
		{
			Mutex mutex = null;
			try
			{
				bool createdNew = false;
				// Opens the named mutex, or creates it, without taking ownership; the wait below
				// acquires it.
				mutex = new Mutex( createdNew, mutexName );
			}
			catch
			{
				// A failure to open or create pauses one second before rethrowing to the worker
				// loop.
				Thread.Sleep( 1000 );
				throw;
			}

			try
			{
				bool exitContext = true;
				// Waits up to 3000 ms for another holder to release the file; on timeout the mutex
				// is closed and ApplicationException propagates.
				if ( !mutex.WaitOne( 3000, exitContext ) )
					throw new ApplicationException( "Failed to acquire mutex: '" + mutexName + "'" );
			}
			catch
			{
				if ( mutex != null )
					mutex.Close();
				throw;
			}
			return mutex;
		}

		private int FlushFileQueueToLog()
		{
			int flushCount = 0;

			// The file is opened only when there is something to write, so idle passes leave the
			// disk untouched.
			if ( mFileQueue.Count > 0)
			{
				try
				{
					// open the log file
					mLogFile.Open();

					// write all messages to the current file
					while( mFileQueue.Count > 0 )
					{
						// Entries enqueued during the drain are written in the same pass.
						LogEntry logEntry = (LogEntry)mFileQueue.Dequeue();
						
						try
						{	
							mLogFile.WriteLine( logEntry );
						}
						catch
						{
							// The failing entry is already dequeued and is not retried; entries
							// behind it stay queued for the next pass.
							Console.Error.WriteLine( "Error writing logEntry: " + logEntry.ToString() );
							throw;
						}

						flushCount++;
					}
				}
				catch( Exception exception )
				{
					if ( mThrowExceptions )
						throw;
					Console.Error.WriteLine("Error writing to log: " + exception.ToString() );
				}
				finally
				{
					// close the log file
					mLogFile.Close();
				}
			}

			return flushCount;
		}

		/// <summary>
		/// Hooked in Initialize, so this runs at process exit only if at least one trace call
		/// happened.
		/// </summary>
		public void OnProcessExit(object sender, EventArgs e)
		{
			Shutdown();
		}

		public void Shutdown()
		{
			try
			{
				// Holding mSyncRoot keeps trace calls out while the last entries are flushed and
				// the queue is dropped.
				lock( mSyncRoot )
				{
					// unregister from ProcessExit event
					try
					{
						// Unhooking with a new delegate works because delegates for the same
						// method on the same instance compare equal.
						AppDomain.CurrentDomain.ProcessExit -= new EventHandler( OnProcessExit );
					}
					catch( Exception e )
					{	
						if ( mThrowExceptions )
							throw;
						Console.Error.WriteLine( "Error unregistering for ProcessExit event: " + e.ToString() );
					}

					// flush remaining logs on the queue
					try
					{
						// The final flush runs on the calling thread under the file mutex, so
						// queued entries are written even when the worker is idle.
						FlushQueue();
					}
					catch( Exception e )
					{	
						if ( mThrowExceptions )
							throw;
						Console.Error.WriteLine( "Error flushing queue on shutdown: " + e.ToString() );
					}

					// stop the thread and wait until it's done
					try
					{
						mStopLogThread.Set();

						WaitHandle[] events = new WaitHandle[] { mLogThreadStopped };
						bool waitAll = true;
						// If the worker has already stopped, mLogThreadStopped is set and the wait
						// returns at once; otherwise it allows 3000 ms.
						if ( !WaitHandle.WaitAll( events, 3000, waitAll ) )
							Console.Error.WriteLine( "Failed to stop log thread" );
					}
					catch( Exception e )
					{	
						if ( mThrowExceptions )
							throw;
						Console.Error.WriteLine( "Error stopping log thread: " + e.ToString() );
					}

					// clear the queue
					mFileQueue.Clear();
					// The queue is dropped here, so entries traced after Shutdown cannot be
					// queued.
					mFileQueue = null;
				}
			}
			catch( Exception e )
			{
				if ( mThrowExceptions )
					throw;
				Console.Error.WriteLine( "Error shutting down logging: " + e.ToString() );
			}
		}
	}
}
