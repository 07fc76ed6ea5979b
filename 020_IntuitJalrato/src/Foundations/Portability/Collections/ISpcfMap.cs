namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    using System;
    ///<summary>
    /// Non-Generic portion of our map interface.
    ///</summary>
    interface ISpcfMap
    {
        /// <summary>
        /// Returns true if this map contains a mapping for the specified
        /// key.  More formally, returns <tt>true</tt> if and only if
        /// this map contains a mapping for a key <tt>k</tt> such that
        /// <tt>(key==null ? k==null : key.equals(k))</tt>.  (There can be
        /// at most one such mapping.)
        /// </summary>
        /// <param name="Object">key key whose presence in this map is to be tested.
        /// </param>
        /// <returns> <tt>true</tt> if this map contains a mapping for the specified
        /// key.
        ///
        /// </returns>
        /// <exception cref="NullReferenceException"> key is null and this map does not permit null keys ( optional).
        /// </exception>
        Boolean ContainsKeyObject(Object key);

        /// <summary>
        /// Returns the non-generic reference to the value to which this map maps the specified key.  Returns
        /// <tt>null</tt> if the map contains no mapping for this key.  A return
        /// value of <tt>null</tt> does not <i>necessarily</i> indicate that the
        /// map contains no mapping for the key; it is also possible that the map
        /// explicitly maps the key to <tt>null</tt>.  The <tt>containsKey</tt>
        /// operation may be used to distinguish these two cases.
        /// </summary>
        /// <param name="Object">key the key whose associated value is to be returned.
        /// </param>
        /// <returns> the object to which this map maps the specified key, or
        ///         <tt>null</tt> if the map contains no mapping
        ///
        /// for this key.
        /// </returns>
        /// <exception cref="NullReferenceException"> if the key is <tt>null</tt> and this map does not not permit null keys
        ///         (optional).</exception>
        Object GetItemAsObject(Object key);

        /// <summary>
        /// Returns the number of key-value mappings in this map.
        /// </summary>
        /// <returns> the number of key-value mappings in this map.
        /// </returns>
        int Size
        {
            // Counts mappings, including keys that map to null.
            get;
        }
        
    } // EOF: interface ISpcfMap
} // EOF: namespace com.intuit.jalrato.foundations.portability.collections
