/*
 * Adapts a generic IDictionary to the SpcfHashMap contract and turns the .NET exceptions it raises
 * into the matching Spcf exception types. By default the store is the nested
 * SpcfCloneableDictionary, which is what lets Clone, and AddAll through it, copy the map. A
 * dictionary passed in from outside is used as it is, and it can be cloned only if it implements
 * ICloneable. Missing keys give default(V) instead of an exception, so GetItem, Add and Remove
 * can't tell an absent key from a key that maps to default(V).
 */
using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{

    #region Generic HashMap Implementations
    [Serializable]
    class SpcfHashMapImpl<K, V> : SpcfHashMap<K, V>, ICloneable
    {
        #region Protected field
        /// <summary>
        /// The backing store. All members read and write it directly, so it is shared with anyone
        /// holding the dictionary from ToSpecific or from the wrapping constructor.
        /// </summary>
        protected System.Collections.Generic.IDictionary<K, V> mThirdPartyDictionary;
        #endregion

        #region Constructor
        public SpcfHashMapImpl()
            : base()
        {
            // Uses the cloneable dictionary so that Clone, and AddAll which relies on it, work on
            // a default-built map.
            mThirdPartyDictionary = new SpcfCloneableDictionary<K, V>(10);
        }

        public SpcfHashMapImpl(SpcfClass param1, SpcfClass param2)
            : this()
        {
            // Chains to the parameterless constructor for the store, then records the two runtime
            // type descriptors for the key and value.
            mTypeParameters = new SpcfClass[] { param1, param2 };
        }

        public SpcfHashMapImpl(int initialCapacity)
            : base()
        {
            try
            {
                // A negative capacity makes Dictionary throw ArgumentOutOfRangeException, which is
                // rethrown as SpcfIllegalArgumentException.
                mThirdPartyDictionary = new SpcfCloneableDictionary<K, V>(initialCapacity);
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                throw new SpcfIllegalArgumentException(e);
            }
        }

        public SpcfHashMapImpl(int initialCapacity, SpcfClass param1, SpcfClass param2)
            : base()
        {
            try
            {
                mTypeParameters = new SpcfClass[] { param1, param2 };
                mThirdPartyDictionary = new SpcfCloneableDictionary<K, V>(initialCapacity);
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                throw new SpcfIllegalArgumentException(e);
            }
        }

        /// <summary>
        /// Wraps the given dictionary without copying it, so later changes through either reference
        /// are seen by the other; Clone on such a map works only if the dictionary is ICloneable.
        /// </summary>
        public SpcfHashMapImpl(System.Collections.Generic.IDictionary<K, V> thirdPartyDictionary)
            : base()
        {
            SpcfParamValidator.CheckIsNotNull(thirdPartyDictionary, "thirdPartyDictionary");
            mThirdPartyDictionary = thirdPartyDictionary;
        }
        #endregion

        public System.Collections.Generic.IDictionary<K, V> ToSpecific()
        {
            return mThirdPartyDictionary;
        }

        #region SpcfHashMap implementations
        /// <summary>
        /// Returns the value the key mapped to before, or default(V) when it was absent.
        /// TryGetValue runs first because the indexer assignment would overwrite it.
        /// </summary>
        public override V Add(K key, V val)
        {
            V oldVal = default(V);
            try
            {
                mThirdPartyDictionary.TryGetValue(key, out oldVal);
                // The indexer adds or replaces. A null key throws ArgumentNullException in
                // Dictionary, and a read-only dictionary throws NotSupportedException; both are
                // translated below.
                mThirdPartyDictionary[key] = val;
            }
            catch (System.ArgumentNullException e)
            {
                throw new SpcfArgumentNullException(e);
            }
            catch (System.NotSupportedException e)
            {
                throw new SpcfUnsupportedOperationException(e);
            }

            return oldVal;
        }

        /// <summary>
        /// Pairs are added to a clone and copied back only at the end, so an exception midway leaves
        /// this map unchanged.
        /// </summary>
        public override void AddAll(SpcfMap<K, V> map)
        {
            SpcfParamValidator.CheckIsNotNull(map, "map");
            try
            {
                // The clone gets a separate copy of the entries, so pairs written to temp don't
                // touch this map until the copy-back loop.
                SpcfHashMapImpl<K, V> temp = (SpcfHashMapImpl<K, V>)this.Clone();
                SpcfCollection<K> keyList = map.KeyList;
                SpcfCollection<V> valueList = map.ValueList;

                SpcfParamValidator.CheckIsNotNull(keyList, "keyList");
                SpcfParamValidator.CheckIsNotNull(valueList, "valueList");

                ISpcfIterator<K> keyIt = keyList.Iterator;
                ISpcfIterator<V> valueIt = valueList.Iterator;

                SpcfParamValidator.CheckIsNotNull(keyIt, "keyIt");
                SpcfParamValidator.CheckIsNotNull(valueIt, "valueIt");

                // Keys and values are paired by position in the source's KeyList and ValueList,
                // and the loop stops at the shorter of the two. With keys {a,b} and values {1,2},
                // it adds a→1 and b→2.
                while (keyIt.HasNext() && valueIt.HasNext())
                {
                    temp.Add(keyIt.Next(), valueIt.Next());
                }

                // Writes every entry of temp back, old ones included, so this map ends with the
                // union; a key in both maps takes the value from the argument.
                foreach (System.Collections.Generic.KeyValuePair<K, V> pair in temp.ToSpecific())
                {
                    this.mThirdPartyDictionary[pair.Key] = pair.Value;
                }
            }
            catch (System.NotSupportedException e)
            {
                throw new SpcfUnsupportedOperationException(e);
            }
            catch (System.ArgumentNullException e)
            {
                throw new SpcfNullPointerException(e);
            }
        }

        public override void Clear()
        {
            try
            {
                mThirdPartyDictionary.Clear();
            }
            catch (System.NotSupportedException e)
            {
                throw new SpcfUnsupportedOperationException(e);
            }
        }

        public override SpcfHashMap<K, V> Clone()
        {
            // Only an ICloneable store can be copied; a dictionary wrapped from outside without it
            // makes Clone throw SpcfUnsupportedOperationException.
            if (!(mThirdPartyDictionary is ICloneable))
            {
                throw new SpcfUnsupportedOperationException("third party obj is not cloneable");
            }

            System.Collections.Generic.IDictionary<K, V> newdic = (System.Collections.Generic.IDictionary<K, V>)((ICloneable)mThirdPartyDictionary).Clone();
            // The cloned store goes through the wrapping constructor, so the new map owns its own
            // copy of the entries, while the keys and values themselves are the same objects.
            SpcfHashMapImpl<K, V> hashMap = new SpcfHashMapImpl<K, V>(newdic);
            return hashMap;
        }

        public override bool ContainsKey(K key)
        {
            bool contain = false;
            try
            {
                contain = mThirdPartyDictionary.ContainsKey(key);
            }
            catch (System.ArgumentNullException e)
            {
                throw new SpcfArgumentNullException(e);
            }
            return contain;
        }

        public override bool ContainsValue(V val)
        {
            try
            {
                // A linear scan over all entries. EqualityComparer<V>.Default handles null values,
                // so ContainsValue(null) finds a stored null.
                foreach (System.Collections.Generic.KeyValuePair<K, V> pair in mThirdPartyDictionary)
                {
                    if (System.Collections.Generic.EqualityComparer<V>.Default.Equals(pair.Value, val))
                    {
                        return true;
                    }
                }
            }
            catch (System.InvalidOperationException e)
            {
                // Standard dictionary enumerators throw InvalidOperationException when the
                // dictionary changes during the scan.
                throw new SpcfConcurrentModificationException(e);
            }
            return false;
        }

        public override V GetItem(K key)
        {
            V val = default(V);
            try
            {
                mThirdPartyDictionary.TryGetValue(key, out val);
            }
            catch (System.ArgumentNullException e)
            {
                throw new SpcfArgumentNullException(e);
            }
            return val;
        }

        public override V Remove(K key)
        {
            V val = default(V);
            try
            {
                // Removes only when the key was found, so the returned value is the removed one,
                // or default(V) for an absent key.
                if (mThirdPartyDictionary.TryGetValue(key, out val))
                {
                    mThirdPartyDictionary.Remove(key);
                }
            }
            catch (System.NotSupportedException e)
            {
                throw new SpcfUnsupportedOperationException(e);
            }
            catch (System.ArgumentNullException e)
            {
                throw new SpcfArgumentNullException(e);
            }
            return val;
        }
        #endregion

        #region Properties
        public override int Size { get { return mThirdPartyDictionary.Count; } }

        /// <summary>
        /// Each access builds a new SpcfCollectionReadOnlyImpl over the dictionary's Keys
        /// collection.
        /// </summary>
        public override SpcfCollection<K> KeyList { get { return new SpcfCollectionReadOnlyImpl<K>(mThirdPartyDictionary.Keys); } }

        public override SpcfCollection<V> ValueList { get { return new SpcfCollectionReadOnlyImpl<V>(mThirdPartyDictionary.Values); } }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// The explicit ICloneable member hands back the typed Clone result, so code that only
        /// knows ICloneable gets the same copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion

        /// <summary>
        /// A Dictionary that also implements ICloneable, so the map's default store can be copied
        /// by Clone.
        /// </summary>
        [Serializable]
        internal class SpcfCloneableDictionary<L, W> : System.Collections.Generic.Dictionary<L, W>, System.ICloneable
        {
            internal SpcfCloneableDictionary() : base() { }
            internal SpcfCloneableDictionary(int capacity) : base(capacity) { }
            internal SpcfCloneableDictionary(System.Collections.Generic.IDictionary<L, W> dictionary, System.Collections.Generic.IEqualityComparer<L> comparer) : base(dictionary, comparer) { }

            /// <summary>
            /// Deserialization constructor, needed because Dictionary serializes its contents
            /// through ISerializable.
            /// </summary>
            protected
            SpcfCloneableDictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

            public object Clone()
            {
                // The copy constructor copies every entry and keeps the same key comparer; keys
                // and values are shared, not duplicated.
                return new SpcfHashMapImpl<K, V>.SpcfCloneableDictionary<L, W>(this, this.Comparer);
            }
        }
    }
    #endregion
}
