/*
 * Event data that carries the ContextKey of a runtime. The key is passed to the only constructor
 * and can still be replaced through the public setter. It has the same shape as
 * RuntimeStoppedEventArgs, so handlers tell the two apart by type.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel {
    #region RuntimeCreatedEventArgs

    public class RuntimeCreatedEventArgs : EventArgs {

        private ContextKey myRuntimeKey;

        public RuntimeCreatedEventArgs(ContextKey runtimeKey) {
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
