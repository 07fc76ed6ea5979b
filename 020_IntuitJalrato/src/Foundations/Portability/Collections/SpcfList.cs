using System;
using System.Collections.Generic;

using Intuit.Jalrato.Foundations.Portability.Util;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// SpcfList is an ordered Collection. A list may contain duplicate
    /// elements (if it supports the add operation), and allows access by
    /// position.
    /// 
    /// <p>All the optional subclass methods are provided in this very abstract
    /// form, in order to have the least repeated code. There is no guarantee that
    /// add or set will deep copy the elements, as this is even more abstract that
    /// insertion into a vector. If you do not like the default of shallow copying
    /// for insertion, you must override these methods.</p>
    /// </summary>
    /// <typeparam name="T">type of our list</typeparam>
    [Serializable]
    internal abstract class SpcfList<T> : SpcfCollection<T>, ISpcfList
    {
        #region Private members
        /// <summary>
        /// Compatible with Java 6
        /// </summary>
        private const long serialVersionUID = -6398350187140122489L;

        /// <summary>
        /// A simple hashing constant.
        /// </summary>
        private const int HashConst = 31;

        #endregion

        /// <summary>
        /// Initializes a new instance of the SpcfList class.
        /// </summary>
        public SpcfList()
        {
        }

        /// <summary>
        /// Returns the number of elements in the List.
        /// </summary>
        public abstract override int Size
        {
            // Re-declared abstract so each list type supplies its own count; the range checks
            // below read it on every call.
            get;
        }

        #region Add Methods

        /// <summary>
        /// Adds an object to this list at the specified index.
        /// The index must be above zero and less then the <see cref="Size">Size</see> of the List.
        /// </summary>
        /// <param name="index">The list index that we will add the object.</param>
        /// <param name="obj">The object to add at the specified index.</param>
        public abstract void Add(int index, T obj);

        /// <summary>
        /// Adds all of the elements of the incoming collection at the specified
        /// index, starting at the specified index and increasing from there. The
        /// index must be 0 &lt;= index &lt;= SpcfCollection.Size();
        /// </summary>
        /// <param name="index">The index to add the elements at.</param>
        /// <param name="collection">The collection of elements to add.</param>
        public virtual void AddRange(int index, SpcfCollection<T> collection)
        {
            // The collection must be non-null; an empty one inserts nothing.
            SpcfParamValidator.CheckIsNotNull(collection, "Collection Parameter");
            int pos = index;
            ISpcfIterator<T> e = collection.Iterator;

            while (e.HasNext())
            {
                // pos advances after each insert, so the elements keep their source order. For
                // example, index 2 with [x, y] puts x at 2 and y at 3.
                this.Add(pos, e.Next());
                pos++;
            }
        }

        #endregion

        /// <summary>
        /// Returns the object at the specified index. The index
        /// should be in the range: 0 &lt;= index &lt; SpcfCollection.Size().
        /// </summary>
        /// <param name="index">The index to return an object to.</param>
        /// <returns>The object from this list at the index specified.</returns>
        public abstract T GetItem(int index);

        /// <summary>
        /// Returns the object at the specified index.  The index
        /// should be in the range: 0 &lt;= index &lt; SpcfCollection.Size().
        /// </summary>
        /// <param name="index">The index to get the object.</param>
        /// <returns>The element at index.</returns>
        public virtual object GetItemAsObject(int index)
        {
            // Boxes the element so that ISpcfList callers, such as Equals on another list, can
            // compare without knowing T.
            return (object)GetItem(index);
        }

        /// <summary>
        /// Locates the index of the object that is specified.  This is accomplished
        /// through equals().
        /// If there is more than one object found the first one
        /// encountered, it is the lowest index we return.
        /// </summary>
        /// <param name="obj">The object to find the index of.</param>
        /// <returns>The index of element, or -1 if not found.</returns>
        public abstract int IndexOf(T obj);

        #region remove methods

        /// <summary>
        /// Removes the object at the specified index.  This is an optional method
        /// and results in UnsupportedOperationException will be
        /// thrown if not supported.
        /// </summary>
        /// <param name="index">The index to remove the object at.</param>
        public abstract void RemoveAt(int index);

        /// <summary>
        /// Removes the range of items within the given start and end indexes.
        /// </summary>
        /// <param name="startIndex">The index to begin removal.</param>
        /// <param name="endIndex">The index to end removal.</param>
        /// <returns>
        /// IndexOutOfBoundsException will be thrown if the range given is out of bounds
        /// in relation to the Size of this List.
        /// UnsupportedOperationException if this List does not support remove().
        /// </returns>
        public virtual void RemoveRange(int startIndex, int endIndex)
        {
            // Both bounds are inclusive and must lie in [0, Size - 1], with start <= end.
            if (endIndex >= Size || endIndex < 0)
                throw new SpcfIndexOutOfBoundsException("SpcfList.removeRange(): endIndex");

            if (startIndex >= Size || startIndex < 0)
                throw new SpcfIndexOutOfBoundsException("SpcfList.removeRange(): startIndex");

            if (startIndex > endIndex)
                throw new SpcfIndexOutOfBoundsException("SpcfList.removeRange(): startIndex greater than endIndex");

            // Removes end - start + 1 items, always at startIndex, because each removal shifts the
            // following items down. For example, start 2 and end 4 removes three items, all taken
            // from index 2.
            for (int i=0; i <= endIndex - startIndex; i++)
            {
                this.RemoveAt(startIndex);
            }
        }

        #endregion

        #region Setter Methods

        /// <summary>
        /// Replaces an element in this list with a new value. This method is
        /// optional, and if unsupported may throw UnsupportedOperationException.
        /// </summary>
        /// <param name="index">The index to store the object at.</param>
        /// <param name="obj">The new object to store at that index</param>
        public abstract void SetItem(int index, T obj);

        /// <summary>
        /// Sets in the collection of things starting at the specified
        /// index and placing as many elements in the collection as possible,
        /// increasing from the starting index.
        /// </summary>
        /// <param name="index">The index to insert the collection of objects.</param>
        /// <param name="collection">The collection of elements to insert at the index.</param>
        public virtual void SetRange(int index, SpcfCollection<T> collection)
        {
            // A null collection is rejected; an empty one changes nothing.
            SpcfParamValidator.CheckIsNotNull(collection, "Collection Parameter");

            // Overwrites existing slots only and never grows the list. For example, with Size 5
            // and index 3, two items fit but three throw.
            if (index + collection.Size > Size || index < 0)
                throw new SpcfIndexOutOfBoundsException("SpcfList.setRange(): index");

            ISpcfIterator<T> e = collection.Iterator;
            while (e.HasNext())
            {
                // index is advanced after each write, so the source order is kept.
                this.SetItem(index++, e.Next());
            }
        }
        #endregion

        /// <summary>
        /// Reverses all of the elements in the list. This is an optional method,
        /// because SpcfList is optional.
        /// </summary>
        public virtual void Reverse()
        {
            // Items are copied out last-first, emptying this list; re-adding them in that order
            // gives the reversed list.
            SpcfCollection<T> tempList = SpcfFactory.Instance.CreateArrayList<T>();

            for (int i = this.Size - 1; i >= 0; i--)
            {
                tempList.Add(this.GetItem(i));
                // Removing from the end keeps the earlier indexes valid while the loop counts
                // down.
                this.RemoveAt(i);
            }

            ISpcfIterator<T> it = tempList.Iterator;

            while (it.HasNext())
            {
                // Assumes Add appends at the end; a list whose Add places items elsewhere would
                // not end up reversed.
                this.Add(it.Next());
            }
        }

        #region object overrides

        /// <summary>
        /// Returns true if the incoming object is equal to this SpcfList object.
        /// </summary>
        /// <param name="o">The object to check equality on.</param>
        /// <returns>Returns true if the object is equal to this SpcfList, false otherwise.</returns>
        public override bool Equals(object o)
        {
            // Same reference is equal without walking the elements.
            if (this == o)
            {
                return true;
            }

            if (o == null)
            {
                return false;
            }

            // Any ISpcfList can compare equal, regardless of its concrete type or element type.
            if (!(o is ISpcfList))
            {
                return false;
            }

            ISpcfList thatList = (ISpcfList)o;
            // Different sizes are never equal, and this check keeps the index loop below in range
            // for both lists.
            if (Size != thatList.Size)
            {
                return false;
            }

            try
            {
                for (int i = 0; i < Size; i++)
                {
                    T thisOne = this.GetItem(i);
                    Object thatOne = thatList.GetItemAsObject(i);
                    //if thisOne is null then thatOne should be null too
                    if (thisOne == null && thatOne != null)
                    {
                        return false;
                    }

                    // Element equality uses this list's element Equals against the other list's
                    // boxed value, so the comparison follows this side's rules.
                    if (thisOne != null && !thisOne.Equals(thatOne))
                    {
                        return false;
                    }
                }
            }
            catch (SpcfIndexOutOfBoundsException ix)
            {
                // assert false: Impossible: range verified
                ix.ToString();
                // Reached only if an index read fails despite the size check; such a failure is
                // treated as "not equal".
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the hash code of this object.
        /// </summary>
        /// <returns>Returns the hash code of this object.</returns>
        public override int GetHashCode()
        {
            // Order-sensitive polynomial hash with nulls counted as 0. For example, element hashes
            // 1 and 2 give (0*31+1)*31+2 = 33.
            int hash = 0;
            for (int i = 0; i < this.Size; i++)
            {
                T item = this.GetItem(i);
                hash = hash *  HashConst + (item == null ? 0 : item.GetHashCode());
            }

            return hash;
        }

        #endregion

        /// <summary>
        /// Randomly permutes the order of all the items in the list.
        /// </summary>
        public virtual void Shuffle()
        {
            for (int i = 0; i < Size; i++)
            {
                // The current index is passed as the first argument, because Swap requires index1
                // <= index2.
                Swap(i, SpcfMath.RandomInt(i, Size));
            }
        }

        /// <summary>
        /// Swaps the items at the specified indexes.
        /// </summary>
        /// <param name="index1">The first index of the item to swap.</param>
        /// <param name="index2">The second index of the item to swap.</param>
        public virtual void Swap(int index1, int index2)
        {
            // Both indexes must be in [0, Size - 1].
            if ( index1 < 0 || index1 >= Size )
                throw new SpcfIndexOutOfBoundsException("SpcfList swap index out of bounds.");

            if ( index2 < 0 || index2 >= Size )
                throw new SpcfIndexOutOfBoundsException("SpcfList swap index out of bounds.");

            // The argument order is part of the contract: index1 must not exceed index2, otherwise
            // an exception is thrown.
            if ( index1 > index2 )
                throw new SpcfIllegalArgumentException("SpcfList swap index1 > index2.");

            // Equal indexes are a no-op.
            if ( index1 == index2 ) 
                return;

            T item = default(T);
            
            item = GetItem(index1);
            // After this removal the later items shift down by one, so the second insert position
            // is index2 - 1.
            RemoveAt(index1);
            Add(index2-1, item);

            // The indexes here refer to the list after the first remove and insert.
            item = GetItem(index2);
            RemoveAt(index2);
            Add(index1, item);            
        }
    }
}
