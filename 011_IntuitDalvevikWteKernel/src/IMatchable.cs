/*
 * Contract for testing a context either against criteria or through a comparer.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Kernel {
    public interface IMatchable<T, K> {

        bool Match(T context, K criteria);
        bool Match(T context, IComparer<T> comparer);
    }
}
