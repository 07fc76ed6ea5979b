/*
 * Event routing by an object key using plain EventHandler delegates; both publish forms return
 * nothing to the caller.
 */
namespace Intuit.Dalvevik.Map.Mediator
{
    using System;

    public interface IEventMediator
    {
        void Subscribe(object messageKey, EventHandler eventHandler);
        void Unsubscribe(object messageKey, EventHandler eventHandler);
        void Publish(object messageKey, object sender, EventArgs args);
        void AsyncPublish(object messageKey, object sender, EventArgs args);
    }
}
