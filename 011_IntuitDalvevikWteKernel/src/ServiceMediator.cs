/*
 * Holds process-wide event and command mediators and creates a LocalEventMediator or
 * LocalCommandMediator on first access through the public properties. Reset drops both, so the
 * next property read builds fresh instances. The internal Get methods return the fields without
 * creating anything, so they return null until the matching property has been read and again after
 * Reset.
 */
using Intuit.Dalvevik.Map.Mediator;

namespace Intuit.Dalvevik.Wte.Kernel
{
    public static class ServiceMediator
    {
        private static IEventMediator myEventMediator;
        public static IEventMediator EventMediator
        {
            get
            {
                if (myEventMediator == null)
                {
                    myEventMediator = new LocalEventMediator();
                }

                return myEventMediator;
            }
        }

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

        /// <summary>
        /// References that callers already hold keep pointing at the old mediators; only later
        /// property reads see the new ones.
        /// </summary>
        public static void Reset()
        {
            myEventMediator = null;
            myCommandMediator = null;
        }

        /// <summary>
        /// Gets the local event mediator in case the caller needs more functions than are provided by the 
        /// IEventMediator interface.
        /// </summary>
        /// <returns>Current instance of the LocalEventMediator</returns>
        internal static IEventMediator GetEventMediator()
        {
            return myEventMediator;
        }

        internal static ICommandMediator GetCommandMediator()
        {
            return myCommandMediator;
        }
    }
}
