using System;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// This is an empty Map implementation for portability
    /// </summary>
    [SerializableAttribute()]
    internal abstract class SpcfEmptyMap<K, V> : SpcfMap<K, V>
    {
        private const long serialVersionUID = -5449860493411905690L;

        /// <summary>
        /// Constructor for the Map
        /// </summary>
        public SpcfEmptyMap()
        {
        }

        /// <summary>
        /// Compares two SpcfMapIterables. An empty map equals any map of size 0.
        /// </summary>
        /// <param name="o"> The object to compare with.</param>
        /// <returns> If the object passed in is an empty map or not. </returns>
        public override Boolean Equals(Object o)
        {
            // This empty map equals any ISpcfMap of size 0.
            return (o is ISpcfMap && (((ISpcfMap)o).Size == 0));
        }

        /// <summary>
        /// This method generates a hashcode for this object.
        /// All empty SpcfMapIterables are 0.
        /// </summary>
        /// <returns> 0 </returns>
        public override Int32 GetHashCode()
        {
            // A constant 0 is consistent with Equals and with SpcfMap.GetHashCode on an empty map.
            return 0;
        }
        
        /// <summary>
        /// Add the given key/value pair to this SpcfMapIterable.
        /// This adds nothing and returns the default value.
        /// </summary>
        /// <param name="key"> key the key to be added to the SpcfMapIterable </param>
        /// <param name="val"> value val the value for the key </param>
        /// <returns> null </returns>
        public override V Add(K key, V val)
        {
            // Nothing is stored. The "old value" returned is always default(V).
            return default(V);
        }

        /// <summary>
        /// Add all elements of the map to this map
        /// </summary>
        /// <param name="map"> the map whose elements will be added to this Map </param>
        public override void AddAll(SpcfMap<K, V> map)
        {
        }


        /// <summary>
        /// This removes all mappings from this SpcfMapIterable
        /// </summary>
        public override void Clear()
        {
        }

        /// <summary>
        /// Determines whether a given key exists in the SpcfMapIterable
        /// </summary>
        /// <param name="key"> key key is the key to be searched in SpcfMapIterable </param>
        /// <returns> false </returns>
        public override Boolean ContainsKey(K key)
        {
            return false;
        }

        /// <summary>
        /// Determines whether a given value exists in the SpcfMapIterable
        /// </summary>
        /// <param name="val"> value val the value to look for </param>
        /// <returns> false </returns>
        public override Boolean ContainsValue(V val)
        {
            return false;
        }

        /// <summary>
        /// Returns the value of an given key
        /// </summary>
        /// <param name="key"> key key to looks for the value in SpcfMapIterable </param>
        /// <returns> null </returns>
        public override V GetItem(K key)
        {
            return default(V);
        }

        /// <summary>
        /// Removes the value of an given key from the SpcfMapIterable
        /// </summary>
        /// <param name="key"> key key to remove from SpcfMapIterable </param>
        /// <returns> null </returns>
        public override V Remove(K key)
        {
            return default(V);
        }

        /// <summary>
        /// This is method creates an instance of the SpcfMapIterable interface
        /// </summary>
        /// <returns> SpcfMapIterable instance </returns>
        public static SpcfMap<L, W> CreateInstance<L, W>()
        {
            return SpcfFactory.Instance.CreateEmptyMap<L, W>();
        }

        /// <summary>
        /// This is static method creates an instance of the SpcfMapIterable interface
        /// </summary>
        /// <returns> SpcfMapIterable instance </returns>
        public static SpcfMap<L, W> CreateInstance<L, W>(SpcfClass param1, SpcfClass param2)
        {
            return SpcfFactory.Instance.CreateEmptyMap<L, W>(param1, param2);

        }

        /// <summary>
        /// This returns a SpcfCollection that contains all the keys in this Map.
        /// </summary>
        /// <returns> The SpcfCollection of keys </returns>
        public override SpcfCollection<K> KeyList
        {
            get
            {
                // A new empty list is built on each call, so callers may change it without
                // affecting this map.
                return SpcfFactory.Instance.CreateArrayList<K>();
            }
        }

        /// <summary>
        /// This returns a SpcfCollection that contains all the values in this Map.
        /// </summary>
        /// <returns> The SpcfCollection of values </returns>
        public override SpcfCollection<V> ValueList
        {
            get
            {
                return SpcfFactory.Instance.CreateArrayList<V>();
            }
        }

        /// <summary>
        /// Returns the size of the map.
        /// </summary>
        /// <returns> 0 </returns>
        public override Int32 Size
        {
            get { return 0; }
        }
    }
}
