namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    using System;
    using Intuit.Jalrato.Foundations.Portability.Reflect;

    /// <summary>
    /// <para>SpcfTreeSet is an implementation of the Set interface. It  can be used to store
    /// instances of the objects that implement the ISpcfComparable.</para>
    /// <para>The iterator  implementation for TreeSet provides an
    /// in-order traversal of the underlying tree.</para>
    /// </summary>
    [Serializable()] 
    abstract class SpcfTreeSet<T> : SpcfSet<T>, ISpcfCloneable<SpcfTreeSet<T>> {

        #region Constants

        /// <summary>
        /// Private serialization identifier, not read anywhere in the class.
        /// </summary>
        private const long serialVersionUID = -519309489124953725L;

        #endregion
        
        #region Constructors
        
        /// <summary>
        /// default constructor
        /// </summary>
        public SpcfTreeSet() {
        } /* SpcfTreeSet() */


        /// <summary>
        /// Instantiates a SpcfTreeSet for the specified type param.
        /// </summary>
        /// <typeparam name="S">The element type on the SpcfTreeSet.</typeparam>
        new public static SpcfTreeSet<S> CreateInstance<S>() {
            // Each overload hides the SpcfSet factory and returns a sorted set from the central
            // factory.
            return SpcfFactory.Instance.CreateTreeSet<S>();
        } /* CreateInstance() */
        
        
        /// <summary>
        /// Instantiates a SpcfTreeSet for the specified type param.
        /// </summary>
        /// <typeparam name="S">The element type on the SpcfTreeSet.</typeparam>
        /// <param name="typeParam">type describing the generic parameter</param>
        new public static SpcfTreeSet<S> CreateInstance<S>(SpcfClass typeParam) {
            return SpcfFactory.Instance.CreateTreeSet<S>(typeParam);
        } /* CreateInstance() */
        
        
        /// <summary>
        /// Instantiates a SpcfTreeSet for the specified type param.
        /// </summary>
        /// <typeparam name="S">The element type on the SpcfTreeSet.</typeparam>
        new public static SpcfTreeSet<S> CreateInstance<S>(
            ISpcfComparator<S> c) {
            // The comparator defines the element order; no null check happens here.
            return SpcfFactory.Instance.CreateTreeSet<S>(c);
        } /* CreateInstance() */

        #endregion
        
        #region Public and Private utilities methods

        /// <see cref="java.util.Set#add(Object)" />
        public abstract override bool Add(T obj);


        /// <see cref="java.util.Set#addAll(SpcfCollection)" />   
        public abstract override bool AddAll(SpcfCollection<T> collection);


        /// <summary>
        /// Creates a copy of this set.
        /// </summary>
        public abstract SpcfTreeSet<T> Clone();


        /// <see cref="java.util.Set#contains(Object)" />   
        public abstract override bool Contains(T obj);


        /// <see ref="java.util.Set#remove(Object)" />
        public abstract override bool Remove(T obj);

        /// <see cref="java.util.SortedSet#first()" />   
        public abstract T First();

        /// <see cref="java.util.SortedSet#last()" />   
        public abstract T Last();
        
        /// <see cref="java.util.SortedSet#comparator()" />   
        public abstract ISpcfComparator<T> Comparator();

        #endregion
    }
} /* end of TreeSet class definition */
