/*
 * Provides one shared ICommandMediator. It is created as a LocalCommandMediator the first time
 * CommandMediator is read, and the same instance is returned after that.
 */
using Intuit.Dalvevik.Map.Mediator;

namespace Intuit.Dalvevik.Wte.Service.Delivery
{
    public static class DeliveryMediator
    {
        private static ICommandMediator myCommandMediator;
        public static ICommandMediator CommandMediator
        {
            get
            {
                if (myCommandMediator == null)
                {
                    myCommandMediator = new LocalCommandMediator();
                }
                return myCommandMediator;
            }
        }
    }
}
