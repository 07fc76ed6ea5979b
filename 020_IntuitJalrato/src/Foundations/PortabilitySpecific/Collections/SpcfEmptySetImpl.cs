/*
 * Empty-set counterpart of the empty list. It offers a shared instance per T, an iterator that
 * never yields, and ToArray methods that return no elements.
 */
using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{
    [Serializable]
    class SpcfEmptySetImpl<T> : SpcfEmptySet<T>
    {
        /// <summary>
        /// Initialised once per closed generic type; Instance always returns this object.
        /// </summary>
        private static readonly SpcfEmptySet<T> emptySet = new SpcfEmptySetImpl<T>();

        public static SpcfEmptySet<T> Instance
        {
            get
            {
                return emptySet;
            }
        }
        
        public SpcfEmptySetImpl() : base() { }

        /// <summary>
        /// Records the element type in the inherited mTypeParameters; objects built this way are
        /// separate from the shared Instance.
        /// </summary>
        public SpcfEmptySetImpl(SpcfClass typeParam)
        {
            mTypeParameters = new SpcfClass[]{ typeParam };
        }

        public override ISpcfIterator<T> Iterator
        {
            get
            {
                return new SpcfEmptyIteratorImpl<T>();
            }
        }

        public override Object[] ToArray()
        {
            // Each call allocates a new zero-length array.
            return new Object[0];
        }

        public override E[] ToArray<E>(E[] a)
        {
            if (a.Length > 0)
            {
                // Resets every slot of the caller's array to default and returns that same array,
                // so a length-2 array comes back holding two defaults.
                Array.Clear(a, 0, a.Length);
            }
            return a;
        }
    }
}
