using System;

using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// This class is the base for all JALRATO Set classes.
    ///
    /// This class does not provide the implementation for contains(),
    /// remove(), and add(). Rather, it is up to sub-classes to explicitly define
    /// them.
    /// </summary>
    [Serializable()]
    internal abstract class SpcfSet<T> : SpcfCollection<T>, ISpcfSet
    {
        private const long serialVersionUID = -3367851758597430462L;

        /// <summary>
        /// Default constructor.
        /// </summary>	
        public SpcfSet()
        {
        }

        /// <summary>
        /// This method checks for equality between this Set and another Object.
        /// Two sets are equal if they have the same size and every element of
        /// this set is contained in the other set.
        /// </summary>
        /// <param name="o"> The Object to compare this Set against.
        /// </param>
        /// <returns> If the Sets are equal or not. </returns>
        public override Boolean Equals(Object o)
        {
            // Two sets are equal when they have the same size and every element of this set is in
            // the other.
            if (o == null)
            {
                return false;
            }

            if (!(o is ISpcfSet))
            {
                return false;
            }

            ISpcfSet collection = (ISpcfSet)o;

            // A reference check skips the element walk when the set is compared with itself.
            if (this == collection)
            {
                return true;
            }

            if (Size != collection.Size)
            {
                return false;
            }

            ISpcfIterator<T> aIterator = Iterator;

            try
            {
                while (aIterator.HasNext())
                {
                    // ContainsObject lets the other set handle elements whose type differs from
                    // its own, returning false instead of throwing.
                    if (!collection.ContainsObject(aIterator.Next()))
                    {
                        return false;
                    }
                }
            }
            catch (SpcfNoSuchElementException e)
            {
                String str = e.ToString();
                return false;
            }
            catch (SpcfConcurrentModificationException e)
            {
                String str = e.ToString();
                return false;
            }

            return true;
        }

        /// <summary>
        /// This method generates a hashcode for this object as the sum of the
        /// hash codes of its elements. All empty SpcfSets are 0.
        /// </summary>
        /// <returns> A hashcode. </returns>
        public override Int32 GetHashCode()
        {
            Int32 hashCode = 0;
            ISpcfIterator<T> aIterator = Iterator;
            while (aIterator.HasNext())
            {
                // Each element is assumed to be non-null; a null element would throw
                // NullReferenceException here. The sum does not depend on iteration order.
                hashCode += aIterator.Next().GetHashCode();
            }
            return hashCode;
        }

        /// <summary>
        /// This is method determines whether an object is in the Set.
        /// </summary>
        /// <param name="obj"> The Object to check existence of in this Set. </param>
        /// <returns> True if the Object is in this Set, false otherwise. </returns>
        public virtual Boolean ContainsObject(Object obj)
        {
            try
            {
                // A value of the wrong type is reported as absent instead of causing an
                // InvalidCastException.
                return this.Contains((T)obj);
            }
            catch (InvalidCastException cce)
            {
                String val = cce.ToString();
                return false;
            }
        }

        /// <summary>
        /// Subclasses must report their size, which Equals compares before walking the elements.
        /// </summary>
        public abstract override int Size { get; }
    }
}
