using System;
using System.Threading;
 
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Threading;
namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Threading
{
    #region SpcfThreadImpl class
 
    /// <summary>
    /// Internal representation of SpcfThread.
    /// Corresponds to Threads.Thread in .NET.
    /// </summary>
    internal class SpcfThreadImpl : SpcfThread
    {
        #region Public API
 
        /// <summary>
        /// Creates an SpcfThreadImpl but doesn't initialize the runnableObject.
        /// </summary>
        public SpcfThreadImpl()
        {
        }
 
        /// <summary>
        /// Constructs an SpcfThreadImpl instance for main() handling.
        /// </summary>
        public SpcfThreadImpl(ISpcfRunnable runnableObject)
        {
            // Creates the thread with the runnable but does not start it.
            Create(runnableObject);
        }
 
        /// <summary>
        /// Constructs an SpcfThreadImpl from the specific Thread type.
        /// </summary>
        public SpcfThreadImpl(Thread t)
        {
            // Wraps an existing thread, for example the current one. No runnable is stored here,
            // so ThreadProc is only used by threads this class created.
            SpcfParamValidator.CheckIsNotNull(t, "t");
            mThread = t;
        }
 
        /// <summary>
        /// Implicit Equals comparison from object. 
        /// If both thread have not been initialized, uses underlying reference compare.
        /// If either has not been initialized, they're not equal.
        /// If both are initialized return if their specific types are equal.
        /// </summary>
        public override bool Equals(object o)
        {
            SpcfThreadImpl impl = o as SpcfThreadImpl;
            if (impl != null)
            {
                if (mThread == null && impl.mThread == null)
                {
                    // Two wrappers that have no thread yet are equal only if they are the same
                    // object.
                    return base.Equals(o);
                }
                if (mThread != null && impl.mThread != null)
                {
                    return mThread.Equals(impl.mThread);
                }
            }
            return false;
        }
 
        /// <summary>
        /// Returns the underlying thread hashcode.
        /// </summary>
        public override int GetHashCode()
        {
            // Kept consistent with Equals: two wrappers of the same Thread give the same hash
            // code.
            if (mThread != null)
            {
                return mThread.GetHashCode();
            }
            return base.GetHashCode();
        }
 
        /// <summary>
        /// Starts a thread running with the specified runnableObject as the run callback.
        /// Throws if object cannot be started or run.
        /// If the runnableObject is null, throws SpcfIllegalArgumentException.
        /// If the thread has already been created, throws SpcfInvalidOperationException.
        /// </summary>
        public override void Start(ISpcfRunnable runnableObject)
        {
            Create(runnableObject);
            Start();
        }
 
        /// <summary>
        /// Returns a reasonable approximation of the specific thread.
        /// </summary>
        public Thread ToSpecific()
        {
            return mThread;
        }
        #endregion
 
        #region Spcf public operations
 
        /// <summary>
        /// Starts the thread running using its internal run callback.
        /// Throws if object cannot be started or run.
        /// If object hasn't been initialized throws SpcfInvalidOperationException.
        /// If the thread is already running, throws SpcfIllegalThreadStateException.
        /// </summary>
        public override void Start()
        {
            try
            {
                ObjectSemanticCheck();
                mThread.Start();
            }
            catch (ThreadStateException e)
            {
                throw new SpcfIllegalThreadStateException(e);
            }
        }
 
        /// <summary>
        /// Returns or sets the thread name.
        /// </summary>
        public override string Name
        {
            get
            {
                ObjectSemanticCheck();
                // A thread with no name is reported as an empty string, never null.
                return (mThread.Name == null) ? string.Empty : mThread.Name;
            }
            set
            {
                SpcfParamValidator.CheckIsNotNull(value, "name");
                try
                {
                    ObjectSemanticCheck();
                    mThread.Name = value;
                }
                catch (InvalidOperationException e)
                {
                    throw new SpcfInvalidOperationException(e);
                }
            }
        }
 
        /// <summary>
        /// Returns the thread's current state.
        /// </summary>
        public override SpcfThreadState ThreadState
        {
            get
            {
                ObjectSemanticCheck();
                // The states are checked in order: Unstarted, then wait or suspended, then stopped
                // or aborted. A thread that is in none of these is reported as Running.
                if ((mThread.ThreadState & System.Threading.ThreadState.Unstarted) == System.Threading.ThreadState.Unstarted)
                {
                    return SpcfThreadState.Initialized;
                }
                else if (((mThread.ThreadState & System.Threading.ThreadState.WaitSleepJoin) == System.Threading.ThreadState.WaitSleepJoin) ||
                          ((mThread.ThreadState & System.Threading.ThreadState.Suspended) == System.Threading.ThreadState.Suspended))
                {
                    return SpcfThreadState.Wait;
                }
                else if (((mThread.ThreadState & System.Threading.ThreadState.Stopped) == System.Threading.ThreadState.Stopped) ||
                          ((mThread.ThreadState & System.Threading.ThreadState.Aborted) == System.Threading.ThreadState.Aborted))
                {
                    return SpcfThreadState.Terminated;
                }
                return SpcfThreadState.Running;
            }
        }
 
        /// <summary>
        /// Returns or sets the specific priority of the thread.
        /// </summary>
        public override SpcfThreadPriority Priority
        {
            get
            {
                ObjectSemanticCheck();
                // The five .NET priority levels are reduced to three, so reading back a value set
                // on the raw Thread can give a different level.
                switch (mThread.Priority)
                {
                    case ThreadPriority.Lowest:
                    case ThreadPriority.BelowNormal:
                        return SpcfThreadPriority.Minimum;
 
                    case ThreadPriority.AboveNormal:
                    case ThreadPriority.Highest:
                        return SpcfThreadPriority.Maximum;
                    
                    case ThreadPriority.Normal:
                    default:
                        return SpcfThreadPriority.Normal;
                }
            }
            set
            {
                ObjectSemanticCheck();
                try
                {
                    if (value == SpcfThreadPriority.Minimum)
                    {
                        mThread.Priority = ThreadPriority.Lowest;
                    }
                    else if (value == SpcfThreadPriority.Maximum)
                    {
                        mThread.Priority = ThreadPriority.Highest;
                    }
                    else if (value == SpcfThreadPriority.Normal)
                    {
                        mThread.Priority = ThreadPriority.Normal;
                    }
                    else
                    {
                        throw new SpcfIllegalArgumentException("Unknown SpcfThreadPriority: " + value.ToString());
                    }
                }
                catch (ThreadStateException e)
                {
                    throw new SpcfIllegalThreadStateException("Thread has already terminated.", e);
                }
            }
        }
 
        /// <summary>
        /// Interrupts this thread, causing it to continue execution if it was blocked for
        /// any reason. 
        /// If the caller doesn't have privileges to interrupt the thread, throws SpcfSecurityException.
        /// </summary>
        public override void Interrupt()
        {
            ObjectSemanticCheck();
            try
            {
                mThread.Interrupt();
            }
            catch (System.Security.SecurityException e)
            {
                throw new SpcfSecurityException(e);
            }
        }
        #endregion
 
        #region ISpcfWaitCondition methods
 
        /// <summary>
        /// Blocks the calling thread until the thread terminates.
        /// </summary>
        public override bool Join()
        {
            ObjectSemanticCheck();
            return JoinImpl(Timeout.Infinite);
        }
 
        /// <summary>
        /// Blocks the calling thread until the thread terminates or
        /// the specified number of milliseconds passes.
        /// If this thread is not alive, throws SpcfIllegalThreadStateException.
        /// If this thread has been interrupted, throws SpcfThreadInterruptedException.
        /// If the specified time is negative, throws SpcfIllegalArgumentException.
        /// </summary>
        public override bool Join(int timeOut)
        {
            SpcfParamValidator.CheckIsNonNegative(timeOut, "timeOut");
            ObjectSemanticCheck();
            return JoinImpl(timeOut);
        }
 
        #endregion
 
        #region SpcfThread public API
 
        /// <summary>
        /// Returns or sets whether the thread is background thread.
        /// If the thread is initialized and has been started throws
        /// SpcfIllegalThreadStateException.  
        /// </summary>
        public override bool Background
        {
            get
            {
                ObjectSemanticCheck();
                return mThread.IsBackground;
            }
            set
            {
                ObjectSemanticCheck();
                try
                {
                    // The Initialized check throws before IsBackground is touched. This means the
                    // flag can only be set before the thread starts.
                    if (ThreadState != SpcfThreadState.Initialized)
                    {
                        throw new SpcfIllegalThreadStateException("The thread is already active.");
                    }
                    mThread.IsBackground = value;
                }
                catch (ThreadStateException e)
                {
                    throw new SpcfIllegalThreadStateException(e);
                }
                catch (System.Security.SecurityException e)
                {
                    throw new SpcfSecurityException(e);
                }
            }
        }
 
        /// <summary>
        /// Returns the id of this thread.
        /// </summary>
        public override long Id
        {
            get
            {
                ObjectSemanticCheck();
                return mThread.ManagedThreadId;
            }
        }
 
        #endregion
 
        #region SpcfThread protected API
 
        /// <summary>
        /// Sets the specific SpcfThreadUncaughtExceptionHandler as the default uncaught exception handler.
        /// </summary>
        protected override void DoSetUncaughtExceptionHandler(ISpcfThreadUncaughtExceptionHandler handler, bool default_only)
        {
            // With default_only set, an existing handler is kept. The handler field is static, so
            // it is shared by every thread.
            if (default_only && mUncaughtExceptionHandler != null)
            {
                return;
            }
            try
            {
                if (handler == null)
                {
                    // The event is subscribed only when the handler goes from null to set, and
                    // unsubscribed only when it goes from set to null. This stops one handler
                    // being added more than once. Removal works by delegate equality on this
                    // instance's method, so it detaches only if this same instance subscribed.
                    if (mUncaughtExceptionHandler != null)
                    {
                        AppDomain domain = AppDomain.CurrentDomain;
                        domain.UnhandledException -= new UnhandledExceptionEventHandler(LocalUnhandledExceptionEventHandler);
                    }
                    mUncaughtExceptionHandler = null;
                }
                else
                {
                    if (mUncaughtExceptionHandler == null)
                    {
                        AppDomain domain = AppDomain.CurrentDomain;
                        domain.UnhandledException += new UnhandledExceptionEventHandler(LocalUnhandledExceptionEventHandler);
                    }
                    mUncaughtExceptionHandler = handler;
                }
            }
            catch (System.Security.SecurityException e)
            {
                throw new SpcfSecurityException(e);
            }
        }
 
        /// <summary>
        /// Sleeps the current thread for the specified amount of time.
        /// If the time is negative throws SpcfIllegalArgumentException.
        /// If the current thread has been interrupted, throws SpcfThreadInterruptedException.
        /// </summary>
        protected override void DoSleep(int timeOut)
        {
            SpcfParamValidator.CheckIsNonNegative(timeOut, "timeOut");
            try
            {
                System.Threading.Thread.Sleep(timeOut);
            }
            catch (ThreadInterruptedException e)
            {
                throw new SpcfThreadInterruptedException(e);
            }
        }
 
        /// <summary>
        /// Returns the current SpcfThread.
        /// </summary>
        protected override SpcfThread CurrentThreadImpl
        {
            get
            {
                // A new wrapper is returned on each call. These wrappers compare equal through
                // Equals, not by reference.
                return new SpcfThreadImpl(Thread.CurrentThread);
            }
        }
        #endregion
 
        #region Protected members
 
        /// <summary>
        /// The callback for the mThread to run.
        /// It merely delegates to the runnableObject's Run() method.
        /// </summary>
        protected void ThreadProc()
        {
            mRunnableObject.Run();
        }
 
        /// <summary>
        /// The .NET thread object.
        /// </summary>
        protected Thread mThread;
 
        /// <summary>
        /// Internal reference to the application's running object.
        /// Used in the ThreadProc() method.
        /// </summary>
        protected ISpcfRunnable mRunnableObject;
 
        /// <summary>
        /// The default handler for any thread that
        /// does not know how to handle exceptions.
        /// </summary>
        protected static ISpcfThreadUncaughtExceptionHandler mUncaughtExceptionHandler;
        #endregion
 
        #region Private helpers
 
        /// <summary>
        /// Creates the internal .NET thread object with the supplied
        /// runnableObject as the callback.
        /// </summary>
        private void Create(ISpcfRunnable runnableObject)
        {
            SpcfParamValidator.CheckIsNotNull(runnableObject, "runnableObject");
            if (mThread != null)
            {
                throw new SpcfInvalidOperationException("The thread has already been created.");
            }
            mRunnableObject = runnableObject;
            mThread = new System.Threading.Thread(new ThreadStart(ThreadProc));
            // New threads are foreground threads, so they keep the process alive until they
            // finish.
            mThread.IsBackground = false;
        }
 
        /// <summary>
        /// Checks that the necessary member is present before operations are invoked.
        /// </summary>
        private void ObjectSemanticCheck()
        {
            if (mThread == null)
            {
                throw new SpcfInvalidOperationException("The thread must first be created.");
            }
        }
 
        /// <summary>
        /// Helper for join(), handles all common exceptions.
        /// </summary>
        private bool JoinImpl(int timeOut)
        {
            try
            {
                // Join with Timeout.Infinite returns true only when the thread has ended. With a
                // finite timeout, it returns false if the time ran out.
                return mThread.Join(timeOut);
            }
            catch (ThreadStateException e)
            {
                throw new SpcfIllegalThreadStateException(e);
            }
            catch (ThreadInterruptedException e)
            {
                throw new SpcfThreadInterruptedException(e);
            }
        }
 
        /// <summary>
        /// UnhandledExceptionEventHandler delegate.
        /// This method gets called when the AppDomain.CurrentDomain's 
        /// UnhandledException event handler gets fired.
        /// </summary>
        protected void LocalUnhandledExceptionEventHandler(object sender, UnhandledExceptionEventArgs e)
        {
            if (mUncaughtExceptionHandler != null)
            {
                Exception ex = e.ExceptionObject as Exception;
                // The current thread is reported, which is the thread that raised the event. The
                // exception object is null if it is not an Exception.
                mUncaughtExceptionHandler.HandleException(new SpcfThreadImpl(Thread.CurrentThread), ex);
            }
        }
        #endregion
    }
    #endregion
}
