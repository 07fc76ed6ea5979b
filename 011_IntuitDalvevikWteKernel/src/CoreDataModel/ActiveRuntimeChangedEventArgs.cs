/*
 * Event data that carries the key of the runtime that became active. The key is set by the
 * constructor and remains settable afterwards.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel
{
    public class ActiveRuntimeChangedEventArgs : EventArgs
    {
        private ContextKey myRuntimeKey;
        public ContextKey RuntimeKey
        {
            get { return myRuntimeKey; }
            set { myRuntimeKey = value; }
        }

        public ActiveRuntimeChangedEventArgs(ContextKey runtimeKey)
        {
            RuntimeKey = runtimeKey;
        }
    }
}
