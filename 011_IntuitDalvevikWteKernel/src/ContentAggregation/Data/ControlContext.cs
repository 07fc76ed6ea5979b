/*
 * Pairs a control id with the ViewContext that holds it, which ties the control to a view and,
 * through that view, to a session key. Both values start null and are set through properties.
 * There is no equality override, so instances compare by reference.
 */
namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation.Data {
    #region ControlContext

    public class ControlContext {

        private ViewContext myViewContext;

        private string myControlId;

        #region Properties

        public ViewContext ViewContext {
            get {
                return myViewContext;
            }
            set {
                myViewContext = value;
            }
        }

        public string ControlId {
            get {
                return myControlId;
            }
            set {
                myControlId = value;
            }
        }

        #endregion Properties
    }
    #endregion ControlContext
}
