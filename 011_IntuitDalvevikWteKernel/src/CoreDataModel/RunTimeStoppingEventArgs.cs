/*
 * Event data for a runtime that is stopping. It inherits CancelEventArgs, so a handler can set
 * Cancel, which starts as false, and the key identifies which runtime is stopping.
 */
using System.ComponentModel;
using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
    public class RunTimeStoppingEventArgs : CancelEventArgs
    {
        private ContextKey myRuntimeKey;
        public ContextKey RuntimeKey
        {
            get { return myRuntimeKey; }
            set { myRuntimeKey = value; }
        }

        public RunTimeStoppingEventArgs(ContextKey runtimeKey)
        {
            RuntimeKey = runtimeKey;
        }
    }
}
