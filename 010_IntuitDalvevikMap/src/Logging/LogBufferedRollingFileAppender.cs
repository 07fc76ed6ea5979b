using System;
using System.IO;
using System.Text;
using System.Threading;
using log4net.Appender;

namespace Intuit.Dalvevik.Map.Logging
{
	/// <summary>
	/// An appender that buffers log events before writing to the log file.
	/// </summary>
	/// <remarks>The buffering behavior is controlled by two parameters:
	/// <ul>
	/// <li>bufferSize: Specifies the size of the buffer. If size of the buffer exceeds this number, events will be flushed immediately.</li>
	/// <li>bufferTime: Specifies time span of the buffer. If least recent buffered log event is older than the span, events will be flushed immediately.</li>
	/// </ul>
	/// 
	/// If this appender is unable to log to the regular file, the backup history is logged to a backup file with filename 
	/// logfilename.backup.yyyyMMddHHmmssffff.log
	/// </remarks>
	public class LogBufferedRollingFileAppender : RollingFileAppender
	{
		/// <summary>Default buffer size. Events are flushed if buffer holds more then this number of events.</summary>
		protected const int DefaultBufferSize = 1024 * 16;

		/// <summary>Default buffer time. Events are flushed if least recent event in buffer is older then this time span.</summary>
		protected const int DefaultBufferTime = 60 * 10;
		
		/// <summary>Buffer size.</summary>
		protected int mBufferSize = DefaultBufferSize; // max allowed size
		
		/// <summary>Buffer time.</summary>
		protected int mBufferTime = DefaultBufferTime; // max allowed interval
		
		/// <summary>
		/// Construct a LogBufferedRollingFileAppender.
		/// </summary>
		public LogBufferedRollingFileAppender()
			: base()
		{
		    // The constructor sets the buffering lock so it applies even if ActivateOptions is
		    // never called.
		    this.LockingModel = new LogBufferingLock();
		}
		
	    /// <summary>Get the buffer size.</summary>
		virtual public int BufferSize
		{
			get
			{
				return this.mBufferSize;
			}
			
		    set
			{
			    // The limit is compared with the buffered byte count, default 16 * 1024 = 16384. A
			    // value of 0 means any non-empty buffer is dumped at the next check.
			    this.mBufferSize = value;
			    if (this.mBufferSize < 0)
			    {
			        this.mBufferSize = 0;
			    }
			}
		}
		
		/// <summary>Get the buffer time.</summary>
		virtual public int BufferTime
		{
			get
			{
				return mBufferTime;
			}
			
		    set
			{
			    // The value is in seconds, default 600 (ten minutes); it is also the timer period
			    // in milliseconds times 1000.
			    this.mBufferTime = value;
			    if (this.mBufferTime < 0)
			    {
			        this.mBufferTime = 0;
			    }
			}
		}
		
		/// <summary>
		/// Activates the options and makes sure the buffering locking model is used.
		/// </summary>
		/// <remarks>This method is called by the log4net configurator.</remarks>
		/// <see cref="log4net.Appender.FileAppender.ActivateOptions()">
		/// </see>
		public override void ActivateOptions()
		{
			// A locking model set by configuration is replaced, because the buffering depends on
			// this one.
			if (this.LockingModel == null || !(this.LockingModel is LogBufferingLock))
			{
			    this.LockingModel = new LogBufferingLock();
			}
			base.ActivateOptions();
		}
		
		/// <summary>
		/// Locking implementation that buffers events.
		/// </summary>
		/// <remarks>This implementation is sub-class of ActivelyLocking model. It tries to get lock on the underlying file as often as possible.</remarks>
		public class LogBufferingLock : LockingModelBase
		{
		    /// <summary>Buffer stream</summary>
		    private MemoryStream mBufferStream = new MemoryStream();
	        
		    /// <summary>History of backups.</summary>
		    private MemoryStream mBackupHistory = new MemoryStream();
	        
		    /// <summary>Time stamp of least recentlog event in buffer.</summary>
		    private DateTime mFirstQueuedMessageTimestamp = DateTime.MaxValue;
	        
		    /// <summary>File name that is to be locked.</summary>
		    private string mFileName;
	        
		    /// <summary>Should we append to the file?</summary>
		    private bool mAppend;
	        
		    /// <summary>The underlying lock object.</summary>
		    private Stream mStream;

		    /// <summary>Timer that controls buffer flush.</summary>
		    private Timer mTimer;

		    /// <summary>
		    /// Open the file.
		    /// </summary>
		    /// <param name="filename">The filename to use.</param>
		    /// <param name="append">The append flag.</param>
		    /// <param name="encoding">The encoding to use.</param>
		    public override void OpenFile(string filename, bool append, System.Text.Encoding encoding)
		    {
		        // The file is not opened here; AcquireLock opens it lazily. This Timer constructor
		        // leaves the timer unscheduled until StartTimer.
		        this.mFileName = filename;
		        this.mAppend = append;
		        this.mTimer = new Timer(new TimerCallback(AttemptFlush));
		    }

		    /// <summary>
		    /// Close the file.
		    /// </summary>
		    public override void CloseFile()
		    {
		        // On close, any events still buffered go to a backup file, not to the main log.
		        DumpToBackupFile();
		    }

		    /// <summary>
		    /// Nothing to prepare: the file is opened by OpenFile.
		    /// </summary>
		    public override void ActivateOptions()
		    {
		    }

		    /// <summary>
		    /// The appender is closing: nothing is held beyond what CloseFile wrote out.
		    /// </summary>
		    public override void OnClose()
		    {
		    }

		    /// <summary>
		    /// Acquire the lock.
		    /// </summary>
		    /// <remarks>This method returns a MemoryStream if the exclusive lock cannot be obtained.</remarks>
		    /// <returns>The <see cref="Stream" /> that was obtained.</returns>
		    public override Stream AcquireLock()
		    {
		        // ReleaseLock closes and clears the stream, so the file is reopened on every write
		        // cycle. Other processes can read it between writes because it is shared for
		        // reading.
		        if (this.mStream == null)
		        {
		            try
		            {
		                using (CurrentAppender.SecurityContext.Impersonate(this))
		                {
		                    // Try to open the file.
		                    string directory = Path.GetDirectoryName(this.mFileName);
		                    if (!Directory.Exists(directory))
		                    {
		                        Directory.CreateDirectory(directory);
		                    }

		                    // The configured append flag is honored only for the first open.
		                    // mAppend is set true after that attempt, so later reopens append
		                    // instead of truncating earlier writes.
		                    FileMode fileMode = this.mAppend ? FileMode.Append : FileMode.Create;
		                    this.mStream = new FileStream(this.mFileName, fileMode, FileAccess.Write, FileShare.Read);
		                }
		            }
		            catch (System.Exception e)
		            {
		                BaseLogManager.InternalLogError("Unable to acquire lock on file " + this.mFileName + ".", e);
		            }
		            // Only try to open once. If this fails once, let it fail after attempting to write it out to a file.
		            this.mAppend = true;
		        }

		        // When the file cannot be opened, events go to the memory buffer. The first
		        // buffered event records its time and starts the timer that retries the open.
		        if (this.mStream == null)
		        {
		            if (this.mFirstQueuedMessageTimestamp == DateTime.MaxValue)
		            {
		                this.mFirstQueuedMessageTimestamp = DateTime.Now;
		                this.StartTimer();
		            }
		            this.DumpToBackupFileIfThresholdReached();
		            return this.mBufferStream;
		        }

		        // First flush the backup history if necessary.
		        if (this.mBackupHistory.Length > 0)
		        {
		            // Backup history is written before the buffered events, so the notes about
		            // failed writes come ahead of the events that were recovered.
		            this.mBackupHistory.WriteTo(this.mStream);
		            this.mBackupHistory.SetLength(0);
		        }
		        
		        // Then flush the buffered stream.
		        if (this.mBufferStream.Length > 0)
		        {
		            this.mBufferStream.WriteTo(this.mStream);
		            this.mBufferStream.SetLength(0);
		        }
		        
		        // Reset
		        this.mFirstQueuedMessageTimestamp = DateTime.MaxValue;
		        // Once everything is flushed, the timer stops; the next open failure starts it
		        // again.
		        this.StopTimer();
		        
		        return this.mStream;
		    }
		    
		    /// <summary>
		    /// Release the lock on the underlying file.
		    /// </summary>
		    public override void ReleaseLock()
		    {
		        using (CurrentAppender.SecurityContext.Impersonate(this))
		        {
		            // The threshold check runs even when the file was open, which covers writes
		            // made while it could not be opened.
		            this.DumpToBackupFileIfThresholdReached();
		            if (this.mStream != null)
		            {
		                this.mStream.Close();
		            }
		            this.mStream = null;
		        }
		    }
		    
		    /// <summary>Flush the buffer if buffer time or buffer size exceeds threshold. Otherwise, don't do anything.</summary>
		    protected virtual void DumpToBackupFileIfThresholdReached()
		    {
		        if (this.mBufferStream.Length == 0)
		        {
		            // buffer is empty. no need to do anything further.
		            return ;
		        }
		        // Without a LogBufferedRollingFileAppender there are no thresholds, so nothing is
		        // dumped.
		        LogBufferedRollingFileAppender appender = CurrentAppender as LogBufferedRollingFileAppender;
		        if (appender == null)
		        {
		            return ;
		        }

		        // The buffer is dumped once it holds more bytes than BufferSize, or once its first
		        // event is older than BufferTime. With 600 s, an event queued at 10:00:00 is
		        // dumped at the first check after 10:10:00. The MaxValue sentinel never counts as
		        // old.
		        if (this.mBufferStream.Length > appender.BufferSize || this.mFirstQueuedMessageTimestamp.CompareTo(DateTime.Now.AddSeconds(-appender.BufferTime)) < 0)
		        {
		            this.DumpToBackupFile();
		        }
		    }
		    
		    /// <summary>Flush the buffer irrespective of size or time.</summary>
		    protected virtual void DumpToBackupFile()
		    {
		        // Don't create the file if nothing in the buffer.
		        if (this.mBufferStream.Length == 0)
		        {
		            return ;
		        }
		        LogBufferedRollingFileAppender appender = CurrentAppender as LogBufferedRollingFileAppender;
		        if (appender == null)
		        {
		            return ;
		        }

		        // The backup name is "<log file>.backup.<yyyyMMddHHmmssffff>.log". "Log" is used
		        // when no file name is set.
		        string filename = this.mFileName;
		        if (String.IsNullOrEmpty(filename))
		        {
		            filename = "Log";
		        }
		        filename = filename + ".backup." + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".log";
		        
		        StreamWriter writer = null;
		        try
		        {
		            // The writer is never disposed, because that would close mBackupHistory. Its
		            // lines are written at the head of the main file once an open succeeds.
		            writer = new StreamWriter(this.mBackupHistory);
		            writer.WriteLine("Could not write to rolling log file " + this.mFileName + ". Attempting to save events to backup file " + filename + ".");
		        }
		        catch (System.Exception e)
		        {
		            BaseLogManager.InternalLogError("Unable to record backup history.", e);
		        }
		        
		        // Create backup file.
		        Stream backupStream = null;
		        try
		        {
		            using (CurrentAppender.SecurityContext.Impersonate(this))
		            {
		                // Append mode keeps both sets of events if two dumps produce the same
		                // timestamped name.
		                backupStream = new FileStream(filename, FileMode.Append, FileAccess.Write, FileShare.Read);
		                try
		                {
		                    // The buffer is cleared below whether or not this write succeeded; on
		                    // failure only the history note remains.
		                    this.mBufferStream.WriteTo(backupStream);
		                }
		                finally
		                {
		                    backupStream.Close();
		                }
		                if (writer != null)
		                {
		                    writer.WriteLine("Successfully saved events to " + filename + ".");
		                }
		            }
		        }
		        catch (System.Exception e)
		        {
		            BaseLogManager.InternalLogError("Unable to acquire lock on backup file " + filename + ".", e);
		            // No backup file actually created. 
		            if (writer != null)
		            {
		                writer.WriteLine("Failed to save events to backup file " + filename + ".");
		            }
		        }

		        if (writer != null)
		        {
		            // The writer is never closed, so without this flush its text stays in the
		            // writer and never reaches mBackupHistory.
		            writer.Flush();
		        }
		        
		        // Finally, clear out the buffer. On the memory stream, this is the best and safest way to clear it out.
		        this.mBufferStream.SetLength(0);
		        
		        // Reset
		        this.mFirstQueuedMessageTimestamp = DateTime.MaxValue;

		        // Truncate backup history if it's too big.
		        if (this.mBackupHistory.Length > 16834)
		        {
		            // Over 16834 bytes, the oldest 8192 bytes are dropped; for example 17000 bytes
		            // leaves 8808.
		            byte[] currHistory = this.mBackupHistory.ToArray();
		            this.mBackupHistory.SetLength(0);
		            this.mBackupHistory.Write(currHistory, 1024 * 8, currHistory.Length - 1024 * 8);
		        }
		    }

		    /// <summary>
		    /// Start the timer.
		    /// </summary>
		    protected void StartTimer()
		    {
		        LogBufferedRollingFileAppender appender = CurrentAppender as LogBufferedRollingFileAppender;
		        // BufferTime is in seconds and Timer wants milliseconds, so the default 600 gives
		        // 600000 ms for both delay and period.
		        mTimer.Change(appender.BufferTime * 1000, appender.BufferTime * 1000);
		    }
		    
		    /// <summary>
		    /// Stop the timer.
		    /// </summary>
		    protected void StopTimer()
		    {
		        // -1 (Timeout.Infinite) disables both the due time and the period.
		        mTimer.Change(-1, -1);
		    }
		    
		    /// <summary>
		    /// Attempt to flush the buffer by trying to get a lock on the buffer.
		    /// </summary>
		    /// <param name="stateInfo">state - not used</param>
		    /// <see cref="AcquireLock"></see>
		    /// <see cref="ReleaseLock"></see>
		    protected void AttemptFlush(object stateInfo)
		    {
		        // The callback runs on a thread-pool thread; locking the appender keeps it from
		        // running at the same time as log4net's appends, which take the same lock.
		        lock (CurrentAppender)
		        {
		            try
		            {
		                try
		                {
		                    // Acquire followed by Release reopens the file, moves the buffered
		                    // data into it and closes it again. If the open still fails, the
		                    // buffer only gets the threshold check.
		                    AcquireLock();
		                }
		                finally
		                {
		                    ReleaseLock();
		                }
		            }
		            catch (System.Exception e)
		            {
		                BaseLogManager.InternalLogError("Unable to flush buffered events to file " + this.mFileName + ".", e);
		            }
		        }
		    }
		}
	}
}
