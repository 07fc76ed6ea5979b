namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    using System;
    ///<summary>
    /// Non-Generic portion of our set interface.
    ///</summary>
    interface ISpcfSet
    {
        /// <summary>
        /// Returns true if this set contains the specified element. More formally,
        /// returns true if and only if this set contains an element
        /// <code>e</code> such that <code>(o==null ? e==null :
        /// o.equals(e))</code>.
        /// </summary>
        ///<returns>True if this set contains the object specified.</returns>
        bool ContainsObject(Object obj);

        /// <summary>
        /// Compares the specified object with this set for equality.  Returns
        /// <tt>true</tt> if the given object is also a set, the two sets have
        /// the same size, and every member of the given set is contained in
        /// this set.  This ensures that the <tt>equals</tt> method works
        /// properly across different implementations of the set interface.
        ///</summary>
        ///<returns>True if the specified object is the same as this object.</returns>
        bool Equals(Object o);

        /*
         * We do not directly know with no constraints, which super class the
         * derived T was; therefore we cannot specify the proper
         * type here. Instead we rely on the child to override hashCode
         * using Object as the param.
         *
         * Returns the hash code value for this object.
         */
        /// <summary>
        /// Returns the hash code value for this collection.
        /// </summary>
        /// <returns>Returns the hash code value for this collection.</returns>
        int GetHashCode();

        /// <summary>
        /// Returns the number of elements in this set.
        /// </summary>
        int Size
        {
            // Count of distinct elements, because a set holds no duplicates.
            get;
        }

    } // EOF: interface ISpcfSet
} // EOF: namespace com.intuit.jalrato.foundations.portability.collections
