/*
 * Event data pairing a ValueContext with a string value. Despite its name, ValueAddress holds a
 * whole ValueContext, so a handler reads the address string through ValueAddress.ValueAddress.
 * Both start null.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.ContentAggregation.Data;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation {
    #region SetValueEventArgs

    public class SetValueEventArgs : EventArgs {

        private ValueContext myValueAddress;
        private string myValue;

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
    }
    #endregion
}
