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

        // Reset drops the mediators: subscribers of the old ones hear nothing more.
        [Fact]
        public void ResetLeavesOldSubscribersBehind()
        {
            int heard = 0;
            ServiceMediator.EventMediator.Subscribe(ServiceEvents.Progress, (s, e) => heard++);
            ServiceMediator.Reset();
            ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, this, EventArgs.Empty);
            Assert.Equal(0, heard);
        }
    }
}
