/*
 * Routes command messages by key to handlers that can return a result, keyed by
 * messageKey.ToString(). Subscribe adds a handler to a per-key dispatcher. Publish runs the
 * handlers on the calling thread and returns the first non-null result. AsyncPublish queues the
 * same work on the WPF application dispatcher and hands the result to a callback. Handlers run
 * newest first, so a later subscriber can answer before earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace Intuit.Dalvevik.Map.Mediator
{
    public class LocalCommandMediator : ICommandMediator
    {
        private Dictionary<string, LocalCommandDispatch> myCommandMap;

        public void Subscribe(object messageKey, CommandHandler eventHandler)
        {
            string key = messageKey.ToString();

            //1. Find the delegate for the given key, if not. create one
            Unsubscribe(key, eventHandler);
            if (!CommandMap.ContainsKey(key))
            {
                CommandMap[key] = new LocalCommandDispatch();
            }
            CommandMap[key].delegateList += eventHandler;
        }

        public void Unsubscribe(object messageKey, CommandHandler eventHandler)
        {
            string key = messageKey.ToString();
            if (!CommandMap.ContainsKey(key)) return;

            CommandMap[key].delegateList -= eventHandler;
        }

        public object Publish(object messageKey, object sender, EventArgs args)
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("Publish.AsyncPublish({0},...)", messageKey));
            }

            object ret = null;
            // The callback stores the result; a missing key leaves it null.
            PublishImpl(messageKey, sender, args, (v) => { ret = v; });
            return ret;
        }

        public void AsyncPublish(object messageKey, object sender, EventArgs args, AsyncCommandResult publishResults)
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("LocalCommandMediator.AsyncPublish({0},...)", messageKey));
            }

            string key = messageKey.ToString();
            // An unknown key answers the callback with null at once, without queuing.
            if (!CommandMap.ContainsKey(key))
            {
                if (publishResults != null)
                {
                    publishResults(null);
                }
                return;
            }
            Application app = Application.Current;
            // With no WPF application there is no dispatcher, so the call returns without running
            // handlers or the callback.
            if (app == null) return;

            // SystemIdle priority runs the handlers only after the dispatcher has no other pending
            // work.
            app.Dispatcher.BeginInvoke(new Action<object, object, EventArgs, AsyncCommandResult>(this.PublishImpl),
                DispatcherPriority.SystemIdle, new object[] { messageKey, sender, args, publishResults });
        }

        private void PublishImpl(object messageKey, object sender, EventArgs args, AsyncCommandResult publishResults)
        {
            string key = messageKey.ToString();
            if (!CommandMap.ContainsKey(key))
            {
                if (publishResults != null)
                {
                    publishResults(null);
                }
                return;
            }

            object ret = CommandMap[key].Publish(sender, args);
            if (publishResults != null)
            {
                publishResults(ret);
            }
        }

        private Dictionary<string, LocalCommandDispatch> CommandMap
        {
            get
            {
                if (myCommandMap == null)
                {
                    myCommandMap = new Dictionary<string, LocalCommandDispatch>();
                }
                return myCommandMap;
            }
        }

        private class LocalCommandDispatch
        {
            /// <summary>
            /// Starts with a no-op handler that returns null, so the event is never null and
            /// GetInvocationList has an entry even after every subscriber leaves.
            /// </summary>
            public event CommandHandler delegateList = new CommandHandler((s, args) => { return null; });

            public object Publish(object sender, EventArgs args)
            {
                Delegate[] handlers = delegateList.GetInvocationList();
                // Walks from the last-added handler back to the first; the first non-null result
                // ends the loop, so earlier handlers are skipped.
                for (int i = handlers.GetLength(0) - 1; i >= 0; i--)
                {
                    try
                    {
                        object ret = handlers[i].DynamicInvoke(sender, args);
                        if (ret != null)
                        {
                            return ret;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged as Fatal and rethrown, so the remaining handlers
                        // do not run. DynamicInvoke wraps a handler's exception in a
                        // TargetInvocationException, which is what propagates.
                        Logger.Instance().Fatal(ex);
                        throw;
                    }
                }

                return null;
            }
        }
    }
}
