namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    using System;
    ///<summary>
    /// Non-Generic portion of our list interface.
    ///</summary>
    interface ISpcfList
    {
        /// <summary>
        /// Compares the specified object with this list for equality.  Returns
        /// <tt>true</tt> if and only if the specified object is also a list, both
        /// lists have the same size, and all corresponding pairs of elements in
        /// the two lists are <i>equal</i>.  (Two elements <tt>e1</tt> and
        /// <tt>e2</tt> are <i>equal</i> if <tt>(e1==null ? e2==null :
        /// e1.equals(e2))</tt>.)  In other words, two lists are defined to be
        /// equal if they contain the same elements in the same order.
        ///
        /// </summary>
        /// <param name="object"> the object to be compared for equality with this list.
        /// </param>
        /// <returns> true if the specified object is equal to this list.
        /// </returns>
        Boolean Equals(Object o);

        /// <summary>
        ///  Returns the hash code for this object.  This method is
        /// supported for the benefit of hashtables such as those provided by
        /// SpcfHashMap.
        /// </summary>
        /// <returns>     a hash code value for this object.</returns>
        int GetHashCode();
        
        /// <summary>
        /// Returns a non-generic reference to the element at the specified position in this list.
        /// </summary>
        /// <param name="int"> index index of element to return.
        /// </param>
        /// <returns> a non-generic reference to the element at the specified position in this list.
        ///
        /// </returns>
        /// <exception cref="IndexOutOfRangeException"> if index is out of range <tt>(index &lt; 0 || index &gt;=
        ///         Size)</tt>.</exception>
        Object GetItemAsObject(int index);
        
        /// <summary>
        /// Returns the number of elements in this list.
        ///
        /// </summary>
        /// <returns> the number of elements in this list.
        /// </returns>
        int Size
        {
            // Count of elements; a valid index is at least 0 and less than Size.
            get;
        }
        
    } // EOF: interface ISpcfList
} // EOF: namespace com.intuit.jalrato.foundations.portability.collections
