namespace Intuit.Jalrato.Map.Features.Metrix
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Threading;
    using Intuit.Jalrato.Map.Features.Metrix.Models;
    using Intuit.Jalrato.Map.Features.Metrix.Tracing;

    /// <summary>
    /// Model take from microsoft's Type-Safe EAP Event Pattern
    /// </summary>
    internal abstract class MetrixSender : IDisposable
    {
        #region Fields

        /// <summary>
        /// These handler fields are changed only through the Interlocked loops in the event
        /// accessors below, never under a lock.
        /// </summary>
        private SendProgressChangedEventHandler mSendProgressChangedEventHandler;
        private SendCompletedEventHandler mSendCompletedEventHandler;

        /// <summary>
        /// ReportSendProgress is the target, so a subclass posting this through AsyncOperation.Post
        /// raises SendProgressChanged on the context that SendAsync captured.
        /// </summary>
        protected SendOrPostCallback onSendProgressChangedDelegate;
        private SendOrPostCallback onSendCompletedDelegate;

        #endregion

        /// <summary>
        /// This has the same signature as SendWorker, so SendWorker can be bound to it and started
        /// with BeginInvoke.
        /// </summary>
        private delegate Collection<int> SendWorkerEventHandler(MetrixClientConfiguration configuration, List<AbstractMetrixEvent> events);

        #region Instance Variables

        /// <summary>
        /// Tracks the lifetime of asynchronous operations.
        /// </summary>
        private HybridDictionary mSendUserStateToLifetime = new HybridDictionary();

        /// <summary>
        /// Private private object synchronization "lock".  Any member
        /// declared static must be made thread-safe by a secondary
        /// synchronization object or keyword.
        /// </summary>
        private object lockObj = new object();

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor - Protected to enforce intended use of the subclass.
        /// </summary>
        internal MetrixSender()
        {
            InitializeDelegates();
        }

        #endregion

        //
        // Event Definitions
        //

        #region SendCompleted Event and EventArgs

        public event SendCompletedEventHandler SendCompleted
        {
            // This is a lock-free compare-and-swap. Delegates are immutable, so Combine builds a
            // new list. The swap retries if another thread changed the field after it was read, so
            // no concurrent subscription is lost.
            add
            {
                SendCompletedEventHandler oldHandler;
                do             {
                    oldHandler = mSendCompletedEventHandler;
                    SendCompletedEventHandler newHandler = (SendCompletedEventHandler) Delegate.Combine(oldHandler, value);
                    if (Interlocked.CompareExchange(ref mSendCompletedEventHandler, newHandler, oldHandler) == oldHandler) {
                        break;
                    }
                } while (true);
            }
            // Removing a handler that was never added leaves the list unchanged. Removing the last
            // one sets the field to null.
            remove
            {
                SendCompletedEventHandler oldHandler;
                do             {
                    oldHandler = mSendCompletedEventHandler;
                    SendCompletedEventHandler newHandler = (SendCompletedEventHandler) Delegate.Remove(oldHandler, value);
                    if (Interlocked.CompareExchange(ref mSendCompletedEventHandler, newHandler, oldHandler) == oldHandler) {
                        break;
                    }
                } while (true);
            }
        }

        /// <summary>
        /// UserState carries the taskId given to SendAsync.
        /// </summary>
        public class SendCompletedEventArgs : AsyncCompletedEventArgs
        {
            #region Constructors

            internal SendCompletedEventArgs(Exception e, bool canceled, object state) : base(e, canceled, state)
            {
            }

            #endregion
        }

        public delegate void SendCompletedEventHandler(object sender, SendCompletedEventArgs e);

        #endregion

        #region SendProgressChanged Event and EventArgs

        public event SendProgressChangedEventHandler SendProgressChanged
        {
            add
            {
                SendProgressChangedEventHandler oldHandler;
                do                {
                    oldHandler = mSendProgressChangedEventHandler;
                    SendProgressChangedEventHandler newHandler = (SendProgressChangedEventHandler) Delegate.Combine(oldHandler, value);
                    if (Interlocked.CompareExchange(ref mSendProgressChangedEventHandler, newHandler, oldHandler) == oldHandler) {
                        break;
                    }
                } while (true);
            }
            remove
            {
                SendProgressChangedEventHandler oldHandler;
                do                {
                    oldHandler = mSendProgressChangedEventHandler;
                    SendProgressChangedEventHandler newHandler = (SendProgressChangedEventHandler) Delegate.Remove(oldHandler, value);
                    if (Interlocked.CompareExchange(ref mSendProgressChangedEventHandler, newHandler, oldHandler) == oldHandler) {
                        break;
                    }
                } while (true);
            }
        }

        public class SendProgressChangedEventArgs : ProgressChangedEventArgs
        {
            #region Constructors

            internal SendProgressChangedEventArgs(int progressPercentage, object userState) : base(progressPercentage, userState)
            {
            }

            #endregion
        }

        public delegate void SendProgressChangedEventHandler(object sender, SendProgressChangedEventArgs e);

        #endregion

        /// <summary>
        /// Implements any communication to whatever remote target we end up at. The result should be the rows that were
        /// successfully transmitted--use AbstractMetrixEvent.SaveEventsToQuickBase for QuickBase target, and
        /// SaveEventsToSoapWebService for SOAP web service target.
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="events"></param>
        /// <returns></returns>
        protected abstract Collection<int> SendWorker(MetrixClientConfiguration configuration, List<AbstractMetrixEvent> events);

        #region Nested type: EndpointProtocol

        internal enum EndpointProtocol
        {
            QuickBase,
            SoapWebService
        } ;

        #endregion

        #region Send Methods

        #pragma warning disable 1591

        /// <summary>
        /// This runs SendWorker on the calling thread and returns its result directly. No
        /// AsyncOperation is created or tracked.
        /// </summary>
        public Collection<int> Send(MetrixClientConfiguration configuration, List<AbstractMetrixEvent> events)
        {
            return SendWorker(configuration, events);
        }

        /// <summary>
        /// taskId must be unique among tasks that are still registered. A duplicate throws
        /// ArgumentException. CreateOperation captures the caller's SynchronizationContext, and
        /// completion is posted back to it.
        /// </summary>
        public void SendAsync(MetrixClientConfiguration configuration, int applicationConfigurationId, List<AbstractMetrixEvent> events, object taskId)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(taskId);
            lock (mSendUserStateToLifetime.SyncRoot)    {
                // The check and the insert share one lock, so two callers cannot register the same
                // taskId.
                if (mSendUserStateToLifetime.Contains(taskId)) {
                    throw new ArgumentException("Task ID parameter must be unique", "taskId");
                }

                mSendUserStateToLifetime[taskId] = asyncOp;
            }

            SendWorkerEventHandler workerDelegate = SendWorker;
            // This runs SendWorker on a thread-pool thread, and SendAsync returns immediately.
            workerDelegate.BeginInvoke(configuration, events, delegate(IAsyncResult ar)
            {
                Exception error = null;
                try {
                    workerDelegate.EndInvoke(ar);
                } catch (Exception ex) {
                    error = ex;
                }
                SendCompletionMethod(error, SendTaskCanceled(taskId), asyncOp);
            }, null);
        }

        /// <summary>
        /// Cancellation is cooperative. Removing the entry only makes SendTaskCanceled return true,
        /// and the worker has to poll it. An unknown taskId is ignored.
        /// </summary>
        public void SendCancelAsync(object taskId)
        {
            AsyncOperation asyncOp = mSendUserStateToLifetime[taskId] as AsyncOperation;
            if (asyncOp != null) {
                lock (mSendUserStateToLifetime.SyncRoot)        {
                    mSendUserStateToLifetime.Remove(taskId);
                }
            }
        }

        #pragma warning restore 1591

        #endregion

        /// <summary>
        /// The callbacks are built once, in the constructor, and reused for every posted progress
        /// and completion notification.
        /// </summary>
        private void InitializeDelegates()
        {
            this.onSendProgressChangedDelegate = new SendOrPostCallback(ReportSendProgress);
            this.onSendCompletedDelegate = new SendOrPostCallback(SendOperationCompleted);
        }

        private void SendOperationCompleted(object operationState)
        {
            // If the posted state is not a SendCompletedEventArgs, handlers receive null.
            SendCompletedEventArgs e = operationState as SendCompletedEventArgs;
            OnSendCompleted(e);
        }

        private void ReportSendProgress(object state)
        {
            SendProgressChangedEventArgs e = state as SendProgressChangedEventArgs;
            OnSendProgressChanged(e);
        }

        /// <summary>
        /// This raises the event on whatever thread calls it. Reached through
        /// SendOperationCompleted, that is the thread of the captured context.
        /// </summary>
        protected void OnSendCompleted(SendCompletedEventArgs e)
        {
            if (mSendCompletedEventHandler != null) {
                mSendCompletedEventHandler(this, e);
            }
        }

        protected void OnSendProgressChanged(SendProgressChangedEventArgs e)
        {
            if (mSendProgressChangedEventHandler != null) {
                mSendProgressChangedEventHandler(this, e);
            }
        }

        /// <summary>
        /// Method to use in SendWorker to signal that the send operation has completed.
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="canceled"></param>
        /// <param name="asyncOp"></param>
        protected void SendCompletionMethod(Exception exception, bool canceled, AsyncOperation asyncOp)
        {
            // A canceled task was already removed by SendCancelAsync, so only a finished task
            // needs removing here.
            if (!canceled) {
                lock (mSendUserStateToLifetime.SyncRoot)        {
                    mSendUserStateToLifetime.Remove(asyncOp.UserSuppliedState);
                }
            }

            SendCompletedEventArgs e = new SendCompletedEventArgs(exception, canceled, asyncOp.UserSuppliedState);
            // This posts to the captured context and ends the operation. Call it once per
            // AsyncOperation, because a second PostOperationCompleted throws
            // InvalidOperationException.
            asyncOp.PostOperationCompleted(onSendCompletedDelegate, e);
        }

        /// <summary>
        /// Allows SendWorker method to be able to detect that the task was cancelled.
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        protected bool SendTaskCanceled(object taskId)
        {
            // This is also true for an id that was never registered or has already completed,
            // because a missing key reads as null.
            return (mSendUserStateToLifetime[taskId] == null);
        }

        #region Overrides

        /// <summary>
        /// Allows an <see cref="T:System.Object"/> to attempt to free resources and perform other cleanup operations before the <see cref="T:System.Object"/> is reclaimed by garbage collection.
        /// </summary>
        ~MetrixSender()
        {
            Dispose(false);
        }

        #endregion

        #region IDisposable Members

        #pragma warning disable 1591 //We don't have to document IDisposable methods

        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        #pragma warning restore 1591 //We don't have to document IDisposable methods

        #endregion

        #region Public Methods

        /// <summary>
        /// See <see cref="Dispose()"/>
        /// </summary>
        public void Close()
        {
            MetrixTraceSource.Instance.Enter();
            Dispose();
            MetrixTraceSource.Instance.Exit();
        }

        #endregion Public Methods

        #region Non-Public Methods

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        /// If disposing equals false, the method has been called by the
        /// runtime from inside the finalizer and you should not reference
        /// other objects. Only unmanaged resources can be disposed.
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // Lock this entire method up
            lock (lockObj) {
            }
        }

        #endregion Non-Public Methods
    }
}
