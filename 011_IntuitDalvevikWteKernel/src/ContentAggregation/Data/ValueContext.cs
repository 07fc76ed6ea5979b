/*
 * Identifies a value by its ValueAddress and carries an OptionAddress beside it. Equality and
 * hashing use ValueAddress alone, so two contexts with the same value address but different option
 * addresses are equal and land in the same bucket.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation.Data {
    #region ValueContext

    public class ValueContext {

        private string myValueAddress;

        private string myOptionAddress;

        public string ValueAddress {
            get {
                return myValueAddress;
            }
            set {
                myValueAddress = value;
            }
        }

        public string OptionAddress {
            get {
                return myOptionAddress;
            }
            set {
                myOptionAddress = value;
            }
        }

        /// <summary>
        /// Example: {ValueAddress "a", OptionAddress "x"} equals {ValueAddress "a", OptionAddress
        /// null}. Addresses compare ordinally, and two null ValueAddresses count as equal.
        /// </summary>
        public override bool Equals(object obj) {
            bool equal = false;
            ValueContext otherValueContext = obj as ValueContext;

            if (otherValueContext != null) {
                if (ReferenceEquals(this, otherValueContext)) {
                    equal = true;
                } else {
                    equal = String.Equals(this.ValueAddress, otherValueContext.ValueAddress);
                }
            }
            return equal;
        }

        /// <summary>
        /// Equal contexts return the same hash code, taken from ValueAddress.
        /// </summary>
        public override int GetHashCode() {
            // Changing ValueAddress after the context is stored as a key strands it under its old
            // hash.
            return ValueAddress == null ? 0 : ValueAddress.GetHashCode();
        }
    }
    #endregion
}
