namespace Intuit.Jalrato.Foundations.Portability.Text.RegularExpressions {
    /// <summary>
    /// This class facilitates string decoration according to specified <code>SpcfRegexPattern</code>.
    /// Instances of the <code>SpcfRegexDecorator</code> class mutate <code>StringBuilder</code> in place, 
    /// add highlighting to its matched pattern.
    /// 
    /// @version 1.0
    /// 
    /// @since SPC-F 1.4, September 2, 2005
    /// </summary>
    internal abstract class SpcfRegexDecorator {
        /// <summary>
        /// Starts null, and nothing here sets it or checks it before Decorate runs.
        /// </summary>
        private string mRegexPattern;
       
        /// <summary>
        /// Marks up matched pattern found in regex pattern.
        /// 
        /// <returns>updated string</returns>
        /// </summary>
        public abstract string Decorate();

        /// <summary>
        /// Holds only the pattern text; subclasses supply the decoration.
        /// </summary>
        public SpcfRegexDecorator() {
        }

        /// <summary>
        /// This method returns a RegexPattern property.
        /// 
        /// <returns>the RegexPattern property</returns>
        /// </summary>
        public virtual string RegexPattern {
            get {
                return mRegexPattern;
            }
            // Accepts any string, including null, with no regex validation.
            set  {
                this.mRegexPattern = value;
            }
        }
    }
}
