namespace Intuit.Jalrato.Foundations.Portability.Annotations.Serialization {
    
    /// <summary>
    /// This class will annotate the method and/or property that should be excluded from serialization.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Property)]
    internal class SpcfXmlBinderExcludeElement : System.Attribute {
        /// <summary>
        /// Marker with no state; its presence on a method or property is the only signal to the XML
        /// binder.
        /// </summary>
        public SpcfXmlBinderExcludeElement() {
        }
    }
    
    /// <summary>
    /// This class will annotate the method and/or property to be included in the serialization.Returns the object(s) referencing the resulting XML.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Property)]
    internal class SpcfXmlBinderInclude : System.Attribute {
        
        /// <summary>
        /// Element type the binder should use for the included member; null until a value is
        /// assigned.
        /// </summary>
        private System.Type itemType;

        public System.Type ItemType {
            get {
                return itemType;
            }
            set {
                itemType = value;
            }
        }

        /// <summary>
        /// Parameterless so the attribute can be applied bare, with ItemType set as a named
        /// argument.
        /// </summary>
        public SpcfXmlBinderInclude() {
        }
    }
    
    /// <summary>
    /// This class will annotate the method and/or property to be resolved to an alternative element matching the objectDescription.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Property)]
    internal class SpcfXmlBinderResolve : System.Attribute {
        
        /// <summary>
        /// Description of the alternative element to resolve to; null unless set in the attribute
        /// usage.
        /// </summary>
        private string objectDescription;

        public string ObjectDescription {
            get {
                return objectDescription;
            }
            set {
                objectDescription = value;
            }
        }

        /// <summary>
        /// Parameterless so ObjectDescription can be supplied as a named argument.
        /// </summary>
        public SpcfXmlBinderResolve() {
        }
    }
}
namespace Intuit.Jalrato.Foundations.Portability.Annotations {
    
    /// <summary>
    /// This attribute marks types that are not portable because .Net dependencies exist.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Enum | System.AttributeTargets.Interface)]
    internal class SpcfNonPortableClass : System.Attribute {
        /// <summary>
        /// Pure marker; it carries no data and changes no behavior by itself.
        /// </summary>
        public SpcfNonPortableClass() {
        }
    }
}
