namespace Intuit.Jalrato.Foundations.PrimarySpecific.Logging.CustomAppender
{
    using global::System;
    using global::log4net.Appender;
    using global::log4net.Core;

    /// <summary>
    /// A rolling file appender that writes through a buffer: the file is flushed once BufferSize
    /// characters are waiting or BufferTime seconds have passed since the last flush, and when
    /// the appender closes. With the defaults (0 and 0) every event is flushed at once.
    /// </summary>
    internal class SpcfBufferedRollingFileAppender : RollingFileAppender
    {
        private int mPending = 0;
        private DateTime mLastFlush = DateTime.UtcNow;

        public SpcfBufferedRollingFileAppender()
        {
            ImmediateFlush = false;
        }

        /// <summary>Characters to hold before the file is flushed.</summary>
        public int BufferSize { get; set; }

        /// <summary>Seconds after which waiting events are flushed.</summary>
        public int BufferTime { get; set; }

        protected override void Append(LoggingEvent loggingEvent)
        {
            mPending += loggingEvent.RenderedMessage == null ? 0 : loggingEvent.RenderedMessage.Length;
            // The file appender flushes after writing, while it holds the file, when
            // ImmediateFlush is set.
            ImmediateFlush = mPending >= BufferSize || (DateTime.UtcNow - mLastFlush).TotalSeconds >= BufferTime;
            base.Append(loggingEvent);
            if (ImmediateFlush)
            {
                mPending = 0;
                mLastFlush = DateTime.UtcNow;
            }
        }

        protected override void Append(LoggingEvent[] loggingEvents)
        {
            foreach (LoggingEvent e in loggingEvents)
            {
                Append(e);
            }
        }
    }
}
