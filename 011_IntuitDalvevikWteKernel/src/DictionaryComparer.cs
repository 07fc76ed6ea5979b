/*
 * An equality test exposed as IComparer. It returns 0 when both dictionaries hold the same keys
 * mapped to the same object instances, and -1 otherwise, so it never returns a positive value.
 */
using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Kernel
{
    public class DictionaryComparer<K, T> : IComparer<IDictionary<K, T>> where T : class
    {
        public int Compare(IDictionary<K, T> x, IDictionary<K, T> y)
        {
            int equal = 0;
            int notEqual = -1;

            if (y == null && x == null)
            {
                return equal;
            }

            if (object.Equals(x, y))
            {
                return equal;
            }

            if (x == null || y == null)
            {
                return notEqual;
            }

            // Equal counts, together with every key of x being found in y, proves that the two key
            // sets match.
            if (x.Count != y.Count)
            {
                return notEqual;
            }

            if (x.Count == 0 && y.Count == 0)
            {
                return equal;
            }

            foreach (K key in x.Keys)
            {
                if (!y.ContainsKey(key))
                {
                    return notEqual;
                }

                // Values are compared by reference, so two distinct but equal strings under the
                // same key give -1.
                if (!object.ReferenceEquals(x[key], y[key]))
                {
                    return notEqual;
                }
            }

            return equal;
        }
    }
}
