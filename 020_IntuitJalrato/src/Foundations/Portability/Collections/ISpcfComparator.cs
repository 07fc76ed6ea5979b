namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    using System.Collections.Generic;
    ///<summary>
    /// This is our Comparator interface.
    ///</summary>
    ///<typeparam name="T">The type of object being compared.</typeparam>
    interface ISpcfComparator<T> : IComparer<T>
    {
        /// <summary>
        /// Compare o1 and o2.
        /// </summary>
        ///<returns>A positive integer if o1 is greater than o2.
        /// Zero if o1 is equal to o2.
        /// Negative integer if o1 is less than o2.</returns>
        int Compare(T o1, T o2);
    }
}
