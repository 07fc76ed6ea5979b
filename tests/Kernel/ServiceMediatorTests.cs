/*
 * Checks both channels of ServiceMediator. An event published on EventMediator reaches its
 * subscriber with the very same EventArgs instance. A command published on CommandMediator hands
 * the subscribed handler's return value back to the publisher.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel;
using Xunit;

namespace Tests.Kernel
{
    public class ServiceMediatorTests
    {
        [Fact]
        public void EventAndCommandReachTheirHandlers()
        {
            EventArgs seen = null;
            var args = new EventArgs();
            ServiceMediator.EventMediator.Subscribe(ServiceEvents.ImportedListUpdated, (s, e) => seen = e);
            ServiceMediator.EventMediator.Publish(ServiceEvents.ImportedListUpdated, this, args);
            Assert.Same(args, seen);

            ServiceMediator.CommandMediator.Subscribe(ServiceCommands.CloseSearchResults, (s, e) => "closed");
            Assert.Equal("closed", ServiceMediator.CommandMediator.Publish(ServiceCommands.CloseSearchResults, this, EventArgs.Empty));
        }
    }
}
