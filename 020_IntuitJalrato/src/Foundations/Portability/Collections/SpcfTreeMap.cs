namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    using System;
    using Intuit.Jalrato.Foundations.Portability.Reflect;
	
    /// <summary>
    /// Sorted map abstraction whose concrete implementation is provided by the factory.
    /// </summary>
    [Serializable()] 
    abstract class SpcfTreeMap<K,V> : SpcfMap<K,V>, ISpcfCloneable<SpcfTreeMap<K,V>> {
       
        #region Constants
       
        /// <summary>
        /// Private serialization identifier, not read anywhere in the class.
        /// </summary>
        private const long serialVersionUID = 3047154806865554040L;
 
        #endregion

        #region Constructors
        
        /// <summary> 
        /// public constructor
        /// </summary>
        public SpcfTreeMap() { 
        } /* SpcfTreeMap() */
        
        
        /// <summary>
        /// Creates an instance of this type
        /// </summary>
        new public static SpcfTreeMap<L,W> CreateInstance<L,W>() {
            // Each overload hides the SpcfMap factory and returns the sorted map type from the
            // central factory.
            return SpcfFactory.Instance.CreateTreeMap<L, W>();
        }
        
        
        /// <summary>
        /// Creates an instance of this type
        /// </summary>
        new public static SpcfTreeMap<L,W> CreateInstance<L,W>(SpcfClass keyType, SpcfClass valueType) {
            return SpcfFactory.Instance.CreateTreeMap<L, W>(keyType,valueType);
        }
        
        
        /// <summary>
        /// Creates an instance of this type
        /// </summary>
        new public static SpcfTreeMap<L,W> CreateInstance<L,W>(
            ISpcfComparator<L> c) {
            // The comparator defines the key order for the created map; no null check happens
            // here.
            return SpcfFactory.Instance.CreateTreeMap<L, W>(c);
        }
        #endregion
 
        #region Public Methods
        
        /// <see cref="java.util.Map#put(Object, Object)" />   
        public abstract override V Add(K key, V val);
        
        /// <see cref="java.util.Map#putAll(Map)" />   
        public abstract override void AddAll(SpcfMap<K,V> map);
        
        /// <see cref="java.util.Map#clear()" />   
        public abstract override void Clear();

        /// <summary>
        /// Creates a copy of this map.
        /// </summary>
        public abstract SpcfTreeMap<K,V> Clone();
        
        /// <see cref="java.util.Map#containsKey(Object)" />   
        public abstract override bool ContainsKey(K key);
        
        /// <see cref="java.util.Map#containsValue(Object)" />   
        public abstract override bool ContainsValue(V val);
        
        /// <see cref="java.util.Map#get(Object)" />   
        public abstract override V GetItem(K key);
        
        /// <see cref="java.util.Map#remove(Object)" />   
        public abstract override V Remove(K key);
        
        /// <see cref="java.util.SortedMap#firstKey()" />   
        public abstract K FirstKey();
        
        /// <see cref="java.util.SortedMap#lastKey()" />   
        public abstract K LastKey();

        /// <see cref="java.util.SortedMap#comparator()" />   
        public abstract ISpcfComparator<K> Comparator();
        
        /// <see cref="java.util.Map#keySet()" />   
        public abstract override SpcfCollection<K> KeyList { get; }
        
        /// <see cref="java.util.Map#values()" />   
        public abstract override SpcfCollection<V> ValueList { get; }
        
        /// <see cref="java.util.Map#size()" />   
        public abstract override int Size{get;}

        #endregion
     }
} /* end of class declaration TreeMap */
