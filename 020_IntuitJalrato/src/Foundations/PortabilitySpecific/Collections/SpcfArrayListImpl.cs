/*
 * Implements the portable ArrayList by forwarding each operation to a wrapped IList<T> and turning
 * .NET exceptions into portable ones: out-of-range indexes become SpcfIndexOutOfBoundsException,
 * and NotSupportedException becomes SpcfUnsupportedOperationException. Unless a list is passed in,
 * the wrapped list is SpcfInternalListImpl, a List<T> that can clone itself and hides BinarySearch
 * and Sort behind a null-checking comparator. Clone finds a Clone method on the wrapped list by
 * reflection, and AddAll works on such a clone, swapping it in only after every element has been
 * added.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{
    /// <summary>
    /// Portable java.util.ArrayList.
    /// </summary>
    [Serializable]
    internal class SpcfArrayListImpl<T> : SpcfArrayList<T>
    {
        /// <summary>
        /// The list every operation reads and writes. ToSpecific and Specific return this same
        /// object, so changes made through it show up here; AddAll replaces it with a new list.
        /// </summary>
        protected IList<T> mThirdPartyList;

        public SpcfArrayListImpl(int initialCapacity)
        {
            try
            {
                // List<T> rejects a negative capacity with ArgumentOutOfRangeException, reported
                // here as SpcfIllegalArgumentException.
                mThirdPartyList = new SpcfInternalListImpl<T>(initialCapacity);
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new SpcfIllegalArgumentException(e);
            }
        }

        public SpcfArrayListImpl(int initialCapacity, SpcfClass typeParam)
        {
            try
            {
                mTypeParameters = new SpcfClass[] { typeParam };
                mThirdPartyList = new SpcfInternalListImpl<T>(initialCapacity);
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new SpcfIllegalArgumentException(e);
            }
        }

        /// <summary>
        /// No-arg constructor.
        /// </summary>
        public SpcfArrayListImpl()
        {
            // Starts with a capacity of 10, which grows as items are added.
            mThirdPartyList = new SpcfInternalListImpl<T>(10);
        }

        public SpcfArrayListImpl(SpcfClass typeParam)
        {
            mTypeParameters = new SpcfClass[] { typeParam };
            mThirdPartyList = new SpcfInternalListImpl<T>(10);
        }

        public SpcfArrayListImpl(IList<T> thirdPartyList)
        {
            // Wraps the given list without copying it, so the caller and this object share it.
            SpcfParamValidator.CheckIsNotNull(thirdPartyList, "thirdPartyList");
            mThirdPartyList = thirdPartyList;
        }

        public IList<T> ToSpecific()
        {
            return mThirdPartyList;
        }

        public IList<T> Specific
        {
            get
            {
                return mThirdPartyList;
            }
        }        

        public override void Add(int index, T obj)
        {
            try
            {
                // Insert accepts an index equal to Size and appends there; any index outside 0 to
                // Size is an index error.
                mThirdPartyList.Insert(index, obj);
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new SpcfIndexOutOfBoundsException(e);
            }
            catch (NotSupportedException e)
            {
                throw new SpcfUnsupportedOperationException(e);
            }
        }

        public override bool AddAll(SpcfCollection<T> collection)
        {
            bool ret = false;
            SpcfParamValidator.CheckIsNotNull(collection, "collection");
            try
            {
                // Adds go into a clone, and the wrapped list is swapped only after the loop, so an
                // exception partway through leaves this list unchanged. A wrapped list type with
                // no Clone method makes Clone, and so AddAll, throw
                // SpcfUnsupportedOperationException.
                SpcfArrayListImpl<T> copy = (SpcfArrayListImpl<T>)this.Clone(); 
                ISpcfIterator<T> iter = collection.Iterator;
                SpcfParamValidator.CheckIsNotNull(iter, "list iterator");
                while (iter.HasNext())
                {
                    // ret turns true as soon as one Add grows the list; an empty collection
                    // returns false.
                    if (copy.Add(iter.Next()))
                    {
                        ret = true;
                    }
                }
                // ToSpecific hands over the clone's inner list, not its wrapper.
                mThirdPartyList = copy.ToSpecific();                
            }
            catch (NotSupportedException e)
            {
                throw new SpcfUnsupportedOperationException(e);
            }
            catch (NullReferenceException e)
            {
                throw new SpcfNullPointerException(e);
            }
            return ret;
        }

        public override SpcfArrayList<T> Clone()
        {
            IList<T> clone;
            try
            {
                // Calls a method named Clone with no arguments by reflection; lookup failures and
                // a result that is not an IList<T> are turned into portable exceptions. For
                // SpcfInternalListImpl the result is a new list holding the same elements.
                clone = (IList<T>)mThirdPartyList.GetType().InvokeMember("Clone", BindingFlags.InvokeMethod, null, mThirdPartyList, new Object[] { });
            }
            catch(MissingMethodException e)
            {
                throw new SpcfUnsupportedOperationException(e);
            }
            catch (TargetException e)
            {
                throw new SpcfUnsupportedOperationException(e);
            }
            catch (AmbiguousMatchException e)
            {
                throw new SpcfUnsupportedOperationException(e);
            }
            catch (InvalidCastException e)
            {
                throw new SpcfClassCastException(e);
            }
            return new SpcfArrayListImpl<T>(clone);
        }

        public override T GetItem(int index)
        {
            T ret = default(T);
            try
            {
                // An index below 0, or at or above Size, makes the list throw
                // ArgumentOutOfRangeException.
                ret = mThirdPartyList[index];
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new SpcfIndexOutOfBoundsException(e);
            }
            return ret;
        }

        public override bool Contains(T obj)
        {
            return mThirdPartyList.Contains(obj);
        }

        public override int IndexOf(T obj)
        {
            return mThirdPartyList.IndexOf(obj);
        }

        public override void RemoveAt(int index)
        {
            try
            {
                mThirdPartyList.RemoveAt(index);
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new SpcfIndexOutOfBoundsException(e);
            }
            catch (NotSupportedException e)
            {
                throw new SpcfUnsupportedOperationException(e);
            }
        }

        public override void SetItem(int index, T obj)
        {
            try
            {
                mThirdPartyList[index] = obj;
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new SpcfIndexOutOfBoundsException(e);
            }
            catch (NotSupportedException e)
            {
                throw new SpcfUnsupportedOperationException(e);
            }
        }

        public override bool Add(T obj)
        {
            bool ret = false;
            int countBefore;
            try
            {
                // Success is judged by Count growing, since IList<T>.Add returns nothing; for the
                // default List-based list it is always true.
                countBefore = mThirdPartyList.Count;
                mThirdPartyList.Add(obj);
                ret = (mThirdPartyList.Count > countBefore);
            }
            catch (NotSupportedException e)
            {
                throw new SpcfUnsupportedOperationException(e);
            }
            return ret;  
        }

        public override void Clear()
        {
            try
            {
                mThirdPartyList.Clear();
            }
            catch (NotSupportedException e)
            {
                throw new SpcfUnsupportedOperationException(e);
            }
        }

        public override bool Remove(T obj)
        {
            try
            {
                return mThirdPartyList.Remove(obj);
            }
            catch (NotSupportedException e)
            {
                throw new SpcfUnsupportedOperationException(e);
            }
        }

        public override int Size
        {
            get
            {
                return mThirdPartyList.Count;
            }
        }

        public override ISpcfIterator<T> Iterator
        {
            get
            {
                // Each read wraps a fresh enumerator of the current list, so every call starts at
                // the first item.
                return new SpcfIteratorImpl<T>(mThirdPartyList.GetEnumerator());
            }
        }

        public override object[] ToArray()
        {
            object[] ret;
            // SpcfInternalListImpl derives from List<T>, so the default list takes this path:
            // List.ToArray makes a copy, which is then turned into an object array. Other IList<T>
            // types go through the generic helper.
            if (mThirdPartyList is List<T>)
            {
                ret = SpcfArraysUtilImpl.CopyToObjectArray<T>(((List<T>)mThirdPartyList).ToArray());
            }
            else
            {
                ret = SpcfToArrayImpl.ToArray<T>(this);
            }
            return ret;
        }

        public override E[] ToArray<E>(E[] a)
        {
            E[] ret;
            if (mThirdPartyList is List<T>)
            {
                List<T> myList = (List<T>)mThirdPartyList;
                // Same split as ToArray(): a List copy is handed to CopyArray together with the
                // target array a.
                ret = SpcfToArrayImpl.CopyArray<E, T>(a, myList.ToArray());
            }
            else
            {
                ret = SpcfToArrayImpl.ToArray<E, T>(a, this);
            }
            return ret;
        }

        /// <summary>
        /// The internal java.util.List in this class is System.Collections.Generics.List,
        /// which is not a java.util.List. Therefore we have to wrap and use it.
        /// </summary>
        [Serializable]
        private class SpcfInternalListImpl<S> : List<S>, ICloneable
        {
            /// <summary>
            /// Runs only before BinarySearch. When the list holds exactly one element and that
            /// element is null, it throws; types for which typeof(S).IsValueType is true skip the
            /// check.
            /// </summary>
            private void CheckAndThrowForOneItemNullCompare()
            {
                if (this.Count == 1)
                {
                    // If it is a value type, it has no need to do so.
                    if (!typeof(S).IsValueType)
                    {
                        if (this[0] == null)
                        {
                            throw new SpcfUnsupportedOperationException(
                                "Null compare is not supported in portable sort/searching collection methods.");
                        }
                    }
                }
            }

            /// <summary>
            /// No-arg constructor.
            /// </summary>
            internal SpcfInternalListImpl() : base() 
            { 
            }

            internal SpcfInternalListImpl(int initialCapacity) : base(initialCapacity) 
            {
            }

            internal SpcfInternalListImpl(IEnumerable<S> e) : base(e) 
            {
            }

            /// <summary>
            /// Declared new, not override, so it takes effect only when called through an
            /// SpcfInternalListImpl reference; through a List&lt;T&gt; or IList&lt;T&gt; reference,
            /// the base method runs.
            /// </summary>
            public new int BinarySearch(S item)
            {
                CheckAndThrowForOneItemNullCompare();
                // Searches with SpcfNullCheckComparatorDecorator instead of the default comparer.
                return base.BinarySearch(item, new SpcfNullCheckComparatorDecorator<S>());
            }

            public new void Sort()
            {
                // Like BinarySearch, hides the base Sort and sorts through the null-check
                // decorator, but without the one-item check.
                base.Sort(new SpcfNullCheckComparatorDecorator<S>());
            }

            #region ICloneable Members

            public object Clone()
            {
                // Copies the element references into a new list of this same type, so the copy
                // still has the hiding BinarySearch, Sort and Clone.
                return new SpcfInternalListImpl<S>(this);
            }

            #endregion
        }

    }
}
