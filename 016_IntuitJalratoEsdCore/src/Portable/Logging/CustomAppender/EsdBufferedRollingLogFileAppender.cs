using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;
using log4net;
using log4net.Core;
using log4net.Appender;
using System.Security.AccessControl;
using System.Security.Principal;


namespace Intuit.Jalrato.Esd.Core.Portable.Logging.CustomAppender
{
    /// <summary>
    /// A configurable file based logger that implements an internal buffer to limit the number of times actual file I/O is performed.
    /// </summary>
    public class EsdBufferedRollingLogFileAppender : RollingFileAppender
    {
        /// <summary>
        /// The default buffer size.
        /// </summary>
        protected const int DefaultBufferSize = 16384;

        /// <summary>
        /// The default buffer time.
        /// </summary>
        protected const int DefaultBufferTime = 600;

        /// <summary>
        /// Hold the value for the Buffer Size
        /// </summary>
        protected int mBufferSize = DefaultBufferSize; 

        /// <summary>
        /// Hold the value for the Buffer time
        /// </summary>
        protected int mBufferTime = DefaultBufferTime; 

        /// <summary>
        /// The locking model is set here so it is in place before ActivateOptions opens the file
        /// through it.
        /// </summary>
        public EsdBufferedRollingLogFileAppender()
        {
            LockingModel = new EsdBufferingLock();
        }

        /// <summary>
        /// The buffer size threshold in bytes.
        /// </summary>
        public virtual int BufferSize
        {
            get
            {
                return mBufferSize;
            }
            set
            {
                mBufferSize = value;
                // A negative size is clamped to 0. With 0, any buffered byte exceeds the
                // threshold, so the buffer is dumped at the next check.
                if (mBufferSize < 0)
                {
                    mBufferSize = 0;
                }
            }
        }

        /// <summary>
        /// The buffer time threshold in seconds.
        /// </summary>
        public virtual int BufferTime
        {
            get 
            {
                return mBufferTime;
            }
            set
            {  
                mBufferTime = value;
                // A negative time is clamped to 0. With 0, the first queued message already counts
                // as old, so the next check dumps it.
                if (mBufferTime < 0)
                {
                    mBufferTime = 0;
                }
            }
        }

        /// <summary>
        /// Activate options.
        /// </summary>
        public override void ActivateOptions()
        {
            base.ActivateOptions();
            // This runs after the base call, so a locking model supplied by the configuration is
            // used for the first open and replaced afterwards.
            if (LockingModel == null || !(LockingModel is EsdBufferingLock))
            {
                LockingModel = new EsdBufferingLock();
            }
        }

        /// <summary>
        /// Locking model to handle the custom buffering process.
        /// </summary>
        public class EsdBufferingLock : LockingModelBase
        {
            /// <summary>
            /// Holds events written while the log file cannot be opened.
            /// </summary>
            private MemoryStream mBufferStream = new MemoryStream();
            /// <summary>
            /// Holds notes about backup attempts. They are written at the head of the log file the
            /// next time it opens.
            /// </summary>
            private MemoryStream mBackupHistory = new MemoryStream();
            private string mFileName;
            private bool mAppend;
            private Stream mStream;
            /// <summary>
            /// DateTime.MaxValue means nothing is queued, so the time threshold can never be
            /// reached.
            /// </summary>
            private DateTime mFirstQueuedMessageTimestamp = DateTime.MaxValue;
            private Timer mTimer;

            /// <summary>
            /// Prepares to open the file when the first message is logged.
            /// </summary>
            /// <param name="filename">Name of the file </param>
            /// <param name="append">Should append? </param>
            /// <param name="encoding">The encode </param>
            public override void OpenFile(string filename, bool append, Encoding encoding)
            {
                // Nothing is opened here; AcquireLock opens the file on each write.
                mFileName = filename;
                mAppend = append;
                // The timer is created stopped and runs only while events are buffered.
                mTimer = new Timer(new TimerCallback(AttemptFlush));
            }

            /// <summary>
            /// This method flushes any buffered messages.
            /// </summary>
            public override void CloseFile()
            {
                //Make sure any buffered messages are dumped before closing.
                DumpToBackupFile();
            }

            /// <summary>
            /// This method first tries to open the file, then returns either a handle
            /// to the opened file, or the internal buffer stream if the open fails.
            /// </summary>
            /// <returns></returns>
            public override Stream AcquireLock()
            {
                if (mStream == null)
                {
                    try
                    {
                        //Open the file within the appender's security context.
                        using (CurrentAppender.SecurityContext.Impersonate(this))
                        {
                            string directory = Path.GetDirectoryName(mFileName);
                            if (!Directory.Exists(directory))
                            {
                                Directory.CreateDirectory(directory);
                            }
                            FileMode fileMode = mAppend ? FileMode.Append : FileMode.Create;
                            // FileShare.Read lets other processes read the log while it is open
                            // for writing.
                            mStream = new FileStream(mFileName, fileMode, FileAccess.Write, FileShare.Read);
                        }
                    }
                    catch (Exception exception)
                    {                                     
                        Console.Error.WriteLine(exception.Message);
                    }
                    //Maintain state that log has been opened at least once from within this process.
                    //Later opens append to the log.
                    mAppend = true;
                }
                //If the open was not able to happen, return the underlying memory stream
                if (mStream == null)
                {
                    //If this is the first record, start the timer thread
                    if (mFirstQueuedMessageTimestamp == DateTime.MaxValue)
                    {
                        // The first buffered event's time drives the time threshold and starts the
                        // retry timer.
                        mFirstQueuedMessageTimestamp = DateTime.Now;
                        StartTimer();
                    }

                    //Check the buffer against the size and timer thresholds, just to make sure it's not time
                    DumpToBackupFileIfThresholdReached();

                    return mBufferStream;
                }
                //Otherwise, the stream is open and messages can be written.
                //Dump out any past buffer first.
                if (mBackupHistory.Length > 0)
                {
                    // Backup notes go out before the buffered events, so the status lines come
                    // ahead of the events they describe.
                    mBackupHistory.WriteTo(mStream);
                    mBackupHistory.SetLength(0);
                }
                if (mBufferStream.Length > 0)
                {
                    mBufferStream.WriteTo(mStream);
                    mBufferStream.SetLength(0);
                }

                //Reset the state for first record and timer.
                mFirstQueuedMessageTimestamp = DateTime.MaxValue;
                StopTimer();

                return mStream;
            }

            /// <summary>
            /// For this class, this means closing the stream.  
            /// A new file stream will be opened on the next attempt.
            /// </summary>
            public override void ReleaseLock()
            {
                // The file is closed after every write and reopened on the next one, which is what
                // lets a later write succeed after a failed open.
                using (CurrentAppender.SecurityContext.Impersonate(this))
                {
                    DumpToBackupFileIfThresholdReached();

                    if (mStream != null)
                    {
                        mStream.Close();
                    }
                    mStream = null;
                }
            }

            /// <summary>
            /// This method checks whether the current request should cause all buffered information to be dumped to disk.
            /// A file dump happens when either the size or time thresholds are met.
            /// </summary>
            protected virtual void DumpToBackupFileIfThresholdReached()
            {
                //Return immediately when there isn't anything to dump.
                if (mBufferStream.Length == 0)
                {
                    return;
                }

                EsdBufferedRollingLogFileAppender appender = CurrentAppender as EsdBufferedRollingLogFileAppender;
                if (appender == null)
                {
                    return;
                }

                // With BufferSize 2048 and BufferTime 20, a dump happens once more than 2048 bytes
                // are queued or the first event was queued over 20 seconds ago.
                if (
                    mBufferStream.Length > appender.BufferSize     //Buffer size is above limit
                    || mFirstQueuedMessageTimestamp.CompareTo(DateTime.Now.AddSeconds(0 - appender.BufferTime)) < 0 //First message is older than the buffer limit 
                    )
                {
                    DumpToBackupFile();
                }
            }

            /// <summary>
            /// This method dumps the accumulated memory buffer to disk.
            /// </summary>
            protected virtual void DumpToBackupFile()
            {
                //Return immediately when there isn't anything to dump.
                if (mBufferStream.Length == 0)
                {
                    return;
                }

                EsdBufferedRollingLogFileAppender appender = CurrentAppender as EsdBufferedRollingLogFileAppender;
                if (appender == null)
                {
                    return;
                }

                //Build out a new log file name.
                string filePath = mFileName;
                if (string.IsNullOrEmpty(filePath))
                {
                    filePath = "Log";
                }
                // The timestamp goes down to ten-thousandths of a second, so each dump gets its
                // own backup file next to the log.
                filePath = filePath + ".backup." + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".log";
                StreamWriter streamWriter = null;
                try
                {
                    // The writer is never disposed, because disposing it would close
                    // mBackupHistory.
                    streamWriter = new StreamWriter(mBackupHistory);
                    streamWriter.AutoFlush = true;
                    streamWriter.WriteLine("Could not write to rolling log file " + mFileName + ". Attempting to save events to backup file " + filePath + ".");
                }
                catch(Exception exception)
                {
                    Console.WriteLine(exception.Message);
                    //ignore 
                }

                try
                {
                    using (CurrentAppender.SecurityContext.Impersonate(this))
                    {
                        using (FileStream stream = new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.Read))
                        {
                            mBufferStream.WriteTo(stream);
                        }
                        if (streamWriter != null)
                        {
                            streamWriter.WriteLine("Successfully saved events to " + filePath + ".");
                        }
                    }
                }
                catch(Exception exception)
                {
                    Console.WriteLine(exception.Message);
                    if (streamWriter != null)
                    {
                        streamWriter.WriteLine("Failed to save events to backup file " + filePath + ".");
                    }
                    //ignore
                }

                //Cleanup
                mBufferStream.SetLength(0);
                // The buffer is cleared even when the backup write failed, so those events are
                // dropped and not retried.
                mFirstQueuedMessageTimestamp = DateTime.MaxValue;

                //Make sure our backup history doesn't get too big by cutting off the oldest messages
                if (mBackupHistory.Length > 16384 + 450)
                {
                    //Drop the oldest 8192 bytes of the history.
                    var bytes = mBackupHistory.ToArray();
                    // Example: history of 16,900 bytes exceeds the 16,834 limit; the oldest 8,192
                    // go and 8,708 remain. The cut can fall in the middle of a line.
                    mBackupHistory.SetLength(0);
                    mBackupHistory.Write(bytes, 8192, bytes.Length - 8192);
                }             
            }

            /// <summary>
            /// Start the timer thread
            /// </summary>
            protected void StartTimer()
            {
                EsdBufferedRollingLogFileAppender appender = CurrentAppender as EsdBufferedRollingLogFileAppender;
                // BufferTime is in seconds and the timer wants milliseconds; the same value as the
                // period repeats the attempt until a flush succeeds.
                mTimer.Change(appender.BufferTime * 1000, appender.BufferTime *1000);
            }

            /// <summary>
            /// Stop the timer thread
            /// </summary>
            protected void StopTimer()
            {
                // -1 is Timeout.Infinite, which disables both the first call and the repeats.
                mTimer.Change(-1, -1);
            }

            /// <summary>
            /// Routinely called by the timer thread to open and force a flush.
            /// </summary>
            /// <param name="stateInfo"></param>
            protected void AttemptFlush(Object stateInfo)
            {
                // Opening and releasing at once writes the buffer to the log if the file can now
                // be opened, or dumps it to a backup once a threshold has passed.
                // The appender serialises its writes on itself, so the timer takes the same lock.
                lock (CurrentAppender)
                {
                    AcquireLock();
                    ReleaseLock();
                }
            }

            /// <summary>
            /// Empty implementation, done because we need to override this method
            /// to make it safe for this LockingModel to be used without it being
            /// attached to a specific FileAppender.  Otherwise we get a
            /// Null-pointer exception if it is used without being attached to any 
            /// FileAppender.
            /// </summary>
            public override void ActivateOptions()
            {
            }

            public override void OnClose()
            {
            }
        }
    }
}
