/*
 * Supplies one shared empty list per element type through Instance, with array conversion and
 * iteration that yield no elements.
 */
using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{
    [Serializable]
    class SpcfEmptyListImpl<T> : SpcfEmptyList<T>
    {
        /// <summary>
        /// Created once per closed generic type, on first use of that type.
        /// </summary>
        private static readonly SpcfEmptyList<T> emptyList = new SpcfEmptyListImpl<T>();
        
        public static SpcfEmptyList<T> Instance
        {
            get
            {
                return emptyList;
            }
        }

        public SpcfEmptyListImpl() : base() { }

        /// <summary>
        /// Records the element type in the inherited mTypeParameters; objects built this way are
        /// separate from the shared Instance.
        /// </summary>
        public SpcfEmptyListImpl(SpcfClass typeParam)
        {
            mTypeParameters = new SpcfClass[] { typeParam };
        }

        public override Object[] ToArray()
        {
            return new Object[0];
        }

        public override E[] ToArray<E>(E[] a)
        {
            if (a.Length > 0)
            {
                // Nothing is copied in. Every slot of the caller's array is reset to default and
                // the same array is returned, so a length-3 array comes back holding three nulls
                // or zeros.
                Array.Clear(a, 0, a.Length);
            }
            return a;
        }

        public override ISpcfIterator<T> Iterator
        {
            // Each access returns a new iterator whose HasNext is always false.
            get { return new SpcfEmptyIteratorImpl<T>(); }
        }
    }
}
