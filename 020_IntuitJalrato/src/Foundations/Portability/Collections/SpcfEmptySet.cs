using System;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// This is an empty Set implementation for portability
    /// </summary>
    [Serializable()]
    internal abstract class SpcfEmptySet<T> : SpcfSet<T>
    {
        private const long serialVersionUID = -5148164565571813171L;

        /// <summary>
        /// Returns the elements of this set as an array.
        /// </summary>
        public abstract override object[] ToArray();

        /// <summary>
        /// Returns the elements of this set in the given array type.
        /// </summary>
        public abstract override E[] ToArray<E>(E[] a);

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SpcfEmptySet()
        {
        }

        /// <summary>
        /// This method determines whether two Collections are equal.
        /// An empty set equals any set of size 0.
        /// </summary>
        /// <param name="o"> The object to compare with
        /// </param>
        /// <returns> If the Object passed in is an empty set or not. </returns>
        public override Boolean Equals(Object o)
        {
            // This empty set equals any ISpcfSet of size 0.
            return (o is ISpcfSet && (((ISpcfSet)o).Size == 0));
        }

        /// <summary>
        /// This method generates a hashcode for this object.
        /// All empty SpcfSets are 0.
        /// </summary>
        /// <returns> A hashcode. </returns>
        public override Int32 GetHashCode()
        {
            // A constant 0 matches the element sum of an empty SpcfSet, so the hash stays
            // consistent.
            const Int32 hashCode = 0;
            return hashCode;
        }

        /// <summary>
        /// This adds an element to the set, if it is not already there.
        /// Specification of this method will always return false.
        /// </summary>
        /// <param name="obj"> The object to add to this set. </param>
        /// <returns> false </returns>
        public override bool Add(T obj)
        {
            // Nothing is added, so the set stays empty.
            return false;
        }

        /// <summary>
        /// This copies all of the elements from the specified Collection
        /// into this set. It has no effect on this class and always
        /// returns false.
        /// </summary>
        /// <param name="collection"> The SpcfCollection of objects to add to the set. </param>
        /// <returns> false </returns>
        public override bool AddAll(SpcfCollection<T> collection)
        {
            return false;
        }

        /// <summary>
        /// This empties the set of all elements. Class method
        /// will have no implementation for this class.
        /// </summary>
        public override void Clear()
        {
        }

        /// <summary>
        /// This method determines whether an object is in the Set.
        /// This particular implementation will always return false
        /// because we are representing an empty set, therefore, it will
        /// not be in the set.
        /// </summary>
        /// <param name="obj"> The Object to check existence of in this Set. </param>
        /// <returns> false </returns>
        public override bool Contains(T obj)
        {
            return false;
        }

        /// <summary>
        /// This method removes an element from the set if it is in it.
        /// This method will always return false for this implementation of the set,
        /// since we are representing an empty set.
        /// </summary>
        /// <param name="obj"> O The Object to remove from this Set.
        /// </param>
        /// <returns> false </returns>
        public override bool Remove(T obj)
        {
            return false;
        }

        /// <summary>
        /// This method returns a new instance of the SpcfEmptySet implementing class.
        /// </summary>
        /// <returns> a SpcfEmptySet instance </returns>
        public static SpcfSet<S> CreateInstance<S>()
        {
            return SpcfFactory.Instance.CreateEmptySet<S>();
        }

        /// <summary>
        /// This method returns a new instance of the SpcfEmptySet implementing class.
        /// </summary>
        /// <returns> a SpcfEmptySet instance </returns>
        public static SpcfSet<S> CreateInstance<S>(SpcfClass typeParam)
        {
            return SpcfFactory.Instance.CreateEmptySet<S>(typeParam);
        }

        public override int Size
        {
            // Fixed at 0, which Equals and GetHashCode rely on.
            get { return 0; }
        }
    }
}
