using System;

using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// SpcfArrayList is an array-based implementation.  It uses the {@link #mTypeParameters}
    /// field to perform compile-type checking to ensure the correct type parameters are used.
    /// If this field is not set, then no compile-time checking is performed.  The initialize
    /// methods were added to allow the SDK to ensure compile-time checking
    /// </summary>
    ///<typeparam name="T">the type of the object for the array</typeparam>
    [Serializable]
    internal abstract class SpcfArrayList<T> : SpcfList<T>, ISpcfCloneable<SpcfArrayList<T>>
	{
        /// <summary>
        /// Compatible with Java 6
        /// </summary>
        private const long serialVersionUID = -9107299750687549153L;

        /// <summary>
        /// Initializes a new instance of the SpcfArrayList class.
        /// </summary>
        public SpcfArrayList()
        {
        }

        #region Public methods


        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>A clone of this object.</returns>
        public abstract SpcfArrayList<T> Clone();

        #endregion

        #region Initializer methods

        /// <summary>
        /// Initializes a new instance of the SpcfArrayList class that is empty.
        /// </summary>
        /// <typeparam name="S">The type of Object for this list.</typeparam>
        /// <returns>Returns a new SpcfArrayList.</returns>
        public static SpcfArrayList<S> CreateInstance<S>()
        {
            // All four overloads delegate to the factory singleton, so the concrete list type is
            // decided there.
            return SpcfFactory.Instance.CreateArrayList<S>();
        }


        /// <summary>
        /// Initializes a new instance of the SpcfArrayList class with the specified type parameter.
        /// </summary>
        /// <typeparam name="S">The type of Object for this list.</typeparam>
        /// <param name="typeParam">The object type that this list contains.</param>
        /// <returns>Returns a new SpcfArrayList.</returns>
        public static SpcfArrayList<S> CreateInstance<S>(SpcfClass typeParam)
        {
            // typeParam is passed on so the created list can record its element type for checking.
            return SpcfFactory.Instance.CreateArrayList<S>(typeParam);
        }


        /// <summary>
        /// Initializes a new instance of the SpcfArrayList class with an initial capacity.
        /// </summary>
        /// <typeparam name="S">The type of Object for this list.</typeparam>
        /// <param name="initialCapacity">Size to initialize the internal array to.</param>
        /// <returns>Returns a new SpcfArrayList.</returns>
        public static SpcfArrayList<S> CreateInstance<S>(int initialCapacity)
        {
            // The capacity is only an initial size hint passed to the factory; it does not affect
            // Size.
            return SpcfFactory.Instance.CreateArrayList<S>(initialCapacity);
        }


        /// <summary>
        /// Initializes a new instance of the SpcfArrayList class that contains the specified type parameter.
        /// </summary>
        /// <typeparam name="S">The type of Object for this list.</typeparam>
        /// <param name="initialCapacity">Size to initialize the internal array to.</param>
        /// <param name="typeParam">The object type that this list contains.</param>
        /// <returns>Returns a new SpcfArrayList.</returns>
        public static SpcfArrayList<S> CreateInstance<S>(int initialCapacity, SpcfClass typeParam)
        {
            // Combines a capacity hint with the element type.
            return SpcfFactory.Instance.CreateArrayList<S>(initialCapacity, typeParam);
        }
        #endregion	
    }
}
