/*
 * Implements SpcfHashSet on top of a Dictionary<object, object> whose keys are NullableKey
 * wrappers and whose values are always null. Wrapping each element lets a null element be stored,
 * because the dictionary only ever sees a non-null wrapper. NullableKeyEqualityComparer compares
 * and hashes the wrapped values, so two wrappers around equal elements count as one key. For
 * iteration, NullableKeyEnumerator unwraps the dictionary's keys and SpcfIteratorImpl adds the
 * HasNext/Next style on top.
 */
using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{
    #region Generic HashSet Implementations
    [Serializable]
    class SpcfHashSetImpl<T> : SpcfHashSet<T>
    {
        #region Key wrapper for value nullable objects
        /// <summary>
        /// Turns the dictionary's key/value enumerator into an enumerator of the elements by
        /// casting each key to NullableKey&lt;U&gt; and returning its Value. MoveNext, Reset and
        /// Dispose pass straight through to the wrapped enumerator.
        /// </summary>
        protected class NullableKeyEnumerator<U> : System.Collections.Generic.IEnumerator<U>, System.IDisposable, System.Collections.IEnumerator
        {
            private System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<object, object>> it;

            protected internal NullableKeyEnumerator(System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<object, object>> it)
            {
                this.it = it;
            }

            public U Current
            {
                get
                {
                    System.Collections.Generic.KeyValuePair<object, object> current = it.Current;
                    return ((NullableKey<U>)current.Key).Value;
                }
            }

            public void Dispose()
            {
                it.Dispose();
            }


            object System.Collections.IEnumerator.Current
            {
                get
                {
                    System.Collections.Generic.KeyValuePair<object, object> current = it.Current;
                    return ((NullableKey<U>)current.Key).Value;
                }
            }

            public bool MoveNext()
            {
                return it.MoveNext();
            }

            public void Reset()
            {
                it.Reset();
            }
        }
        #endregion

        #region Comparer for NullableKey class
        [Serializable]
        protected class NullableKeyEqualityComparer<V> : System.Collections.Generic.IEqualityComparer<object>
        {
            /// <summary>
            /// The hash given to a null reference element, so GetHashCode never has to call a
            /// method on null.
            /// </summary>
            protected int sHashConst = 0xFFFF;
            /// <summary>
            /// Computed once for each comparer; for value types the null test is skipped and the
            /// value's own GetHashCode is used.
            /// </summary>
            private bool isValueType = typeof(V).IsValueType;

            #region IEqualityComparer<object> Members
            public bool Equals(object x, object y)
            {
                NullableKey<V> xKey = (NullableKey<V>)x;
                NullableKey<V> yKey = (NullableKey<V>)y;
                // Equality of two wrappers means equality of their values under
                // EqualityComparer<V>.Default, so two nulls are equal and a null never equals a
                // non-null.
                return System.Collections.Generic.EqualityComparer<V>.Default.Equals(xKey.Value, yKey.Value);
            }

            public int GetHashCode(object obj)
            {
                NullableKey<V> key = (NullableKey<V>)obj;
                if (isValueType)
                {
                    return key.Value.GetHashCode();
                }

                return (key.Value == null) ? sHashConst : key.Value.GetHashCode();
            }
            #endregion
        }
        #endregion

        [Serializable]
        protected class NullableKey<U>
        {
            private U u;

            public NullableKey(U u)
            {
                this.u = u;
            }

            public U Value { get { return u; } }
        };

        #region Private field
        /// <summary>
        /// Keys are NullableKey&lt;T&gt;, each mapped to a null value. The protected constructor
        /// checks the key type, and the comparer casts every key it sees.
        /// </summary>
        private System.Collections.Generic.Dictionary<object, object> mThirdPartySet;
        #endregion

        #region Constructor
        public SpcfHashSetImpl()
            : base()
        {
            // Every constructor must install NullableKeyEqualityComparer; without it wrappers
            // would compare by reference and no two of them would ever match.
            mThirdPartySet = new System.Collections.Generic.Dictionary<object, object>(10, new NullableKeyEqualityComparer<T>());
        }

        public SpcfHashSetImpl(SpcfClass typeParam)
            : this()
        {
            mTypeParameters = new SpcfClass[] { typeParam };
        }

        public SpcfHashSetImpl(SpcfCollection<T> c)
            : this()
        {
            SpcfParamValidator.CheckIsNotNull(c, "collection is null");

            // Runs after this() has built the empty store. Each element goes through Add, so
            // duplicates in c collapse to one.
            AddAll(c);
        }

        public SpcfHashSetImpl(int initialCapacity)
            : base()
        {
            mThirdPartySet = new System.Collections.Generic.Dictionary<object, object>(initialCapacity, new NullableKeyEqualityComparer<T>());
        }

        public SpcfHashSetImpl(int initialCapacity, SpcfClass typeParam)
            : base()
        {
            try
            {
                mTypeParameters = new SpcfClass[] { typeParam };
                mThirdPartySet = new System.Collections.Generic.Dictionary<object, object>(initialCapacity, new NullableKeyEqualityComparer<T>());
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                throw new SpcfIllegalArgumentException(e);
            }
        }
        #endregion

        #region Protected constructor for cloning
        /// <summary>
        /// Takes over the given dictionary without copying it. Every key must already be a
        /// NullableKey&lt;T&gt;, because the comparer and the enumerator cast to that type.
        /// </summary>
        protected SpcfHashSetImpl(System.Collections.Generic.Dictionary<object, object> hashSet)
            : base()
        {
            SpcfParamValidator.CheckIsNotNull(hashSet, "hashSet is null");

            foreach (object key in hashSet.Keys)
            {
                // A null key can't occur in a Dictionary, so the null test is only a guard before
                // the type check.
                if (key == null || !(key is NullableKey<T>))
                {
                    throw new SpcfIllegalArgumentException("Key is not the expected object of Nullable<T> type.");
                }
            }
            mThirdPartySet = hashSet;
        }
        #endregion

        #region SpcfHashSet Implementation
        /// <summary>
        /// Returns true only when the element was not present before. A new wrapper is built for
        /// each call, and the comparer finds an existing one by value.
        /// </summary>
        public override bool Add(T o)
        {
            bool result = false;

            NullableKey<T> key = new NullableKey<T>(o);
            if (!mThirdPartySet.ContainsKey(key))
            {
                mThirdPartySet.Add(key, null);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Returns true if at least one element was new. With c = {1, 1, 2} on a set holding {2},
        /// only the first 1 is added and the result is true.
        /// </summary>
        public override bool AddAll(SpcfCollection<T> c)
        {           
            SpcfParamValidator.CheckIsNotNull(c, "collection is null");

            bool result = false;
            try
            {
                foreach (T o in c)
                {
                    if (Add(o))
                    {
                        result = true;
                    }
                }
            }
            catch (System.InvalidOperationException e)
            {
                // An InvalidOperationException while enumerating c shows that c changed during the
                // loop.
                throw new SpcfConcurrentModificationException(e);
            }


            return result;
        }

        public override SpcfHashSet<T> Clone()
        {
            // Copies the entries and reuses the same comparer. The wrappers are shared, which is
            // harmless because NullableKey can't be changed.
            System.Collections.Generic.Dictionary<object, object> newSet =
                new System.Collections.Generic.Dictionary<object, object>(mThirdPartySet, mThirdPartySet.Comparer);
            return new SpcfHashSetImpl<T>(newSet);
        }

        public override bool Contains(T obj)
        {
            return mThirdPartySet.ContainsKey(new NullableKey<T>(obj));
        }

        public override bool Remove(T obj)
        {
            return mThirdPartySet.Remove(new NullableKey<T>(obj));
        }

        public override void Clear()
        {
            mThirdPartySet.Clear();
        }

        public override int Size
        {
            get
            {
                return mThirdPartySet.Count;
            }
        }

        public override ISpcfIterator<T> Iterator
        {
            get
            {
                // The dictionary enumerator is unwrapped to elements, then wrapped for the
                // HasNext/Next style. SpcfIteratorImpl reads the first element as soon as it is
                // built.
                return new SpcfIteratorImpl<T>(new NullableKeyEnumerator<T>(mThirdPartySet.GetEnumerator()));
            }
        }

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            // Returns the same iterator object, so it is the ISpcfIterator that foreach loops over
            // this set walk through.
            return this.Iterator;
        }

        public override object[] ToArray()
        {
            return SpcfToArrayImpl.ToArray<T>(this);
        }

        public override E[] ToArray<E>(E[] a)
        {
            return SpcfToArrayImpl.ToArray<E, T>(a, this);
        }
        #endregion
    }
    #endregion
}
