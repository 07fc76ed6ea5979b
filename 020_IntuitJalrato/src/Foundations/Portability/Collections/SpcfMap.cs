using System;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// This class defines common behavior for all Maps
    /// </summary>
    [SerializableAttribute()]
    internal abstract class SpcfMap<K, V> : SpcfMapIterable<K, V>, ISpcfParameterizedType
    {
        private const long serialVersionUID = 2238419012339179338L;

        /// <summary>
        /// The type parameters of this map.
        /// </summary>
        protected SpcfClass[] mTypeParameters;

        public SpcfMap()
        {
        }

        #region ISpcfMap methods that take object parameters

        /// <summary>
        /// Returns true if this map contains a mapping for the specified key.
        /// </summary>
        /// <param name="key">key key whose presence in this map is to be tested.</param>
        /// <returns>true if this map contains a mapping for the specified key false if this map contains no mapping for the specified key</returns>
        public override Boolean ContainsKeyObject(object key)
        {
            try
            {
                // A key of the wrong type raises InvalidCastException, which is caught and
                // reported as "not contained".
                return this.ContainsKey((K)key);
            }
            catch (InvalidCastException cce)
            {
                String val = cce.ToString();
                return false;
            }
        }

        /// <summary>
        /// Returns the value which the specified key maps to
        /// </summary>
        /// <param name="key">key key whose presence in this map is to be tested.</param>
        /// <returns>value for specified key, or null if no mapping for the specified key</returns>
        public override Object GetItemAsObject(Object key)
        {
            try
            {
                // A key of the wrong type returns null instead of throwing.
                return this.GetItem((K)key);
            }
            catch (InvalidCastException cce)
            {
                String val = cce.ToString();
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Compares two SpcfMapIterables.Two SpcfMaps are equal if they have the same size and
        /// every entry in the specified map is also present in this map.  
        /// </summary>
        /// <param name="o"> The object to compare with.</param>
        /// <returns> If the object passed in is equal or not. </returns>
        public override Boolean Equals(Object o)
        {
            if (o == null)
            {
                return false;
            }

            if (!(o is ISpcfMap))
            {
                return false;
            }

            ISpcfMap anISpcfMap = (ISpcfMap)o;

            // A reference check skips the entry walk when the map is compared with itself.
            if (this == anISpcfMap)
            {
                return true;
            }

            // Equal sizes together with every key of this map found in the other prove both maps
            // hold the same keys.
            if (Size != anISpcfMap.Size)
            {
                return false;
            }

            SpcfCollection<K> key_set = KeyList;
            ISpcfIterator<K> key_iterator = key_set.Iterator;

            try
            {
                while (key_iterator.HasNext())
                {
                    K key = key_iterator.Next();

                    if (!anISpcfMap.ContainsKeyObject(key))
                    {
                        return false;
                    }

                    // A null value here must match a null value there. The other map must also
                    // contain the key, which was checked above, so a missing key is not taken for
                    // a null value.
                    if (GetItem(key) == null && anISpcfMap.GetItemAsObject(key) != null)
                    {
                        return false;
                    }

                    if (GetItem(key) != null && !GetItem(key).Equals(anISpcfMap.GetItemAsObject(key)))
                    {
                        return false;
                    }
                }
            }
            catch (SpcfNoSuchElementException e)
            {
                String val = e.ToString();
                return false;
            }
            catch (SpcfConcurrentModificationException e)
            {
                String val = e.ToString();
                return false;
            }
            catch (SpcfArgumentNullException e)
            {
                String val = e.ToString();
                return false;
            }
            catch (SpcfIllegalArgumentException e)
            {
                String val = e.ToString();
                return false;
            }

            return true;
        }

        /// <summary>
        /// String that lists the key/value pairs in this Map, formatted as:
        /// <p>
        /// {key1=value1, key2=value2, ...}
        /// </p>
        /// </summary>
        /// <returns>A list of key/value pairs from this map.</returns>
        public override string ToString()
        {
            SpcfStringBuilder stringBuffer = SpcfFactory.Instance.CreateStringBuilder();
            stringBuffer.Append("{");

            SpcfCollection<K> keySet = KeyList;
            ISpcfIterator<K> key_iterator = keySet.Iterator;

            Boolean hasNext = key_iterator.HasNext();

            while (hasNext)
            {
                K key = key_iterator.Next();
                V val = this.GetItem(key);
                // A map holding itself as a key or value prints "(this Map)", which stops endless
                // recursion in ToString.
                stringBuffer.Append(((object)key == (object)this ? "(this Map)" : key == null ? "null" : key.ToString()));
                stringBuffer.Append("=");
                stringBuffer.Append(((object)val == (object)this ? "(this Map)" : val == null ? "null" : val.ToString()));

                hasNext = key_iterator.HasNext();
                // Asking HasNext before appending puts the separator only between entries, so an
                // empty map prints "{}".
                if (hasNext)
                {
                    stringBuffer.Append(", ");
                }
            }

            stringBuffer.Append("}");

            return stringBuffer.ToString();
        }

        /// <summary>
        /// This method generates a hashcode for this object.
        /// </summary>
        /// <returns> A hashcode. </returns>
        public override Int32 GetHashCode()
        {
            // Only values are summed; keys do not affect the hash. Null values add nothing. Sums
            // overflow silently in the default unchecked context.
            Int32 hashCode = 0;

            SpcfCollection<K> key_set = KeyList;
            ISpcfIterator<K> key_iterator = key_set.Iterator;

            while (key_iterator.HasNext())
            {
                K key = key_iterator.Next();
                V val = GetItem(key);
                if (val != null)
                {
                    hashCode += val.GetHashCode();
                }
            }
            return hashCode;
        }

        /// <summary>
        /// This method determines whether the Map is empty.
        /// </summary>
        /// <returns> True if there are no elements in the Map. </returns>
        public virtual Boolean IsEmpty()
        {
            return Size == 0;
        }

        /// <summary>
        /// Returns the type parameters for the SpcfMapIterable
        /// </summary>
        public virtual SpcfClass[] TypeParams
        {
            get { return mTypeParameters; }
            set { mTypeParameters = value; }
        }

        /// <summary>
        /// This returns an iterator to a collection of pairs of keys and values.
        /// </summary>
        public override ISpcfIterator<SpcfPair<K, V>> Iterator
        {
            get
            {
                // The pairs are copied into a new list, so the iterator works on a snapshot. Later
                // changes to the map do not show up in it.
                SpcfCollection<SpcfPair<K, V>> pairCollection = SpcfFactory.Instance.CreateArrayList<SpcfPair<K, V>>();

                SpcfCollection<K> keySet = KeyList;
                ISpcfIterator<K> key_iterator = keySet.Iterator;

                while (key_iterator.HasNext())
                {
                    K key = key_iterator.Next();
                    V val = this.GetItem(key);
                    SpcfPair<K, V> pair = new SpcfPair<K, V>(key, val);
                    pairCollection.Add(pair);
                }

                return pairCollection.Iterator;
            }
        }

        /// <summary>
        /// Add the given key/value pair to this SpcfMapIterable, if the key is already
        /// present, then the value will be replaced and return the old
        /// value.
        /// </summary>
        /// <param name="key"> key the key to be added to the SpcfMapIterable </param>
        /// <param name="val"> value val the value for the key </param>
        /// <returns> the old value for this key </returns>
        public abstract V Add(K key, V val);

        #region ISpcfMap members

        /// <summary>
        /// Add all elements of the map to this map
        /// </summary>
        /// <param name="map"> the map whose elements will be added to this Map </param>
        public abstract void AddAll(SpcfMap<K, V> map);

        /// <summary>
        /// This removes all mappings from this SpcfMapIterable
        /// </summary>
        public abstract void Clear();

        /// <summary>
        /// Determines whether a given key exists in the SpcfMapIterable
        /// </summary>
        /// <param name="key"> key key is the key to be searched in SpcfMapIterable </param>
        /// <returns> true if key otherwise false </returns>
        public abstract Boolean ContainsKey(K key);

        /// <summary>
        /// Determines whether a given value exists in the SpcfMapIterable
        /// </summary>
        /// <param name="val"> value val the value to look for </param>
        /// <returns> true if val otherwise false </returns>
        public abstract Boolean ContainsValue(V val);

        /// <summary>
        /// Returns the value of an given key
        /// </summary>
        /// <param name="key"> key key to looks for the value in SpcfMapIterable </param>
        /// <returns> the value in SpcfMapIterable </returns>
        public abstract V GetItem(K key);

        /// <summary>
        /// Removes the value of an given key from the SpcfMapIterable
        /// </summary>
        /// <param name="key"> key key to remove from SpcfMapIterable </param>
        /// <returns> the old value </returns>
        public abstract V Remove(K key);

        public abstract SpcfCollection<K> KeyList
        {
            get;
        }

        /// <summary>
        /// This returns a SpcfCollection that contains all the values in this Map.
        /// </summary>
        /// <returns> The SpcfCollection of values </returns>
        public abstract SpcfCollection<V> ValueList
        {
            get;
        }
        #endregion
        /// <summary>
        /// Returns the size of the map.
        /// </summary>
        /// <returns> Size of the SpcfMapIterable. </returns>
        public abstract override Int32 Size
        {
            get;
        }
    }
}
