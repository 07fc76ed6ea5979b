/*
 * Packs an event name, sender and arguments together with a target mediator into one state object,
 * then unpacks it in static methods that take a single System.Object and pass the three values to
 * that mediator's Publish. The event and command variants differ only in which mediator interface
 * they hold, so each publish method must receive the matching parameter type.
 */
using System;

namespace Intuit.Dalvevik.Map.Mediator
{
    /// <summary>
    /// Holds the three publish values, set once in the constructor and exposed only through
    /// read-only getters.
    /// </summary>
    internal class AsyncPublishParamters
    {
        private System.String myEventName;
        private System.Object mySender;
        private System.EventArgs myEventArg;

        public AsyncPublishParamters(System.String       eventName, 
                                     System.Object       sender, 
                                     System.EventArgs    args)
        {
            myEventName = eventName;
            mySender = sender;
            myEventArg = args;
        }
        public System.String Name
        {
            get
            {
                return myEventName;
            }
        }
        public System.Object Sender
        {
            get
            {
                return mySender;
            }
        }
        public System.EventArgs Args
        {
            get
            {
                return myEventArg;
            }
        }
    }

    /// <summary>
    /// Adds the IEventMediator that PublishEvent will call.
    /// </summary>
    internal class AsyncEventPublishParamters : AsyncPublishParamters
    {
        private IEventMediator myMediator;
        public AsyncEventPublishParamters(IEventMediator    mediator,
                                          System.String     eventName, 
                                          System.Object     sender, 
                                          System.EventArgs  args)
            : base(eventName, sender, args)
        {
            myMediator = mediator;
        }
        public IEventMediator Mediator
        {
            get
            {
                return myMediator;
            }
        }
    }

    /// <summary>
    /// Adds the ICommandMediator that PublishCommand will call.
    /// </summary>
    internal class AsyncCommandPublishParamters : AsyncPublishParamters
    {
        private ICommandMediator myMediator;
        public AsyncCommandPublishParamters(ICommandMediator    mediator,
                                            System.String       eventName, 
                                            System.Object       sender, 
                                            System.EventArgs    args)
            : base(eventName, sender, args)
        {
            myMediator = mediator;
        }
        public ICommandMediator Mediator
        {
            get
            {
                return myMediator;
            }
        }
    }

    internal static class AsyncPublisher
    {
        public static void PublishEvent(System.Object stateInfo)
        {
            // The as cast yields null for anything that is not an AsyncEventPublishParamters or a
            // subclass, including a command bundle, so the caller must pass the event variant
            // here.
            AsyncEventPublishParamters mediatedParam = stateInfo as AsyncEventPublishParamters;
            mediatedParam.Mediator.Publish(mediatedParam.Name, mediatedParam.Sender, mediatedParam.Args);
        }
        public static void PublishCommand(System.Object stateInfo)
        {
            // Same precondition as PublishEvent, but stateInfo must be an
            // AsyncCommandPublishParamters.
            AsyncCommandPublishParamters mediatedParam = stateInfo as AsyncCommandPublishParamters;
            mediatedParam.Mediator.Publish(mediatedParam.Name, mediatedParam.Sender, mediatedParam.Args);
        }
    }
}
