/*
 * Broadcasts events by key to every subscribed EventHandler, keyed by messageKey.ToString().
 * Publish runs the handlers on the calling thread. AsyncPublish queues PublishImpl on the WPF
 * application dispatcher at idle priority and does nothing when there is no application. Handlers
 * run newest first, and an exception from any handler stops the rest.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Intuit.Dalvevik.Map.Mediator
{
    /// <summary>
    /// This class provides and implementation for the IEventMediator
    /// </summary>
    [Localizable(false)]
    public class LocalEventMediator : IEventMediator
    {
        /// <summary>
        /// Created on first use through EventMap, with one dispatcher per key string; an entry is
        /// kept even after its last handler is removed.
        /// </summary>
        private Dictionary<string, LocalEventDispatcher> myEventMap;

        /// <summary>
        /// Thread safe subscribe method
        /// </summary>
        /// <param name="messageKey"></param>
        /// <param name="eventHandler"></param>
        public void Subscribe(object messageKey, EventHandler eventHandler)
        {
            string key = messageKey.ToString();

            //1. Find the delegate for the given key, if not. create one
            Unsubscribe(key, eventHandler);
            // The Unsubscribe just before means a handler added twice is held once, and it moves
            // to the end of the list, where it is invoked first.
            if (!EventMap.ContainsKey(key))
            {
                EventMap[key] = new LocalEventDispatcher();
            }
            EventMap[key].delegateList += eventHandler;
        }

        public void Unsubscribe(object messageKey, EventHandler eventHandler)
        {
            string key = messageKey.ToString();

            if (!EventMap.ContainsKey(key)) return;

            EventMap[key].delegateList -= eventHandler;
        }

        public void Publish(object messageKey, object sender, EventArgs args)
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Thread t = Thread.CurrentThread;
                Logger.Instance().Trace(string.Format("LocalEventMediator.Publish({0},...) Thread(background={1})",
                    messageKey.ToString(), t.IsBackground ? "true" : "false"));
            }

            PublishImpl(messageKey, sender, args);
        }

        public void AsyncPublish(object messageKey, object sender, EventArgs args)
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("LocalEventMediator.AsyncPublish({0},...)", messageKey));
            }
            Application app = Application.Current;
            // Unlike the command mediator, this queues work even for keys with no subscribers;
            // PublishImpl then returns quietly.
            if (app == null) return;

            app.Dispatcher.BeginInvoke(new Action<object, object, EventArgs>(this.PublishImpl),
                DispatcherPriority.SystemIdle, new object[] { messageKey, sender, args });
        }

        /// <summary>
        /// Public, so it can also be called directly to publish synchronously without the trace
        /// line.
        /// </summary>
        public void PublishImpl(object messageKey, object sender, EventArgs args)
        {
            string key = messageKey.ToString();
            if (!EventMap.ContainsKey(key)) return;

            EventMap[key].Publish(sender, args);
        }

        private Dictionary<string, LocalEventDispatcher> EventMap
        {
            get
            {
                if (myEventMap == null)
                {
                    myEventMap = new Dictionary<string, LocalEventDispatcher>();
                }
                return myEventMap;
            }
        }

        /// <summary>
        /// Implementation of event dispatch
        /// </summary>
        private class LocalEventDispatcher
        {
            /// <summary>
            /// Seeded with a no-op handler so the event is never null when Publish reads its
            /// invocation list.
            /// </summary>
            public event EventHandler delegateList = new EventHandler((s, args) => { return; });

            public void Publish(object sender, EventArgs args)
            {
                Delegate[] handlers = delegateList.GetInvocationList();
                // Runs every handler, from last-added to first.
                for (int i = handlers.GetLength(0) - 1; i >= 0; i--)
                {
                    try
                    {
                        handlers[i].DynamicInvoke(sender, args);
                    }
                    catch (Exception ex)
                    {
                        // The exception text is logged at Error and rethrown, so handlers earlier
                        // in the list are not run. DynamicInvoke wraps a handler's exception in a
                        // TargetInvocationException, which is what propagates.
                        Logger.Instance()
                              .Error("LocalEventDispatcher.Publish.DynamicInvoke: " + ex);
                        throw;
                    }
                }
            }
        }
    }
}
