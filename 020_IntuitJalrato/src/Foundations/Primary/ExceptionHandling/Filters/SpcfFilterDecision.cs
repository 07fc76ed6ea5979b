using System;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters {
    /// <summary> 
    /// Defines the possible decisions when a filter condition is met.  
    /// 
    /// </summary>
    internal class SpcfFilterDecision {

        /// <summary> 
        /// A decision to reject.
        /// 
        /// </summary>
        public static readonly SpcfFilterDecision Reject = new SpcfFilterDecision(1, "Reject");

        /// <summary> 
        /// A neutral decision.
        /// 
        /// </summary>
        public static readonly SpcfFilterDecision Neutral = new SpcfFilterDecision(2, "Neutral");

        /// <summary> 
        /// A decision to accept.
        /// 
        /// </summary>
        public static readonly SpcfFilterDecision Accept = new SpcfFilterDecision(3, "Accept");

        /// <summary>
        /// The three static decisions are compared by reference, so Parse returns the shared
        /// instances.
        /// </summary>
        private int mId;
        private System.String mName;

        /// <param name="id">The id of this decision.
        /// 
        /// </param>
        /// <param name="name">The name of this decision.
        /// 
        /// </param>
        public SpcfFilterDecision(int id, System.String name) {
            // The public constructor and setters let other instances be created, and those never
            // equal Accept, Reject or Neutral.
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Matching ignores case. A null val throws, and an unknown name returns null.
        /// </summary>
        public static SpcfFilterDecision Parse(System.String val) {
            System.String tmpStr = val.ToLower();

            if (tmpStr.Equals("accept")) {
                return Accept;
            } else if (tmpStr.Equals("reject")) {
                return Reject;
            } else if (tmpStr.Equals("neutral")) {
                return Neutral;
            } else {
                return null;
            }
        }

        /// <summary> 
        /// The "Id" property.
        /// 
        /// </summary>
        public virtual int Id {
            get {
                return mId;
            }
            set {
                mId = value;
            }
        }

        /// <summary> 
        /// The "Name" property.
        /// 
        /// </summary>
        public virtual System.String Name {
            get {
                return mName;
            }
            set {
                mName = value;
            }
        }


        /// <returns> The name of the FilterDecision.
        /// 
        /// </returns>
        public override System.String ToString() {
            // Returns the name given at construction, such as "Accept".
            return mName;
        }
    }
}
