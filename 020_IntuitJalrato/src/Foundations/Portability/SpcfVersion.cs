using System;

namespace Intuit.Jalrato.Foundations.Portability {
    /// <summary>
    /// The <code>SpcfVersion</code> provides a way to create a version
    /// instance, access version attributes, compare version attributes
    /// of one instance to another (for sorting purposes), and convert instance
    /// into a string representation.
    /// The currently supported version attributes are
    /// <code> Major</code>, <code> Minor</code>, 
    /// <code> MajorAndMinor</code>, <code> Release</code> and 
    /// <code> Patch</code>, these are all <code> String</code>s.
    /// For example, if the version is "4.5.1.2", then the <code> Major</code>
    /// is "4", <code> Minor</code> is "5", <code> MajorAndMinor</code> is 
    /// "4.5", <code> Release</code> is "1" and <code> Patch</code> is "2"    
    /// 
    /// @version 1.2
    /// 
    /// @since 1.1.0, April 29, 2005
    /// </summary>
    internal abstract class SpcfVersion {

        /// <summary>
        /// Abstract, so every concrete version must supply its own text form instead of the default
        /// type name.
        /// </summary>
        public abstract override string ToString();
        /// <summary>
        /// Each part is a string, so its content and format depend only on the subclass.
        /// </summary>
        public abstract string Major { get; }
        public abstract string Minor { get; }
        public abstract string MajorAndMinor { get; }
        public abstract string Release { get; }
        public abstract string Patch { get; }

        /// <summary>
        /// Holds no state; all values come from the subclass.
        /// </summary>
        public SpcfVersion() {
        }
    }
}
