using System;
using System.Collections.Generic;

using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// This class bridges the portable HasNext/Next style of iteration to IEnumerator&lt;T&gt;.
    /// Subclasses keep mCurrentItem and mHasCurrentItem up to date.
    /// </summary>
    internal abstract class SpcfIterator<T> : ISpcfIterator<T>, IEnumerator<T>, IDisposable, System.Collections.IEnumerator
    {
        public SpcfIterator()
        {
        }

        #region ISpcfIterator<T> Members

        /// <summary>
        /// This method returns a boolean signifying whether there is a next element in the Iterator. Usually
        /// called by next() and in conditional loops in order to determine if next() can be called or not.
        /// </summary>
        /// <returns> true if there are more elements, false otherwise.
        /// </returns>
        public abstract bool HasNext();

        /// <summary>
        /// This method moves the Iterator forward and returns the contents of the element that the Iterator
        /// is currently at.  Preferably, HasNext() should always be called before the Next method to check that
        /// there are more elements.  Otherwise, an exception will result.
        /// </summary>
        /// <returns> the contents of the element in the Collection that the Iterator is currently "at"
        /// which is then returned from the call to Next()
        /// </returns>
        /// <seealso cref="HasNext()">
        /// Preferred to ensure that the next element exists before calling next. </seealso>
        public abstract T Next();

        /// <summary>
        /// Releases the iterator; does nothing by default.
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// This method is optional and not supported in this JALRATO package.
        /// </summary>
        /// <exception cref="SpcfUnsupportedOperationException">if not implemented</exception>
        public virtual void Remove()
        {
            // Removal through the iterator is never supported by this base.
            throw new SpcfUnsupportedOperationException();
        }

        public abstract bool MoveNext();

        public virtual void Reset()
        {
            // IEnumerator.Reset always throws here, so an enumeration cannot be restarted.
            throw new SpcfUnsupportedOperationException("Not supported for portable code.");
        }

        public virtual T Current
        {
            get 
            { 
                // Reading Current before MoveNext succeeds, or after it returns false, throws
                // rather than returning a stale value.
                if (!mHasCurrentItem)
                    throw new SpcfNoSuchElementException("No element is available.");

                return mCurrentItem; 
            }
        }

        #region IEnumerator Members

        object System.Collections.IEnumerator.Current
        {
            // The non-generic Current goes through the checked Current, so it has the same
            // empty-state exception.
            get { return this.Current; }
        }

        #endregion

        /// <summary>
        /// Subclasses set these from MoveNext; mHasCurrentItem guards the Current getter.
        /// </summary>
        protected T mCurrentItem;
        protected bool mHasCurrentItem;

        #endregion
    }
}
