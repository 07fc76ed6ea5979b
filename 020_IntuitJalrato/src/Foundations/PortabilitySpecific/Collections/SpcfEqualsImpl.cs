/*
 * Decides whether two collections are equal in iteration order. They must be both null, or share
 * the exact runtime type and size and hold pairwise-equal elements.
 */
using System;
using System.Collections.Generic;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{
    [Serializable]
    class SpcfEqualsImpl
    {
        public static Boolean InOrderEquals<T>(SpcfCollection<T> lhsColl, SpcfCollection<T> rhsColl)
        {
            if (lhsColl == null && rhsColl == null)
            {
                return true;
            }
            else if (lhsColl == null || rhsColl == null)
            {
                return false;
            }
            // The exact runtime type must match, so two collections with equal elements but
            // different implementation classes compare unequal.
            if (!lhsColl.GetType().Equals(rhsColl.GetType()))
            {
                return false;
            }
            if (lhsColl.Size != rhsColl.Size)
            {
                return false;
            }
            try
            {
                ISpcfIterator<T> lhsColIter = lhsColl.Iterator;
                ISpcfIterator<T> rhsColIter = rhsColl.Iterator;
                // Walks both iterators in step, and the right-side HasNext check stops a short
                // right side from being read past its end. EqualityComparer treats null as equal
                // to null. Example: [1,2] against [1,3] fails on the second pair.
                while (lhsColIter.HasNext())
                {
                    if (!rhsColIter.HasNext())
                    {
                        return false;
                    }
                    T lhsColValue = lhsColIter.Next();
                    T rhsColValue = rhsColIter.Next();
                    if (!EqualityComparer<T>.Default.Equals(lhsColValue, rhsColValue))
                    {
                        return false;
                    }
                }
            }
            catch (SpcfNoSuchElementException)
            {
                // An iterator that runs out or detects modification during the walk makes the
                // result false rather than propagating the exception.
                return false;
            }
            catch (SpcfConcurrentModificationException)
            {
                return false;
            }
            return true;
        }    
    }
}
