/*
 * Event data that carries one ActionContext through a plain property, which stays null until the
 * code raising the event assigns it.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.ContentAggregation.Data;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation {
    #region ActionEventArgs

    public class ActionEventArgs : EventArgs {

        private ActionContext myActionContext;

        public ActionContext ActionContext {
            get {
                return myActionContext;
            }
            set {
                myActionContext = value;
            }
        }
    }
    #endregion
}
