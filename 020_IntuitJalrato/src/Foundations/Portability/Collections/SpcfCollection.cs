using System;
using System.Collections.Generic;

using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// SpcfCollection is the classical collection containing elements. Typical
    /// containers include Vector and Bag, while List and Set are special cases of
    /// a Collection.\n
    /// <p>This interface is the base for the {@link ISpcfSet} and {@link ISpcfList}.
    /// If you need functionality beyond the minimal methods defined here, you must
    /// use the sub-interfaces
    /// </p>
    /// 
    /// <p>Defining an equals() method that ignores the order of the elements is not
    /// compatible with the List interface. Also, the fail-fast iterator idea
    /// creates problems if you define equals(). Finally, it is generally bad to
    /// override equals() and not hashCode(), but this is not required here. Use
    /// caution when defining your own equals().</p>
    /// 
    /// <p>All methods are provided for implementers, though some are optional.</p>
    /// </summary>
    /// <typeparam name="T">Type of our collection</typeparam>
    [Serializable]
    internal abstract class SpcfCollection<T> : SpcfCollectionIterable<T>, ISpcfParameterizedType
    {
        /// <summary>
        /// Compatible with Java 6
        /// </summary>
        private const long serialVersionUID = 6250160947165134016L;

        #region Protected members
        /// <summary>
        /// Generic type parameters for this type.
        /// </summary>
        protected SpcfClass[] mTypeParameters = null;
        #endregion

        /// <summary>
        /// Initializes a new instance of the SpcfCollection class.
        /// </summary>
        public SpcfCollection()
        {
        }

        #region Add Method

        /// <summary>
        /// Adds an object to this Collection.
        /// Returns true if the Collection is modified as a
        /// result of the call, false if there was no change.
        /// Some Collections do not allow multiple instances of
        /// the same object so might not add the object requested.
        /// </summary>
        /// <param name="obj">The object to add.</param>
        /// <returns>Returns true if the Collection changed as a result of
        /// the call, false otherwise.</returns>
        public abstract bool Add(T obj);

        #endregion

        /// <summary>
        /// Adds all the elements in the Collection to 
        /// this Collection.
        /// </summary>
        /// <param name="collection">The Collection of objects to add.</param>
        /// <returns>Returns true if the Collection changed as a result of the call, false otherwise.</returns>
        public abstract bool AddAll(SpcfCollection<T> collection);

        /// <summary>
        /// Adds all the elements in the given array to
        /// this Collection.
        /// </summary>
        /// <param name="array">The array of objects to add.</param>
        /// <returns>Returns true if the Collection changed as a result of the call, false otherwise.</returns>
        public virtual bool AddArray(T[] array) 
        {
            // A null array is rejected up front; a zero-length array adds nothing and returns
            // false.
            SpcfParamValidator.CheckIsNotNull(array, "Array Argument");

            bool result = false;
            
            // Each element goes through Add, so a collection that refuses duplicates may skip some
            // items while still returning true for the rest.
            for (int i = 0; i < array.Length; i++) 
            {
                if (this.Add(array[i]))
                {
                    result = true;
                }
            }

            return result;
        }

        #region clear Method

        /// <summary>
        /// Removes all the objects from this collection.  This is the first
        /// possible optional operation.
        ///
        /// UnsupportedOperationExceptionif this Collection is immutable.
        /// </summary>
        public abstract void Clear();

        #endregion


        #region Contains Method

        /// <summary>
        /// Returns true if the requested object is in
        /// the Collection, otherwise it returns false.
        /// </summary>
        /// <param name="obj">The object to look for in the Collection.</param>
        /// <returns>True is the Collection contains the specified object.</returns>
        /// <remarks>In the case of equal objects returns true if they are either the same instance or, if not the same instance
        /// testing for equality returns true when testing for equality.</remarks>
        public abstract bool Contains(T obj);

        #endregion

        /// <summary>
        /// Returns true if this collection contains all the elements in the given collection.
        /// </summary>
        /// <param name="c">The Collection of objects to verfiy.</param>
        /// <returns>Returns true if the Collection and all the objects in the incoming Collection are the same.</returns>
        public virtual bool ContainsAll(SpcfCollection<T> c)
        {
            // A null argument is treated as "not contained" rather than as an error.
            if (c == null)
                return false;

            // An empty collection is contained in anything, including an empty one.
            if (c.Size == 0)
                return true;

            ISpcfIterator<T> it = c.Iterator;
            while (it.HasNext())
            {
                T item;
                // A failure while reading the argument's iterator ends the check with false
                // instead of propagating.
                try
                {
                    item = it.Next();
                }
                catch (Exception)
                {
                    return false;
                }

                if (!this.Contains(item))
                {
                    return false;
                }
            }

            return true;
        }

        #region is empty Method

        /// <summary>
        /// Returns true if the size of the Collection ==0
        /// </summary>
        /// <returns>true if the size of the Collection ==0</returns>
        public virtual bool IsEmpty()
        {
            // Relies entirely on the derived Size; there is no separate empty flag.
            return (this.Size == 0);
        }

        #endregion

        #region Propertoes

        /// <summary>
        /// Gets or sets the the type(s) of the parameterized type.
        /// </summary>
        /// <value>The type(s) of the parameterized type.  If parameterized
        /// by a non-generic type, SpcfTypeUtil can be used to acquire the SpcfClass 
        /// object.</value>
        public virtual SpcfClass[] TypeParams
        {
            get
            {
                // May be null when the collection was created without type parameters.
                return mTypeParameters;
            }
            set
            {
                mTypeParameters = value;
            }
        }

        #endregion

        #region Remove Method

        /// <summary>
        /// Removes the requested object from the collection (if that object 
        /// instance is found in the Collection).
        /// Returns true if the Collection is modified as a
        /// result of the call, false if there was no change.
        /// </summary>
        /// <param name="obj">The object to look for and remove.</param>
        /// <returns>Returns true if the Collection changed as a result
        /// of the call, false otherwise.</returns>
        public abstract bool Remove(T obj);

        #endregion

        /// <summary>
        /// Removes all the objects in the incoming Collection from this collection.
        /// Returns true if the Collection has changed as a result of removing the
        /// objects in the incoming Collection from this Collection.
        /// This method uses Equals to compare objects.
        /// </summary>
        /// <param name="c">The Collection of objects to try to remove from this Collectionk.</param>
        /// <returns>Returns true if the Collection changed as a result of the
        /// call, false otherwise.</returns>
        public virtual bool RemoveAll(SpcfCollection<T> c)
        {
            // Null and empty arguments are both a no-op that reports no change.
            if ((c == null) || (c.Size == 0))
                return false;

            bool result = false;

            ISpcfIterator<T> it   = c.Iterator;

            while (it.HasNext())
            {
                try
                {
                    T item = it.Next();
                    // Contains is checked first so the result turns true only when a matching
                    // element is actually present. Each matching value leads to one Remove call.
                    if (this.Contains(item))
                    {
                        this.Remove(item);
                        result = true;
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps only the objects of this collection that are contained in the incoming Collection.
        /// Returns true if the Collection has changed as a result of removing the
        /// objects not contained in the incoming Collection from this Collection.
        /// This method uses Equals to compare objects.
        /// </summary>
        /// <param name="c">The Collection of objects to retain in this Collection.</param>
        /// <returns>Returns true if the Collection changed as a result of the
        /// call, false otherwise.</returns>
        public virtual bool RetainAll(SpcfCollection<T> c)
        {
            // A null argument leaves this collection untouched and reports no change.
            if (c == null)
                return false;

            bool removed = false;

            // Items to drop are gathered first and removed after the loop, because removing while
            // walking this collection's own iterator would disturb it.
            SpcfCollection<T> temp = SpcfFactory.Instance.CreateArrayList<T>();

            ISpcfIterator<T> it   = this.Iterator;

            while (it.HasNext())
            {
                T item = it.Next();
                // Membership is decided by the argument's Contains, so its equality rules decide
                // what stays.
                if (!c.Contains(item))
                {
                    temp.Add(item);
                    removed = true;
                }
            }

            // Removal reuses RemoveAll, which compares with Equals, so every element equal to a
            // gathered item is targeted.
            this.RemoveAll(temp);

            return removed;
        }

        /// <summary>
        /// Returns the size of the Collection, that is
        /// the number elements in the Collection.
        /// </summary>
        /// <returns>The number of elements in the Collection.</returns>
        public abstract int Size
        {
            // Count of elements; IsEmpty, ContainsAll and RemoveAll all depend on it.
            get;
        }

        /// <summary>
        /// Returns an array containing of all the objects in the Collection.
        ///
        /// Changes to the Collection do not update the array and changes to the
        /// array are not reflected in the Collection.
        ///
        /// objects are returned in any order which could vary from call to call.
        /// The array may or may not contain null elements if the Collection
        /// contains null.
        ///
        /// All behavior defined in this method is optional.
        /// </summary>
        /// <returns>An Object[] representing the same elements as in the Collection.</returns>
        public abstract object[] ToArray();

        /// <summary>
        /// Returns an array containing all the objects in the Collection whose
        /// runtime type is that of the passed in array.
        ///
        /// Uses the API from java.lang.reflect.Array to make an array of the
        /// runtime type of the passed in array.
        /// If the object will fit into the array provided then it is stored there. 
        /// Otherwise it will make a new array.
        /// If the array will fit all objects in the Collection with room to spare 
        /// then a
        /// null element is placed at the end of the array to signify the end of the 
        /// data.
        ///
        /// Changes to the Collection do not update the array, the array does not update 
        /// the Collection.
        ///
        /// Objects are returned in any order which could vary from call to call.
        /// It may or may not contain null elements if the Collection contains null 
        /// values. 
        ///
        /// IllegalArgumentException is thrown when any object in the Collection is not an instance of
        /// the component type of the array.
        ///
        /// NullPointerException is thrown if the array provided is null.
        ///
        /// All behavior defined in this method is optional.
        /// </summary>
        /// <param name="a"> An initial array used for determining the runtime type of the new array.</param>
        /// <returns>An Object[] representing all of the elements of the Collection.</returns>
        public abstract E[] ToArray<E>(E[] a);
    }
}
