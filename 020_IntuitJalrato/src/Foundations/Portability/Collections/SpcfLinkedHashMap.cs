namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    using System;
    using Intuit.Jalrato.Foundations.Portability.Reflect;

    /// <summary>
    /// LinkedHashMaps are a Hash table in a Linked list.  This class extends      
    /// SpcfHashMap and behaves the same way except it maintains a doubly linked  
    /// list of all entries.  Like SpcfHashMap, this implementation is not thread-safe 
    /// and does not support concurrent modification.
    /// </summary>
    [Serializable()] 
    abstract class SpcfLinkedHashMap<K, V> : SpcfHashMap<K, V> {

        #region Constants

        /// <summary>
        /// Serialization identifier constant; it is private and not read anywhere in this class, so
        /// changing it has no effect within the code shown.
        /// </summary>
        private const long serialVersionUID = -7250906152670679611L;

        #endregion

        #region Public Selector Methods

        /// <summary>
        /// Equality is left abstract so each concrete map decides whether iteration order takes
        /// part in the comparison.
        /// </summary>
        public abstract override bool Equals(object o);

        public abstract override int GetHashCode();		

        #endregion

        #region Instantiation


        /// <summary> 
        /// public constructor
        /// </summary>
        public SpcfLinkedHashMap() {
        }

        
        /// <summary>
        /// Creates an instance of this type
        /// </summary>
        new public static SpcfHashMap<L,W> CreateInstance<L,W>() {
            // The "new" CreateInstance overloads hide the base class factories and return the base
            // map type. Callers that need the linked type use CreateInstanceLinked, which returns
            // the same factory result under the narrower static type.
            return SpcfFactory.Instance.CreateLinkedHashMap<L, W>();
        }
        
        
        /// <summary>
        /// Creates an instance of this type
        /// </summary>
        new public static SpcfHashMap<L,W> CreateInstance<L,W>(SpcfClass keyType, SpcfClass valueType) {
            // The key and value type descriptors are passed to the factory unchanged; no
            // validation happens here.
            return SpcfFactory.Instance.CreateLinkedHashMap<L, W>(keyType,valueType);
        }


        /// <summary>
        /// Creates an instance of this type
        /// </summary>
        new public static SpcfHashMap<L,W> CreateInstance<L,W>(int initialCapacity) {
            return SpcfFactory.Instance.CreateLinkedHashMap<L, W>(initialCapacity);
        }
        
        
        /// <summary>
        /// Creates an instance of this type
        /// </summary>
        new public static SpcfHashMap<L,W> CreateInstance<L,W>(int initialCapacity, SpcfClass keyType, SpcfClass valueType) {
            return SpcfFactory.Instance.CreateLinkedHashMap<L, W>(initialCapacity, keyType,valueType);
        }


        /// <summary>
        /// Creates an instance of this type
        /// </summary>
        public static SpcfLinkedHashMap<L,W> CreateInstanceLinked<L,W>() {
            // This is the same factory call as the hiding CreateInstance; only the declared return
            // type differs.
            return SpcfFactory.Instance.CreateLinkedHashMap<L, W>();
        }
        
        
        /// <summary>
        /// Creates an instance of this type
        /// </summary>
        public static SpcfLinkedHashMap<L,W> CreateInstanceLinked<L,W>(SpcfClass keyType, SpcfClass valueType) {
            return SpcfFactory.Instance.CreateLinkedHashMap<L, W>(keyType,valueType);
        }

        
        /// <summary>
        /// Creates an instance of this type
        /// </summary>
        public static SpcfLinkedHashMap<L,W> CreateInstanceLinked<L,W>(int initialCapacity) {
            return SpcfFactory.Instance.CreateLinkedHashMap<L, W>(initialCapacity);
        }
        
        
        /// <summary>
        /// Creates an instance of this type
        /// </summary>
        public static SpcfLinkedHashMap<L,W> CreateInstanceLinked<L,W>(int initialCapacity, SpcfClass keyType, SpcfClass valueType) {
            return SpcfFactory.Instance.CreateLinkedHashMap<L, W>(initialCapacity, keyType,valueType);
        }

        #endregion
    }
}
