namespace Intuit.Jalrato.Foundations.Portability {
    /// <summary>
    /// <code>SpcfValidationErrorDetailField</code> class represents a non-fatal 
    /// validation error detail, it contains description, details and help for
    /// the validation error.
    /// 
    /// As of 1.3.0, this is a very simple data structure.
    /// It has members and appropriate Get/Set methods.    
    /// 
    /// <version>Jan 28, 2006</version>
    /// <since>SPC-F API v1.3</since>
    /// </summary>
    internal class SpcfValidationErrorDetailField {

        /// <summary>
        /// The three context values are plain strings with no checks; nulls are accepted from the
        /// constructors and the setters.
        /// </summary>
        private string mContextName;
        private string mContextId;
        private string mContextAttribute;
        
        /// <summary>
        /// Leaves all three context values null until they are set.
        /// </summary>
        public SpcfValidationErrorDetailField() {
        }
        
        /// <summary>
        /// The order is name, id, attribute, matching ContextName, ContextId and ContextAttribute;
        /// all three are strings, so a swapped pair still compiles.
        /// </summary>
        public SpcfValidationErrorDetailField(string name, string id, string attribute) {
            mContextName = name;
            mContextId = id;
            mContextAttribute = attribute;
        }

        /// <summary>
        /// This method returns the ContextAttribute property.
        /// 
        /// <returns>the ContextAttribute property</returns>
        /// </summary>
        public virtual string ContextAttribute {
            get {
                return mContextAttribute;
            }
            set  {
                this.mContextAttribute = value;
            }
        }

        /// <summary>
        /// This method returns the ContextId property.
        /// 
        /// <returns>the ContextId property</returns>
        /// </summary>
        public virtual string ContextId {
            get {
                return mContextId;
            }
            set  {
                this.mContextId = value;
            }
        }

        /// <summary>
        /// This method returns the ContextName property.
        /// 
        /// <returns>the ContextName property</returns>
        /// </summary>
        public virtual string ContextName {
            get {
                return mContextName;
            }
            set  {
                this.mContextName = value;
            }
        }
        
    }
}
