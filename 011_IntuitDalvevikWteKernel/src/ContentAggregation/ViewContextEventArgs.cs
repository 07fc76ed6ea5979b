/*
 * Event data pairing a ViewContext, exposed as View, with an ActionContext, exposed as Action.
 * Both are set through properties and start null.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.ContentAggregation.Data;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation {
    #region ViewContextEventArgs

    public class ViewContextEventArgs : EventArgs {

        private ViewContext myViewContext;

        private ActionContext myActionContext;

        public ViewContext View {
            get {
                return myViewContext;
            }
            set {
                myViewContext = value;
            }
        }

        public ActionContext Action {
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
