using System;
using System.Collections;
using System.Collections.Generic;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// SpcfMapIterable is the base class for all SPC Map Classes
    /// It implements the .Net generic IEnumerable methods
    /// This is needed since .Net classes do not derive from the generic IEnumerable
    /// Thus to use IEnumerable delegator methods we need to inherit in the our own SPC component
    /// </summary>
    /// <typeparam name="K">key type</typeparam>
    /// <typeparam name="V">value type</typeparam>
    [Serializable]
    internal abstract class SpcfMapIterable<K, V> : IEnumerable<SpcfPair<K, V>>, ISpcfMap
    {
        #region IEnumerable<SpcfPair<K, V>> Members
        /// <summary>
        /// Implemenation of the .Net generic IEnumerable GetEnumerator().
        /// This allows the SPC SDK to use the iterator pattern provided within .Net.
        /// The implementation provides the mapping from the .Net Iterable to the SPC {@link Iterator}.
        /// </summary>
        /// <returns>Returns a program map object {@link Iterator}</returns>
        public virtual IEnumerator<SpcfPair<K, V>> GetEnumerator()
        {
            // The SPC iterator is itself an IEnumerator of pairs, so it is returned directly with
            // no adapter. Each call gets whatever the derived Iterator property returns.
            return this.Iterator;
        }

        #endregion

        #region IEnumerable Members
        /// <summary>
        /// Implemenation of the .Net IEnumerable GetEnumerator()
        /// This allows the SPC SDK to use the iterator pattern provided within .Net
        /// The implementation provides the mapping from the .Net Iterable to the SPC {@link Iterator}
        /// </summary>
        /// <returns>Returns a system {@link IEnumerator} object
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator() 
        {
            // Routes the non-generic path through the generic one, so both enumerations yield the
            // same pairs.
            return ((IEnumerable<SpcfPair<K, V>>)this).GetEnumerator();
        }

        #endregion

        #region ISpcfMap Members

        /// <summary>
        /// Checks whether the map contains the given key.
        /// </summary>
        /// <param name="key">The key to lookup</param>
        /// <returns>True if the map contains the given key.</returns>
        public abstract bool ContainsKeyObject(object key);

        /// <summary>
        /// Gets the value associated with this key in the map.
        /// </summary>
        /// <param name="key">the key value to retrieve from the map.</param>
        /// <returns>The object or value associated with this key.</returns>
        public abstract object GetItemAsObject(object key);

        /// <summary>
        /// Get the size of the map.
        /// </summary>
        /// <returns>The number of entries in the map.</returns>
        public abstract int Size
        {
            // Number of entries, as reported by the derived map.
            get;
        }

        /// <summary>
        /// Returns an Iterator of map entries.  These entries are the map key-value
        /// pairs and can be accessed using {@link Pair#GetKey} and {@link Pair#GetValue}.
        /// </summary>
        /// <returns>An Iterator over the set of entries which this map contains.</returns>
        public abstract ISpcfIterator<SpcfPair<K,V>> Iterator
        {
            // Every GetEnumerator call reads this property, so a derived class should return a
            // fresh iterator each time for foreach to restart.
            get;
        }

        #endregion
    }
}
