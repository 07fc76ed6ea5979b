using System;

namespace Intuit.Jalrato.Foundations.Portability.Text {
    /// <summary>
    /// <code>SpcfDateTimeEnum</code> is an enumeration class of various 
    /// predefined date time format patterns. The definition of the preset 
    /// format patterns is based on Java 1.5's format. The methods of this 
    /// enumeration class implement most of the features provided by Java's 
    /// format enumeration class. However, there are some missing methods in 
    /// SPC-F v1.4, which all will try to be added in subsequent releases.
    /// 
    /// @version 1.0
    /// 
    /// @since SPC-F 1.4, September 2, 2005
    /// </summary>
    internal class SpcfDateTimeEnum {

        /// <summary>
        /// Holds an integer representing an instance of RFC1123 date format pattern enumeration.
        /// </summary>
        public static readonly SpcfDateTimeEnum Rfc1123 = new SpcfDateTimeEnum(1, "Rfc1123");

        /// <summary>
        /// Holds an integer representing an instance of ISO-8601 date format pattern enumeration.
        /// </summary>
        public static readonly SpcfDateTimeEnum Iso8601 = new SpcfDateTimeEnum(2, "Iso8601");

        /// <summary>
        /// Fixed at construction through the private setters.
        /// </summary>
        private int mId;
        private string mName;

        /// <summary>
        /// The constructor is private, so Rfc1123 and Iso8601 are the only instances and reference
        /// comparison is enough.
        /// </summary>
        private SpcfDateTimeEnum(int id, string name) {
            Id = id;
            Name = name;
        }

        /// <summary>
        /// This method returns an instance of <code>SpcfDateTimeEnum</code>
        /// corresponding to <code>val</code>. It can be either Iso8601 or 
        /// Rfc1123 date time format pattern. If the format is neither, it will 
        /// return null.
        ///
        /// <param name="val">
        /// the value to be checked against Iso8601 and Rfc1123 date time format
        /// </param>
        /// 
        /// <result><code>SpcfDateTimeEnum</code></result>
        /// </summary>
        public static SpcfDateTimeEnum Parse(string val) {
            // Matching ignores case, so "RFC1123" and "rfc1123" both give Rfc1123. Any other text
            // returns null rather than throwing, so callers must check. A null val fails at
            // ToLower.
            string lowerCaseEnumTestString = val.ToLower();
            if (lowerCaseEnumTestString.Equals("rfc1123")) return Rfc1123;
            else if (lowerCaseEnumTestString.Equals("iso8601")) return Iso8601;
            else return null;
        }

        /// <summary>
        /// Returns Name, which Parse accepts in any case, so Parse(x.ToString()) gives back x.
        /// </summary>
        public override string ToString() {
            return Name;
        }

        /// <summary>
        /// This method returns an integer representation of the enum instance.
        ///
        /// <result>enum instance's numerical representation</result>
		/// </summary>
        public virtual int Id {
            get {
                return mId;
            }
            // Private, so an instance's values never change once it is built.
            private set {
                this.mId = value;
            }
        }

        /// <summary>
        /// This method returns a string representation of the enum instance.
        ///
        /// <result>enum instance's string representation</result>
		/// </summary>
        public virtual string Name {
            get {
                return mName;
            }
            private set {
                this.mName = value;
            }
        }
    }
}
