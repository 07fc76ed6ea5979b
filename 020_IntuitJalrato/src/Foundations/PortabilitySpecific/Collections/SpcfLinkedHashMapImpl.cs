using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{

    [Serializable]
    partial class SpcfLinkedHashMapImpl<K, V> : SpcfLinkedHashMap<K, V>
    {
        /// <summary>
        /// Multiplier for the running sums in GetHashCode.
        /// </summary>
        private const int HASH_CONST = 31;

        /// <summary>
        /// Answers key lookups. mKeyList and mValueList hold the same entries in insertion order,
        /// node i of one paired with node i of the other, so every change must update all three
        /// together.
        /// </summary>
        protected SpcfHashMapImpl<K, V> mHashMap;
        protected System.Collections.Generic.LinkedList<K> mKeyList;
        protected System.Collections.Generic.LinkedList<V> mValueList;

        public SpcfLinkedHashMapImpl()
            : this(10)
        {
        }
        public SpcfLinkedHashMapImpl(SpcfClass param1, SpcfClass param2)
            : this(10)
        {
            mTypeParameters = new SpcfClass[] { param1, param2 };
        }

        public SpcfLinkedHashMapImpl(int initialCapacity)
        {
            // A negative capacity makes SpcfHashMapImpl throw SpcfIllegalArgumentException before
            // the order lists exist.
            mHashMap = new SpcfHashMapImpl<K, V>(initialCapacity);

            mKeyList = new System.Collections.Generic.LinkedList<K>();

            mValueList = new System.Collections.Generic.LinkedList<V>();
        }
        public SpcfLinkedHashMapImpl(int initialCapacity, SpcfClass param1, SpcfClass param2)
        {
            mTypeParameters = new SpcfClass[] { param1, param2 };
            mHashMap = new SpcfHashMapImpl<K, V>(initialCapacity);

            mKeyList = new System.Collections.Generic.LinkedList<K>();

            mValueList = new System.Collections.Generic.LinkedList<V>();
        }

        public SpcfLinkedHashMapImpl(System.Collections.Generic.IDictionary<K, V> thirdPartyDictionary)
        {
            SpcfParamValidator.CheckIsNotNull(thirdPartyDictionary, "thirdPartyDictionary");
            // The hash map wraps the given dictionary without copying it. Its key enumeration
            // order becomes the initial insertion order.
            mHashMap = new SpcfHashMapImpl<K, V>(thirdPartyDictionary);

            mKeyList = new System.Collections.Generic.LinkedList<K>();

            mValueList = new System.Collections.Generic.LinkedList<V>();
           
            try
            {
                foreach (K key in thirdPartyDictionary.Keys)
                {
                    mKeyList.AddLast(key);
                    // Values are fetched by key so that each value node lines up with its key
                    // node.
                    mValueList.AddLast(thirdPartyDictionary[key]);
                }
            }
            catch(System.InvalidOperationException e)
            {
                throw new SpcfConcurrentModificationException(e);
            }
        }

        protected SpcfLinkedHashMapImpl(SpcfLinkedHashMapImpl<K, V> toCopy)
        {
            SpcfParamValidator.CheckIsNotNull(toCopy, "toCopy");
            // Clone gives this copy its own store. The cast holds because SpcfHashMapImpl.Clone
            // builds a SpcfHashMapImpl, and it throws SpcfUnsupportedOperationException when the
            // store is not ICloneable.
            mHashMap = (SpcfHashMapImpl<K, V>)toCopy.mHashMap.Clone();
            // The copied lists hold the same key and value objects in the same order but are
            // separate lists, so the copy and the source can change without affecting each other.
            mKeyList = new System.Collections.Generic.LinkedList<K>(toCopy.mKeyList);
            mValueList = new System.Collections.Generic.LinkedList<V>(toCopy.mValueList);
        }


        public override void AddAll(SpcfMap<K, V> map)
        {
            SpcfParamValidator.CheckIsNotNull(map, "map");
            try
            {
                // New pairs go into a full copy; the three fields are swapped in only after every
                // Add succeeded, so an exception midway leaves this map unchanged.
                SpcfLinkedHashMapImpl<K, V> temp = (SpcfLinkedHashMapImpl<K, V>)this.Clone();
                SpcfCollection<K> keyList = map.KeyList;
                SpcfCollection<V> valueList = map.ValueList;

                SpcfParamValidator.CheckIsNotNull(keyList, "keyList");
                SpcfParamValidator.CheckIsNotNull(valueList, "valueList");

                ISpcfIterator<K> keyIt = keyList.Iterator;
                ISpcfIterator<V> valueIt = valueList.Iterator;

                SpcfParamValidator.CheckIsNotNull(keyIt, "keyIt");
                SpcfParamValidator.CheckIsNotNull(valueIt, "valueIt");

                // Keys and values are paired by position in the source's KeyList and ValueList,
                // and the loop stops at the shorter of the two. Keys already present keep their
                // place in the order.
                while (keyIt.HasNext() && valueIt.HasNext())
                {
                    temp.Add(keyIt.Next(), valueIt.Next());

                }
                this.mHashMap = temp.mHashMap;
                this.mKeyList = temp.mKeyList;
                this.mValueList = temp.mValueList;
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
            // All three structures are cleared so their entry counts stay equal.
            mHashMap.Clear();
            mKeyList.Clear();
            mValueList.Clear();
        }

        public override SpcfHashMap<K, V> Clone()
        {
            return new SpcfLinkedHashMapImpl<K, V>(this);
        }

        public override bool ContainsKey(K key)
        {
            return mHashMap.ContainsKey(key);
        }

        public override bool ContainsValue(V val)
        {
            // A linear scan of the hash map's values; the order lists are not consulted.
            return mHashMap.ContainsValue(val);
        }

        public override bool Equals(object o)
        {
            if (o == null)
            {
                return false;
            }

            SpcfLinkedHashMapImpl<K, V> linkedHashMapO = o as SpcfLinkedHashMapImpl<K, V>;

            if (linkedHashMapO == null)
            {
                return false;
            }
            if (this == linkedHashMapO)
            {
                return true;
            }

            // Beyond mHashMap.Equals, both maps must also list the same keys and values in the
            // same positions, so equal contents in a different insertion order compare unequal.
            if (!mHashMap.Equals(linkedHashMapO.mHashMap))
            {
                return false;
            }

            if (mKeyList.Count != linkedHashMapO.mKeyList.Count)
            {
                return false;
            }

            if (mValueList.Count != linkedHashMapO.mValueList.Count)
            {
                return false;
            }

            System.Collections.Generic.LinkedListNode<K> keyNode1 = mKeyList.First;
            System.Collections.Generic.LinkedListNode<V> valueNode1 = mValueList.First;
            System.Collections.Generic.LinkedListNode<K> keyNode2 = linkedHashMapO.mKeyList.First;
            System.Collections.Generic.LinkedListNode<V> valueNode2 = linkedHashMapO.mValueList.First;

            // Both lists have the same count as the other map's lists, checked above, so the other
            // map's nodes run out at the same step as this map's.
            while (keyNode1 != null && valueNode1 != null)
            {
                if (!keyNode1.Value.Equals(keyNode2.Value))
                {
                    return false;
                }
                // Values are compared with null handled on the left side; keys are compared with
                // their own Equals.
                if ((valueNode1.Value == null) && (valueNode2.Value != null))
                {
                    return false;
                }
                if ((valueNode1.Value != null) && !valueNode1.Value.Equals(valueNode2.Value))
                {
                    return false;
                }
                keyNode1 = keyNode1.Next;
                valueNode1 = valueNode1.Next;
                keyNode2 = keyNode2.Next;
                valueNode2 = valueNode2.Next;
            }

            return true;
        }

        public override int GetHashCode()
        {
            int key = mHashMap.GetHashCode();

            int keyListHashCode = 0;
            int valueListHashCode = 0;

            System.Collections.Generic.LinkedListNode<K> node = mKeyList.First;
            System.Collections.Generic.LinkedListNode<V> valueNode = mValueList.First;

            // Each step adds the element's hash and multiplies by 31, so order matters. Key hashes
            // 1 then 2 give (1·31 + 2)·31 = 1023, while 2 then 1 give (2·31 + 1)·31 = 1953.
            // Overflow wraps silently unless the code is compiled as checked.
            while (node != null && valueNode != null)
            {
                keyListHashCode = keyListHashCode + node.Value.GetHashCode();
                valueListHashCode = valueListHashCode + (valueNode.Value == null ? 0 : valueNode.Value.GetHashCode());
                keyListHashCode = keyListHashCode * HASH_CONST;
                valueListHashCode = valueListHashCode * HASH_CONST;

                node = node.Next;
                valueNode = valueNode.Next;
            }

            // The hash map's hash and the two order hashes are combined by XOR.
            return key ^ keyListHashCode ^ valueListHashCode;
        }

        /// <summary>
        /// Maps the key to the value and returns the value it replaced. A new key goes to the end
        /// of the order; a key already present keeps its place.
        /// </summary>
        public override V Add(K key, V val)
        {
            // Presence is checked first because Add returns default(V) both for a new key and for
            // a key that mapped to default(V).
            bool present = mHashMap.ContainsKey(key);
            V old = mHashMap.Add(key, val);
            if (!present)
            {
                mKeyList.AddLast(key);
                mValueList.AddLast(val);
                return old;
            }
            // Finds the key's position by a linear walk, moving the value node in step so the
            // value at that position can be replaced.
            System.Collections.Generic.LinkedListNode<V> valueNode = mValueList.First;
            for (System.Collections.Generic.LinkedListNode<K> node = mKeyList.First; node != null; node = node.Next, valueNode = valueNode.Next)
            {
                if (System.Collections.Generic.EqualityComparer<K>.Default.Equals(node.Value, key))
                {
                    valueNode.Value = val;
                    break;
                }
            }
            return old;
        }

        /// <summary>Removes the key with its value from the map and the order.</summary>
        public override V Remove(K key)
        {
            // Checking first keeps an absent key from starting a walk over the lists, and returns
            // default(V) for it.
            if (!mHashMap.ContainsKey(key))
            {
                return default(V);
            }
            V old = mHashMap.Remove(key);
            System.Collections.Generic.LinkedListNode<V> valueNode = mValueList.First;
            // Walks both lists in step and removes the pair at the key's position, so the two
            // lists stay aligned.
            for (System.Collections.Generic.LinkedListNode<K> node = mKeyList.First; node != null; node = node.Next, valueNode = valueNode.Next)
            {
                if (System.Collections.Generic.EqualityComparer<K>.Default.Equals(node.Value, key))
                {
                    mKeyList.Remove(node);
                    mValueList.Remove(valueNode);
                    break;
                }
            }
            return old;
        }

        public override V GetItem(K key)
        {
            return mHashMap.GetItem(key);
        }

        public override SpcfCollection<K> KeyList
        {
            get
            {
                // Views in insertion order, built over the linked lists instead of the hash map's
                // unordered keys.
                return new SpcfCollectionReadOnlyImpl<K>(mKeyList);
            }
        }

        public override int Size
        {
            get
            {
                // The hash map's count, which matches the length of each order list as long as
                // every change goes through this class.
                return mHashMap.Size;
            }
        }

        public override SpcfCollection<V> ValueList
        {
            get
            {
                return new SpcfCollectionReadOnlyImpl<V>(mValueList);
            }
        }
        public System.Collections.Generic.IDictionary<K, V> ToSpecific()
        {
            // Returns the hash map's backing dictionary. Changes made directly to it don't reach
            // mKeyList or mValueList, so the order lists only stay in step when changes go through
            // this class.
            return mHashMap.ToSpecific();
        }
    }
}
