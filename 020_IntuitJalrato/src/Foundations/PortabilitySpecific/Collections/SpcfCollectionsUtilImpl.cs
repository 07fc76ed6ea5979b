/*
 * Provides the collections utilities. Empty set, list and map requests return shared per-type
 * singletons. List sort and search copy the list into a T[] and reuse SpcfArraysUtil. Sorting then
 * writes the array back slot by slot with SetItem, so the list must allow replacement by index and
 * keep its size during the call. A search result is an array index, which equals the list index
 * because the array was filled in list order.
 */
using System;
using System.Collections.Generic;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{
    class SpcfCollectionsUtilImpl : SpcfCollectionsUtil
    {
        protected override SpcfSet<T> DoEmptySet<T>()
        {
            // The same shared instance is returned on every call for a given T.
            return SpcfEmptySetImpl<T>.Instance;
        }

        protected override SpcfList<T> DoEmptyList<T>()
        {
            return SpcfEmptyListImpl<T>.Instance; 
        }

        protected override SpcfMap<K, V> DoEmptyMap<K, V>()
        {
            return SpcfEmptyMapImpl<K, V>.Instance;
        }

        protected override void DoSort<T>(SpcfList<T> list)
        {
            SpcfParamValidator.CheckIsNotNull(list, "List Argument");
            
            if (list.Size > 0)
            {
                // The array is sized to the list so the copy has one slot per element; an empty
                // list is left untouched.
                T[] result = list.ToArray<T>(new T[list.Size]);
                SpcfArraysUtil.Sort(result);

                // Writing back by position puts the i-th ordered element at index i; for example,
                // [3,1,2] becomes [1,2,3].
                for (int i = 0; i < result.Length; i++)
                {
                    list.SetItem(i, result[i]);
                }
            }

        }

        protected override void DoSort<T>(SpcfList<T> list, ISpcfComparator<T> comparator)
        {
            SpcfParamValidator.CheckIsNotNull(list, "List Argument");
            SpcfParamValidator.CheckIsNotNull(comparator, "Comparator Argument");
            if (list.Size > 0)
            {
                T[] result = list.ToArray<T>(new T[list.Size]);
                SpcfArraysUtil.Sort(result, comparator);
                for (int i = 0; i < result.Length; i++)
                {
                    list.SetItem(i, result[i]);
                }
            }
        }
     
        protected override int DoSearch<T>(SpcfList<T> list, T obj)
        {
            SpcfParamValidator.CheckIsNotNull(list, "List Argument");
            
            if (obj == null)
            {
               // A null key goes to the list's own IndexOf rather than to the binary search.
               return list.IndexOf(obj);
            }
            else
            {
                int result = -1;
                if (list.Size > 0)
                {
                    T[] arr = list.ToArray<T>(new T[list.Size]);
                    result = SpcfArraysUtil.Search(arr, obj);
                }
                // An empty list gives -1. Otherwise the result follows the array search
                // convention: an index, or a negative value when absent.
                return result;
            }
           
        }

        protected override int DoSearch<T>(SpcfList<T> list, T obj, ISpcfComparator<T> c)
        {
            SpcfParamValidator.CheckIsNotNull(list, "List Argument");
            SpcfParamValidator.CheckIsNotNull(c, "Comparator Argument");
            // The comparator is validated before the null-key branch, so it is required even when
            // searching for null.
            if (obj == null)
            {
                return list.IndexOf(obj);
            }
            else
            {
                int result = -1;
                if (list.Size > 0)
                {
                    T[] arr = list.ToArray<T>(new T[list.Size]);
                    result = SpcfArraysUtil.Search(arr, obj, c);
                }
                return result;
            }
        }
    }
}
