/*
 * Event data that carries the ContextKey of a runtime. The key is passed to the only constructor
 * and can still be replaced through the public setter. It has the same shape as
 * RuntimeCreatedEventArgs, so handlers tell the two apart by type.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel {
    #region RuntimeStoppedEventArgs

    public class RuntimeStoppedEventArgs : EventArgs {

        private ContextKey myRuntimeKey;

        public RuntimeStoppedEventArgs(ContextKey runtimeKey) {
            RuntimeKey = runtimeKey;
        }

        public ContextKey RuntimeKey {
            get {
                return myRuntimeKey;
            }
            set {
                myRuntimeKey = value;
            }
        }
    }
    #endregion
}
