using System;
using System.Collections.Generic;

using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// This class is the base for sets that are based on hashing.
    /// </summary>
    [Serializable()]
    internal abstract class SpcfHashSet<T> : SpcfSet<T>, ISpcfCloneable<SpcfHashSet<T>>
    {
        private const long serialVersionUID = 7120980317568350288L;

        /// <summary>
        /// Instances come from the CreateInstance overloads through the factory.
        /// </summary>
        public SpcfHashSet()
        {
        }


        /// <summary>
        /// This method returns a new instance of the SpcfHashSet implementing class.
        /// </summary>
        /// <returns> a SpcfHashSet instance </returns>
        public static SpcfHashSet<S> CreateInstance<S>()
        {
            return SpcfFactory.Instance.CreateHashSet<S>();
        }

        /// <summary>
        /// This method returns a new instance of the SpcfHashSet implementing class.
        /// </summary>
        /// <returns> a SpcfHashSet instance </returns>
        public static SpcfHashSet<S> CreateInstance<S>(SpcfClass typeParam)
        {
            return SpcfFactory.Instance.CreateHashSet<S>(typeParam);
        }

        /// <summary>
        /// This method returns a new instance of the SpcfHashSet implementing class.
        /// </summary>
        /// <param name="initialCapacity"> initialCapacity The initial capacity of the set. </param>
        /// <returns> instance of the SpcfHashSet interface </returns>
        public static SpcfHashSet<S> CreateInstance<S>(int initialCapacity)
        {
            return SpcfFactory.Instance.CreateHashSet<S>(initialCapacity);
        }

        /// <summary>
        /// This method returns a new instance of the SpcfHashSet implementing class.
        /// </summary>
        /// <param name="initialCapacity"> initialCapacity The initial capacity of the set. </param>
        /// <returns> instance of the SpcfHashSet interface </returns>
        public static SpcfHashSet<S> CreateInstance<S>(int initialCapacity, SpcfClass typeParam)
        {
            return SpcfFactory.Instance.CreateHashSet<S>(initialCapacity, typeParam);
        }

        /// <summary>
        /// This method returns a new instance of the SpcfHashSet implementing class
        /// containing all elements from the SpcfCollection specified.
        /// </summary>
        /// <param name="c"> The SpcfCollection can be any implementation, <b>except HashSet</b>.
        /// If you pass a HashSet, you probably want to instead do:<p/>
        /// <code> ISpcfSet s = ((ISpcfSet) aHashSet).Clone(); </code>
        /// </param>
        /// <returns> instance of the SpcfHashSet interface </returns>
        public static SpcfHashSet<S> CreateInstance<S>(SpcfCollection<S> c)
        {
            // The factory builds a new set filled with the elements of c.
            return SpcfFactory.Instance.CreateHashSet<S>(c);
        }

        /// <summary>
        /// This adds an element to the set, if it is not already there.
        /// </summary>
        /// <param name="o"> The object to add to this set. </param>
        /// <returns> true if the object was added to the set, false otherwise. </returns>
        public abstract override bool Add(T o);

        /// <summary>
        /// This copies all of the elements from the specified Collection
        /// into this set.
        /// </summary>
        /// <param name="collection"> The SpcfCollection of objects to add to the set. </param>
        /// <returns> true if the operation was successful.
        /// </returns>
        public abstract override bool AddAll(SpcfCollection<T> collection);

        #region ICloneable members

        /// <summary>
        /// This method will create a clone of the HashSet object on which invoked.
        /// </summary>
        /// <returns> new copy of SpcfHashSet. </returns>
        public abstract SpcfHashSet<T> Clone();

        #endregion

        /// <summary>
        /// This method determines whether an object is in the Set.
        /// </summary>
        /// <param name="obj"> The Object to check existence of in this Set. </param>
        /// <returns> true if the Object is in this Set, false otherwise. </returns>
        public abstract override bool Contains(T obj);

        /// <summary>
        /// This method removes an element from the set if it is in it.
        /// </summary>
        /// <param name="obj"> The Object to remove from this Set.</param>
        /// <returns> true if the Object was in this Set, false otherwise. </returns>
        public abstract override bool Remove(T obj);
    }
}
