using System;
using System.Collections.Generic;
using System.ComponentModel;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Runs queued work items one at a time, in order, on a background worker.
    /// </summary>
    public class BackgroundWorkerQueue
    {
        private readonly LinkedList<Action> myItems = new LinkedList<Action>();
        private bool myRunning;

        /// <summary>
        /// Queues <paramref name="work"/> on <paramref name="argument"/>; <paramref name="completed"/>,
        /// when given, gets its result. A <paramref name="runFirst"/> item goes before the items
        /// waiting; without <paramref name="inBackground"/> the item runs at once on the caller's
        /// thread.
        /// </summary>
        public void QueueWorkerItem<T>(Func<T, bool> work, T argument, Action<bool> completed, bool runFirst, bool inBackground)
        {
            Action item = () =>
            {
                bool result = false;
                try
                {
                    result = work(argument);
                }
                catch (Exception e)
                {
                    Logger.Instance().Error(e);
                }

                if (completed != null)
                {
                    completed(result);
                }
            };

            if (!inBackground)
            {
                item();
                return;
            }

            lock (myItems)
            {
                if (runFirst)
                {
                    myItems.AddFirst(item);
                }
                else
                {
                    myItems.AddLast(item);
                }

                if (myRunning)
                {
                    return;
                }

                myRunning = true;
            }

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (sender, e) => RunQueued();
            worker.RunWorkerAsync();
        }

        private void RunQueued()
        {
            while (true)
            {
                Action next;
                lock (myItems)
                {
                    if (myItems.Count == 0)
                    {
                        myRunning = false;
                        return;
                    }

                    next = myItems.First.Value;
                    myItems.RemoveFirst();
                }

                next();
            }
        }
    }
}
