using System;

namespace Intuit.Jalrato.Foundations.Portability.Text {
    /// <summary>
    /// <code>SpcfDateEnum</code> is an enumeration class of various predefined 
    /// date format patterns. The definition of the preset format patterns is 
    /// based on Java 1.5's format. The methods of this enumeration class 
    /// implement most of the features provided by Java's format enumeration 
    /// class. However, there are some missing methods in SPC-F v1.4, which all 
    /// will try to be added in subsequent releases.
    /// 
    /// @version 1.0
    /// 
    /// @since SPC-F 1.4, September 2, 2005
    /// </summary>
    internal class SpcfDateEnum {
        /// <summary>
        /// Holds an integer representing an instance of short date format pattern enumeration.
        /// </summary>
        public static readonly SpcfDateEnum ShortFormat = new SpcfDateEnum(1, "ShortFormat");

        /// <summary>
        /// Holds an integer representing an instance of long date format pattern enumeration.
        /// </summary>
        public static readonly SpcfDateEnum LongFormat = new SpcfDateEnum(2, "LongFormat");

        /// <summary>
        /// Fixed at construction through the private setters.
        /// </summary>
        private int mId;
        private string mName;

        /// <summary>
        /// The constructor is private, so ShortFormat and LongFormat are the only instances and
        /// reference comparison is enough to tell them apart.
        /// </summary>
        private SpcfDateEnum(int id, string name) {
            Id = id;
            Name = name;
        }

        /// <summary>
        /// This method returns an instance of <code>SpcfDateEnum</code>
        /// corresponding to <code>val</code>. It can be either short
        /// or long date format pattern. If the format is neither, it
        /// will return null.
        ///
        /// <param name="val">the value to be checked against short and long date format</param>
        /// 
        /// <result><code>SpcfDateEnum</code></result>
        /// </summary>
        public static SpcfDateEnum Parse(string val) {
            // Matching ignores case, so "SHORTFORMAT" and "shortFormat" both give ShortFormat. Any
            // other text returns null rather than throwing, so callers must check. A null val
            // fails at ToLower.
            string lowerCaseEnumTestString = val.ToLower();
            if (lowerCaseEnumTestString.Equals("shortformat")) return ShortFormat;
            else if (lowerCaseEnumTestString.Equals("longformat")) return LongFormat;
            else return null;
        }

        /// <summary>
        /// Returns Name, which Parse accepts, so Parse(x.ToString()) gives back x.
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
