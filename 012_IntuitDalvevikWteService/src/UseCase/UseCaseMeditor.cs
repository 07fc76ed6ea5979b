using Intuit.Dalvevik.Map.Mediator;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// The use-case layer's event and command mediators, one of each per process. The program's
    /// start subscribes the handlers of the commands published here.
    /// </summary>
    public static class UseCaseMeditor
    {
        private static readonly IEventMediator myEventMediator = new LocalEventMediator();

        private static readonly ICommandMediator myCommandMediator = new LocalCommandMediator();

        public static IEventMediator EventMediator
        {
            get { return myEventMediator; }
        }

        public static ICommandMediator CommandMediator
        {
            get { return myCommandMediator; }
        }
    }
}
