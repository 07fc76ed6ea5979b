using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{
    /// <summary>
    /// Iterator over nothing. HasNext and MoveNext always return false, and every member that would
    /// yield or change an element throws unsupported-operation. Callers must check HasNext before
    /// calling Next.
    /// </summary>
    class SpcfEmptyIteratorImpl<T> : ISpcfIterator<T>
    {
        public Boolean HasNext()
        {
            // we do not have next element in Empty collection
            return false;
        }

        public T Next()
        {
            throw new SpcfUnsupportedOperationException();
        }

        public T Current
        {
            get
            {
                throw new SpcfUnsupportedOperationException();
            }
        }

        public Boolean MoveNext()
        {
            // cannot move to next element in Empty collection
            return false;
        }

        public void Dispose()
        {
            // nothing to release for an empty iterator
        }
        public void Remove()
        {
            throw new SpcfUnsupportedOperationException();
        }

        public void Reset()
        {
            // Throws even though there is no position to reset.
            throw new SpcfUnsupportedOperationException();
        }

        object System.Collections.IEnumerator.Current
        {
            get { throw new SpcfUnsupportedOperationException(); }
        }
    }
}
