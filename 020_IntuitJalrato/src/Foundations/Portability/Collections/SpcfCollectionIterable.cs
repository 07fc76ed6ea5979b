using System;
using System.Collections;
using System.Collections.Generic;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// SpcfCollectionIterable is the base class for all SPC Collection Classes.
    /// It implements the .Net generic IEnumerable methods.
    /// This is needed since .Net classes do not derive from the generic IEnumerable.
    /// Thus to use IEnumerable delegator methods we need to inherit in the our own SPC component.
    /// </summary>
    /// <typeparam name="T">the Type for this Collection</typeparam>
    [Serializable]
    internal abstract class SpcfCollectionIterable<T> : IEnumerable<T>
    {
        /// <summary>
        /// Returns an Iterator over the elements of this collection.
        /// </summary>
        public abstract ISpcfIterator<T> Iterator
        {
            // GetEnumerator returns this directly, so implementations should hand out a new
            // iterator per read for repeated enumeration to work.
            get;
        }

        #region IEnumerable<T> Members

        /// <summary>
        /// Implementation of the .Net generic IEnumerable GetEnumerator()
        /// This allows the SPC SDK to use the iterator pattern provided within .Net.
        /// The implementation provides the mapping from the .Net Iterable to the SPC {@link Iterator} interface. 
        /// </summary>
        /// <returns>a system IEnumerator object</returns>
        public virtual IEnumerator<T> GetEnumerator()
        {
            // Relies on ISpcfIterator<T> being an IEnumerator<T>; no wrapping is done.
            return this.Iterator;
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Override IEnumerable to prevent infinite recursion of this object 
        /// within the collection
        /// </summary>
        /// <returns>An gettable IEnumerator to the collection</returns>
        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Delegates to the generic version so that non-generic enumeration yields the same
            // sequence.
            return ((IEnumerable<T>)this).GetEnumerator();
        }

        #endregion

        #region String override

        /// <summary>
        /// String representation of a Collection object
        /// </summary>
        /// <returns>Returns a string representation of object</returns>
        public override string ToString()
        {
            // Output format is "[a, b, c]", and an empty collection gives "[]".
            SpcfStringBuilder buffer = SpcfFactory.Instance.CreateStringBuilder();
            buffer.Append("[");

            IEnumerator<T> it = this.Iterator;

            // The element is fetched first and the next position is probed afterward, so ", " is
            // written only between items and never after the last one.
            bool hasNext = it.MoveNext();
            while (hasNext)
            {
                T o = it.Current;

                bool thisRef = false;
                try
                {
                    // A collection holding itself would recurse forever in ToString, so that
                    // element is printed as "(this Collection)". Any failure in the check is
                    // ignored and the element is printed normally.
                    SpcfCollectionIterable<T> eceo = o as SpcfCollectionIterable<T>;
                    if (eceo == this)
                    {
                        thisRef = true;
                    }
                }
                catch (Exception)
                {
                }
                // Null elements print as the text "null" rather than throwing.
                buffer.Append(thisRef ? "(this Collection)" : (o == null ? "null" : o.ToString()));
                hasNext = it.MoveNext();
                if (hasNext)
                {
                    buffer.Append(", ");
                }
            }
            buffer.Append("]");

            return buffer.ToString();
        }

        #endregion
    }
}
