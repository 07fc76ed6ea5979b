/*
 * Represents how a substring filter searches an exception: OuterMost, InnerMost or All. Each
 * option is a shared instance holding an integer level and a display name. Parse maps
 * configuration text to one of these instances, equality and hashing use only the level, and
 * ToString returns the name.
 */
using System;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions {
    /// <summary> 
    /// The enumeration that determines how the string to be filtered
    /// is matched to the contents of the Exception.
    /// 
    /// </summary>
    [Serializable]
    internal sealed class SpcfSubStringFilterSearchOption {
        /// <summary>
        /// These initializers can use the constants declared below because constants are
        /// compile-time values, not fields initialized in order.
        /// </summary>
        public static readonly SpcfSubStringFilterSearchOption OuterMost = new SpcfSubStringFilterSearchOption(SpcfMatchSearchOption_OuterMostInt, SpcfMatchSearchOption_OuterMostString);
        public static readonly SpcfSubStringFilterSearchOption InnerMost = new SpcfSubStringFilterSearchOption(SpcfMatchSearchOption_InnerMostInt, SpcfMatchSearchOption_InnerMostString);
        public static readonly SpcfSubStringFilterSearchOption All = new SpcfSubStringFilterSearchOption(SpcfMatchSearchOption_AllInt, SpcfMatchSearchOption_AllString);

        private const int Hash1 = 14;

        /// <summary>
        /// A constant for hashing.
        /// </summary>
        /// 
        private const int Hash2 = 34;

        private const int SpcfMatchSearchOption_OuterMostInt = 1000;

        private const int SpcfMatchSearchOption_InnerMostInt = 2000;

        private const int SpcfMatchSearchOption_AllInt = 3000;

        private const System.String SpcfMatchSearchOption_OuterMostString = "OuterMost";

        private const System.String SpcfMatchSearchOption_InnerMostString = "InnerMost";

        private const System.String SpcfMatchSearchOption_AllString = "All";

        /// <summary>
        /// This is used for serialization.
        /// </summary>
        /// 
        private const long serialVersionUID = -875270736333602334L;

        private int mLevel;
        private System.String mMsg;

        /// <summary>
        /// Matching is case-insensitive through ToLower, so "INNERMOST" yields InnerMost. A null
        /// source or any other text yields null, which callers must handle.
        /// </summary>
        public static SpcfSubStringFilterSearchOption Parse(System.String source) {
            if (source == null) {
                return null;
            }

            System.String tmpStr = source.ToLower();

            if (tmpStr.Equals("outermost")) {
                return OuterMost;
            } else if (tmpStr.Equals("innermost")) {
                return InnerMost;
            } else if (tmpStr.Equals("all")) {
                return All;
            } else {
                return null;
            }
        }

        private SpcfSubStringFilterSearchOption(int level, System.String msg) {
            mLevel = level;
            mMsg = msg;
        }

        /// <summary>
        /// Compares only mLevel, so a separately created instance with the same level, such as one
        /// produced by deserialization, still equals the static one.
        /// </summary>
        public override bool Equals(System.Object obj) {

            if (obj is SpcfSubStringFilterSearchOption) {
                SpcfSubStringFilterSearchOption ht = (SpcfSubStringFilterSearchOption)obj;
                if (ht.mLevel == this.mLevel) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mixes mLevel in twice. For OuterMost, 14 becomes 34*14+1000 = 1476, then 34*1476+1000 =
        /// 51184.
        /// </summary>
        public override int GetHashCode() {
            int result = Hash1;
            result = Hash2 * result + mLevel;
            result = Hash2 * result + mLevel;
            return result;
        }

        public override System.String ToString() {
            return mMsg;
        }
    }
}
