namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// SpcfCollectionsUtil contains a set of utility methods.
    /// Search, sort, comparator, and empty Collection methods.
    /// </summary>
    internal abstract class SpcfCollectionsUtil
    {
        #region private members
        /// <summary>
        /// Shared implementation for all static helpers; it is assigned once in the static
        /// constructor.
        /// </summary>
        private static SpcfCollectionsUtil sCollectionsUtil;

        protected abstract void DoSort<T>(SpcfList<T> list); 
        protected abstract void DoSort<T>(SpcfList<T> list, ISpcfComparator<T> c);
        protected abstract int DoSearch<T>(SpcfList<T> list, T obj); 
        protected abstract int DoSearch<T>(SpcfList<T> list, T obj, ISpcfComparator<T> c);
        protected abstract SpcfSet<T> DoEmptySet<T>();
        protected abstract SpcfList<T> DoEmptyList<T>();
        protected abstract SpcfMap<K,V> DoEmptyMap<K,V>();
        #endregion

        /// <summary>
        /// Initializes a new instance of the SpcfCollectionsUtil class.
        /// </summary>
        public SpcfCollectionsUtil()
        {
        }

        static SpcfCollectionsUtil()
        {
            // Runs before first static use; every helper on this type depends on the factory
            // succeeding here.
            sCollectionsUtil = SpcfFactory.Instance.CreateCollectionsUtil();
        }

        /// <summary>
        /// Returns an empty Set of the specified generic type.  
        /// The Set is serializable and immutable. 
        /// </summary>
        /// <typeparam name="T">The type parameter.</typeparam>
        /// <returns>Returns an emptyset.</returns>
        public static SpcfSet<T> EmptySet<T>()
        {
            // Documented as immutable, so adding to the returned set should be expected to fail.
            return sCollectionsUtil.DoEmptySet<T>();
        }

        /// <summary>
        /// Returns an empty List of the specified generic type.  
        /// The List is serializable and immutable. 
        /// </summary>
        /// <typeparam name="T">The type parameter.</typeparam>
        /// <returns>Returns an empty list.</returns>
        public static SpcfList<T> EmptyList<T>()
        {
            // Documented as immutable; callers needing a mutable list must create their own.
            return sCollectionsUtil.DoEmptyList<T>();
        }

        /// <summary>
        /// Returns an empty Map of the specified generic types.  
        /// The Map is serializable and immutable. 
        /// </summary>
        /// <typeparam name="K">The key type parameter.</typeparam>
        /// <typeparam name="V">The value type parameter.</typeparam>
        /// <returns>Returns an emtpy map.</returns>
        public static SpcfMap<K, V> EmptyMap<K,V>()
        {
            // Documented as immutable, like the empty set and empty list.
            return sCollectionsUtil.DoEmptyMap<K,V>();
        }

        /// <summary>
        /// Sorts the specified list into ascending order, according to the natural ordering of its elements.
        /// </summary>
        /// <typeparam name="T">The SpcfList type</typeparam>
        /// <param name="list">The list to be sorted.</param>
        public static void Sort<T>(SpcfList<T> list) 
        {
            // Sorts the list in place by natural ordering, as defined by the concrete DoSort.
            sCollectionsUtil.DoSort(list);
        }

        /// <summary>
        /// Sorts the specified list according to the order induced by the specified comparator.
        /// </summary>
        /// <typeparam name="T">The SpcfList type.</typeparam>
        /// <param name="list">The list to be sorted.</param>
        /// <param name="c">The comparator to determine the order of the list.</param>
        public static void Sort<T>(SpcfList<T> list, ISpcfComparator<T> c) 
        {
            // Search with this same comparator afterward for meaningful results.
            sCollectionsUtil.DoSort(list, c);
        }

        /// <summary>
        /// Searches the specified list for the specified object using the binary search
        /// algorithm.
        /// </summary>
        /// <typeparam name="T">The SpcfList type.</typeparam>
        /// <param name="list">The List to be sorted.</param>
        /// <param name="key">The key to be search for.</param>
        /// <returns>Returns the index of the search key, if it is contained in the list; otherwise, (-(insertion point) - 1) The insertion point is defined as the point at which the key would be inserted into the list: the index of the first element greater than the key, or list.size() if all elements in the list are less than the specified key. Note that this guarantees that the return value will be >= 0 if and only if the key is found.</returns>
        public static int Search<T>(SpcfList<T> list, T key)
        {
            // A negative result encodes the insertion point: -(point) - 1. For example, -3 means
            // the key would go at index 2.
            return sCollectionsUtil.DoSearch<T>(list, key);
        }

        /// <summary>
        /// Searches the specified list for the specified object using the binary
        /// search algorithm.  The list must be sorted into ascending order
        /// according to the specified comparator (as by the
        /// {@link #sort(List, Comparator) sort(List, Comparator)}
        /// method), prior to making this call.  If it is not sorted, the results are
        /// undefined.  If the list contains multiple elements equal to the specified
        /// object, there is no guarantee which one will be found.  This method uses the comparator
        /// provided to do the comparisons.
        /// </summary>
        /// <typeparam name="T">The SpcfList type.</typeparam>
        /// <param name="list">The List to be sorted.</param>
        /// <param name="key">The key to be set for in the list.</param>
        /// <param name="c">The comparator by which to determine the order of the list.</param>
        /// <returns>Returns the index of the search key, if it is contained in the list; otherwise, (-(insertion point) - 1) The insertion point is defined as the point at which the key would be inserted into the list: the index of the first element greater than the key, or list.size() if all elements in the list are less than the specified key. Note that this guarantees that the return value will be >= 0 if and only if the key is found.</returns>
        public static int Search<T>(SpcfList<T> list, T key, ISpcfComparator<T> c)
        {
            // The list must already be ordered by c. With duplicates, any matching index may be
            // returned.
            return sCollectionsUtil.DoSearch<T>(list, key, c);
        }

        /// <summary>
        /// Initializes and returns a new instance of the SpcfCollectionsUtil class.
        /// </summary>
        /// <returns>Returns a new instance of the SpcfCollectionsUtil class.</returns>
        public static SpcfCollectionsUtil CreateInstance() 
        {
            // Returns a new factory-made instance that is independent of the shared one used by
            // the statics.
            return SpcfFactory.Instance.CreateCollectionsUtil();
        }
    }
}
