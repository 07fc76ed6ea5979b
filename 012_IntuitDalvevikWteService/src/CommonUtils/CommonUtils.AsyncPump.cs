/*
 * Runs an async function synchronously while keeping its continuations on the calling thread. Run
 * installs a PumpContext as the current synchronization context, so awaits inside the function
 * post their continuations to its queue. The calling thread then drains that queue until the task
 * ends. The previous context is restored even when the function throws.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Intuit.Dalvevik.Wte.Service.CommonUtils
{
    public static partial class CommonUtils
    {
        /// <summary>
        /// Runs an async function to its end on the calling thread, pumping its continuations there
        /// (for calls that must stay on an STA thread).
        /// </summary>
        public static class AsyncPump
        {
            public static T Run<T>(Func<Task<T>> function)
            {
                SynchronizationContext previous = SynchronizationContext.Current;
                PumpContext context = new PumpContext();
                SynchronizationContext.SetSynchronizationContext(context);
                try
                {
                    Task<T> task = function();
                    // The completion callback runs on the thread pool rather than through the
                    // pump, so it can end the loop while the calling thread is busy draining.
                    task.ContinueWith(t => context.Complete(), TaskScheduler.Default);
                    context.RunOnCurrentThread();
                    // The task has finished by now. GetResult rethrows its exception directly
                    // rather than wrapped in an AggregateException.
                    return task.GetAwaiter().GetResult();
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(previous);
                }
            }

            private sealed class PumpContext : SynchronizationContext
            {
                private readonly BlockingCollection<KeyValuePair<SendOrPostCallback, object>> myQueue = new BlockingCollection<KeyValuePair<SendOrPostCallback, object>>();

                public override void Post(SendOrPostCallback d, object state)
                {
                    myQueue.Add(new KeyValuePair<SendOrPostCallback, object>(d, state));
                }

                public void RunOnCurrentThread()
                {
                    // This blocks while the queue is empty. It ends only after Complete has been
                    // called and every queued item has run.
                    foreach (KeyValuePair<SendOrPostCallback, object> work in myQueue.GetConsumingEnumerable())
                        work.Key(work.Value);
                }

                public void Complete()
                {
                    myQueue.CompleteAdding();
                }
            }
        }
    }
}
