/*
 * Event data that bundles the project ContextKey a value belongs to, the ValueContext that locates
 * the value, and the value as a string. All three start null and are set through properties, so a
 * handler must allow for any of them being left unset. ValueAddress holds a ValueContext object,
 * not an address string.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;
using Intuit.Dalvevik.Wte.Kernel.ContentAggregation.Data;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation {
    #region ValueChangedEventArgs

    public class ValueChangedEventArgs : EventArgs {

        private ContextKey myProjectKey;

        private ValueContext myValueAddress;

        private string myValue;

        #region Properties

        public ContextKey ProjectKey {
            get {
                return myProjectKey;
            }
            set {
                myProjectKey = value;
            }
        }

        public ValueContext ValueAddress {
            get {
                return myValueAddress;
            }
            set {
                myValueAddress = value;
            }
        }

        public string Value {
            get {
                return myValue;
            }
            set {
                myValue = value;
            }
        }
        #endregion Properties

    }
    #endregion
}
