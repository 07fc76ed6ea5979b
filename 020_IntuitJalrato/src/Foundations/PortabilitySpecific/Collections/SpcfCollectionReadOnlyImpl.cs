/*
 * Presents an existing ICollection<T> as a read-only SpcfCollection<T>. Every mutator throws
 * SpcfUnsupportedOperationException, while size, membership, iteration and array conversion read
 * straight from the wrapped collection. Nothing is copied, so changes made directly to the wrapped
 * collection show through this view. ToArray uses the native ToArray of List, Queue or Stack when
 * the wrapped object is one of those. Otherwise it falls back to SpcfToArrayImpl, with this
 * wrapper as the source.
 */
using System;
using System.Collections.Generic;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{
    [Serializable]
    class SpcfCollectionReadOnlyImpl<T> : SpcfCollection<T>
    {

        /// <summary>
        /// Set once in the constructor, which rejects null, and read by every non-mutating member.
        /// </summary>
        protected ICollection<T> mThirdPartyCollection;

        public SpcfCollectionReadOnlyImpl(ICollection<T> thirdPartyCollection)
            : base()
        {
            SpcfParamValidator.CheckIsNotNull(thirdPartyCollection, "thirdPartyCollection");
            mThirdPartyCollection = thirdPartyCollection;
        }

        public override Boolean Add(T obj)
        {
            throw new SpcfUnsupportedOperationException();
        }

        public override Boolean AddAll(SpcfCollection<T> collection)
        {
            throw new SpcfUnsupportedOperationException();
        }

        public override void Clear()
        {
            throw new SpcfUnsupportedOperationException();
        }

        public override Boolean Contains(T obj)
        {
            try
            {
                // Linear scan that calls obj.Equals on each element. A null obj throws inside the
                // try, so the method returns false. Any exception raised while enumerating is also
                // turned into false.
                foreach (T element in mThirdPartyCollection)
                {
                    if (obj.Equals(element))
                    {
                        return true;
                    }
                }

            }
            catch (Exception ) { }
            return false;
        }

        public override Boolean Remove(T obj)
        {
            throw new SpcfUnsupportedOperationException();
        }

        public override int Size
        {
            get { return mThirdPartyCollection.Count; }
        }

        /// <summary>
        /// Returns a native representation of current collection instance
        /// </summary>
        public ICollection<T> ToSpecific()
        {
            // Returns the wrapped collection itself, not a copy or a read-only view of it.
            return mThirdPartyCollection;
        }

        public override ISpcfIterator<T> Iterator
        {
            // Each read of this property builds a new iterator over a fresh enumerator, so two
            // reads iterate independently.
            get { return new SpcfIteratorImpl<T>(mThirdPartyCollection.GetEnumerator()); }
        }

        public override Object[] ToArray()
        {
            // Check for List implementation of ICollection.
            if (mThirdPartyCollection is List<T>)
            {
                return SpcfArraysUtilImpl.CopyToObjectArray<T>(((List<T>)mThirdPartyCollection).ToArray());
            }

            // Check for Queue implementation of ICollection.
            if (mThirdPartyCollection is Queue<T>)
            {
                return SpcfArraysUtilImpl.CopyToObjectArray<T>(((Queue<T>)mThirdPartyCollection).ToArray());
            }

            // Check for Stack implementation of ICollection.
            if (mThirdPartyCollection is Stack<T>)
            {
                // Stack<T>.ToArray lists elements in pop order, top first, so the resulting array
                // follows that order.
                return SpcfArraysUtilImpl.CopyToObjectArray<T>(((Stack<T>)mThirdPartyCollection).ToArray());
            }

            // Any other ICollection is read through this wrapper by the shared helper.
            return SpcfToArrayImpl.ToArray<T>(this);
        }

        public override E[] ToArray<E>(E[] a)
        {
            // Check for List implementation of ICollection.
            if (mThirdPartyCollection is List<T>)
            {
                List<T> list = (List<T>)mThirdPartyCollection;
                // The native snapshot is copied into the caller's array a by
                // SpcfToArrayImpl.CopyArray.
                return SpcfToArrayImpl.CopyArray<E, T>(a, list.ToArray());
            }

            // Check for Queue implementation.
            if (mThirdPartyCollection is Queue<T>)
            {
                Queue<T> queue = (Queue<T>)mThirdPartyCollection;
                return SpcfToArrayImpl.CopyArray<E, T>(a, queue.ToArray());
            }

            // Check for Stack implementation.
            else if (mThirdPartyCollection is Stack<T>)
            {
                Stack<T> stack = (Stack<T>)mThirdPartyCollection;
                return SpcfToArrayImpl.CopyArray<E, T>(a, stack.ToArray());
            }
            return SpcfToArrayImpl.ToArray<E, T >(a, this);
        }

    }
}
