using System;
using System.Collections.Generic;

using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{

    /// <summary>
    ///<code>SpcfNullCheckComparatorDecorator</code> purpose is to facilate null check for the compare methods for type <code>T</code>.
    /// This class also ensures that string objects are compared using an ordinal string comparer
    /// when no comparer is given, since the default comparer could behave differently for strings.
    /// </summary>
    /// <typeparam name="T">Any type</typeparam>
    internal class SpcfNullCheckComparatorDecorator<T> : IComparer<T>
    {
        // caches results of type checks on T
        
        /// <summary>
        /// whether <code>T</code> is a value type
        /// </summary>
        private bool isValueType;
        /// <summary>
        /// whether <code>T</code> is the string type
        /// </summary>
        private bool isStringType;
        
        /// <summary>
        /// Third party comparer. Null in the case the object to compare is string type and no comparer was given,
        /// in which case strings are compared ordinally.
        /// </summary>
        private IComparer<T> comparer;

        /// <summary>
        /// Wraps null compar check around <code>T</code> with default comparator.
        /// </summary>
        public SpcfNullCheckComparatorDecorator()
        {
            // T is fixed per closed generic type, so these checks are done once here rather than
            // on every Compare call.
            isValueType = typeof(T).IsValueType;
            // String is sealed, so the subclass test can never match and the equality test decides
            // this alone.
            isStringType = typeof(T).Equals(typeof(String)) || typeof(T).IsSubclassOf(typeof(string));
            if (isStringType)
            {
                // A null comparer is the signal Compare uses to pick ordinal string comparison
                // instead of the culture-aware default.
                comparer = null;
            }
            else
            {
                comparer = Comparer<T>.Default;
            }
        }

        /// <summary>
        /// Wraps null compare check around <code>T</code> and a third-party comparer.
        /// </summary>
        /// <param name="c">comparer object used for the compare methods</param>
        public SpcfNullCheckComparatorDecorator(IComparer<T> c)
        {
            // Unlike the parameterless constructor, a null c is stored as given; for strings that
            // falls back to ordinal comparison, for other types Compare would dereference null.
            isValueType = typeof(T).IsValueType;
            isStringType = typeof(T).Equals(typeof(String)) || typeof(T).IsSubclassOf(typeof(string));
            this.comparer = c;
        }

        /// <summary>
        /// Compares the args; nulls are not supported when <code>T</code> is not a value type.
        /// </summary>
        /// <param name="x">object to be ordered</param>
        /// <param name="y">object to be ordered</param>
        /// <returns>int wheter <code>x</code>,<code>y</code> are equal, greater than or less than eachother</returns>
        /// <exception cref="SpcfUnsupportedOperationException">when comparing objects where <code>T</code> is not a value type and either <code>x</code> or <code>y</code> is null </exception>
        public int Compare(T x, T y)
        {
            // Null is rejected before any comparer sees it, so a supplied comparer that orders
            // nulls is never given the chance to.
            if (isValueType == false && (x == null || y == null))
            {
                throw new SpcfUnsupportedOperationException("Null compare is not supported in portable sort/searching collection methods.");
            }
            // Only reached with both arguments non-null, so the ordinal comparison never sees a
            // null here.
            if (isStringType == true && this.comparer == null)
            {
                return StringComparer.Ordinal.Compare(x, y);
            }

            return comparer.Compare(x, y);
        }


    }
}
