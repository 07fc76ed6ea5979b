/*
 * Implements the platform array helpers on top of System.Array and EqualityComparer: element-wise
 * equality, range fill, sort, search, copy and resize. Each operation first validates its
 * arguments, either through SpcfParamValidator or one of the *ArgumentSemantics helpers. It then
 * does the work with a framework call or a plain loop. Framework exceptions from sorting,
 * searching and copying are rethrown as the matching Spcf exception types, so callers see only the
 * portability layer's exceptions. Most primitive-typed overloads forward to one generic body, so
 * every element type behaves the same way. CopyToObjectArray is a static helper that the read-only
 * collection's ToArray fast paths use to box a typed array into Object[].
 */
using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{
    /// <summary>
    /// The class has no fields, so CopyToObjectArray can create a fresh instance per call without
    /// sharing any state.
    /// </summary>
    class SpcfArraysUtilImpl : SpcfArraysUtil
    {
        /// <summary>
        /// Two arrays are equal when both are null, or both hold equal elements (null equal to
        /// null) in the same order.
        /// </summary>
        protected override bool DoEquals<T>(T[] thisArray, T[] thatArray)
        {
            // One reference comparison covers both null cases: both null gives true, exactly one
            // null gives false. Past this point both arrays are non-null.
            if (thisArray == null || thatArray == null)
            {
                return thisArray == thatArray;
            }
            // A length mismatch ends the check early, which lets the loop below index both arrays
            // with the same i.
            if (thisArray.Length != thatArray.Length)
            {
                return false;
            }
            // The default comparer uses IEquatable<T>.Equals or Object.Equals. For double and
            // float arrays NaN therefore matches NaN, unlike with ==, and for reference types null
            // equals only null.
            System.Collections.Generic.EqualityComparer<T> cmp = System.Collections.Generic.EqualityComparer<T>.Default;
            for (int i = 0; i < thisArray.Length; i++)
            {
                if (!cmp.Equals(thisArray[i], thatArray[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The primitive overloads all forward to the generic DoEquals&lt;T&gt;, so all eight
        /// element types compare the same way.
        /// </summary>
        protected override bool DoEquals(long[] a, long[] a2)
        {
            return DoEquals<Int64>(a, a2);
        }

        protected override bool DoEquals(int[] a, int[] a2)
        {
            return DoEquals<Int32>(a, a2);
        }

        protected override bool DoEquals(short[] a, short[] a2)
        {
            return DoEquals<Int16>(a, a2);
        }

        protected override bool DoEquals(char[] a, char[] a2)
        {
            return DoEquals<Char>(a, a2);
        }

        protected override bool DoEquals(byte[] a, byte[] a2)
        {
            return DoEquals<Byte>(a, a2);
        }

        protected override bool DoEquals(bool[] a, bool[] a2)
        {
            return DoEquals<Boolean>(a, a2);
        }

        protected override bool DoEquals(double[] a, double[] a2)
        {
            return DoEquals<Double>(a, a2);
        }

        protected override bool DoEquals(float[] a, float[] a2)
        {
            return DoEquals<Single>(a, a2);
        }


        #region DoFill
        /// <summary>
        /// Shared precondition for every DoFill overload: the half-open range [fromIndex, toIndex)
        /// must lie within 0..a.Length. The order of checks decides which exception wins. For
        /// example, fromIndex 5 and toIndex 3 on a length-2 array reports IllegalArgument, not
        /// IndexOutOfBounds.
        /// </summary>
        protected void FillArgumentSemantics(int fromIndex, int toIndex, Array a)
        {
            SpcfParamValidator.CheckIsNotNull(a, "Array Argument");
            //from index should be less than equal to toIndex
            if (fromIndex > toIndex)
            {
                throw new SpcfIllegalArgumentException("fromIndex > toIndex");
            }
            //from index should be non negative
            if (fromIndex < 0)
            {
                throw new SpcfIndexOutOfBoundsException("fromIndex < 0");
            }
            //to index should be less than equal to length of array
            if (toIndex > a.Length)
            {
                // toIndex may equal a.Length because the upper bound is exclusive; on a length-4
                // array, (0, 4) fills every slot.
                throw new SpcfIndexOutOfBoundsException("toIndex > a.Length");
            }
        }

        protected override void DoFill<T>(T[] a, int fromIndex, int toIndex, T val)
        {
            FillArgumentSemantics(fromIndex, toIndex, a);
            // Writes indices fromIndex through toIndex - 1, and equal bounds such as (2, 2) write
            // nothing. Example: (1, 3) with val 7 turns [0,0,0,0] into [0,7,7,0].
            for (int i = fromIndex; i < toIndex; i++)
            {
                a[i] = val;
            }
        }

        /// <summary>
        /// The primitive fill overloads repeat the generic loop instead of forwarding, but they
        /// validate and write exactly the same range.
        /// </summary>
        protected override void DoFill(long[] a, int fromIndex, int toIndex, long val)
        {
            FillArgumentSemantics(fromIndex, toIndex, a);
            for (int i = fromIndex; i < toIndex; i++)
            {
                a[i] = val;
            }
        }

        protected override void DoFill(int[] a, int fromIndex, int toIndex, int val)
        {
            FillArgumentSemantics(fromIndex, toIndex, a);
            for (int i = fromIndex; i < toIndex; i++)
            {
                a[i] = val;
            }
        }

        protected override void DoFill(short[] a, int fromIndex, int toIndex, short val)
        {
            FillArgumentSemantics(fromIndex, toIndex, a);
            for (int i = fromIndex; i < toIndex; i++)
            {
                a[i] = val;
            }
        }

        protected override void DoFill(char[] a, int fromIndex, int toIndex, char val)
        {
            FillArgumentSemantics(fromIndex, toIndex, a);
            for (int i = fromIndex; i < toIndex; i++)
            {
                a[i] = val;
            }
        }

        protected override void DoFill(byte[] a, int fromIndex, int toIndex, byte val)
        {
            FillArgumentSemantics(fromIndex, toIndex, a);
            for (int i = fromIndex; i < toIndex; i++)
            {
                a[i] = val;
            }
        }

        protected override void DoFill(bool[] a, int fromIndex, int toIndex, bool val)
        {
        	FillArgumentSemantics(fromIndex, toIndex, a);
            for (int i = fromIndex; i < toIndex; i++)
            {
                a[i] = val;
            }
        }

        protected override void DoFill(double[] a, int fromIndex, int toIndex, double val)
        {
        	FillArgumentSemantics(fromIndex, toIndex, a);
            for (int i = fromIndex; i < toIndex; i++)
            {
                a[i] = val;
            }
        }

        protected override void DoFill(float[] a, int fromIndex, int toIndex, float val)
        {
        	FillArgumentSemantics(fromIndex, toIndex, a);
            for (int i = fromIndex; i < toIndex; i++)
            {
                a[i] = val;
            }
        }

        #endregion DoFill


        #region DoSort
        /// <summary>
        /// Sorting only needs a non-null array; empty and single-element arrays pass through
        /// Array.Sort unchanged.
        /// </summary>
        protected void SortArgumentSemantics(Array a)
        {
            SpcfParamValidator.CheckIsNotNull(a, "Array Argument");
        }

        protected override void DoSort<T>(T[] a) 
        {
            try
            {
                SortArgumentSemantics(a);
                // The natural-order sort goes through SpcfNullCheckComparatorDecorator rather than
                // Array.Sort's default comparer.
                Array.Sort(a, new SpcfNullCheckComparatorDecorator<T>());
            }
            catch (System.InvalidOperationException ex)
            {
                // Array.Sort throws InvalidOperationException when comparing fails, for example
                // when elements do not implement IComparable. That exception is kept as the inner
                // exception of the Spcf one.
                throw new SpcfUnsupportedOperationException("exception occurred in sorting.", ex);
            }
        }

        protected override void DoSort<T>(T[] a, ISpcfComparator<T> comparator)
        {
            try
            {
                SortArgumentSemantics(a);
                // The caller's comparator is handed directly to Array.Sort and alone decides the
                // ordering.
                Array.Sort(a, comparator);
            }
            catch (System.InvalidOperationException ex)
            {
                throw new SpcfUnsupportedOperationException("exception occurred in sorting.",ex);
            }
        }

        /// <summary>
        /// Each primitive sort checks for null and then delegates to the generic DoSort&lt;T&gt;,
        /// which checks again. The result is the same decorator-based sort used for object arrays.
        /// </summary>
        protected override void DoSort(long[] a) 
        {
        	SortArgumentSemantics(a);
            DoSort<Int64>(a);
        }

        protected override void DoSort(int[] a) 
        {
            SortArgumentSemantics(a);
            DoSort<Int32>(a);
        }

        protected override void DoSort(short[] a) 
        {
            SortArgumentSemantics(a);
            DoSort<Int16>(a);
        }

        protected override void DoSort(char[] a) 
        {
            SortArgumentSemantics(a);
            DoSort<Char>(a);
        }

        protected override void DoSort(byte[] a) 
        {
            SortArgumentSemantics(a);
            DoSort<Byte>(a);
        }

        protected override void DoSort(double[] a) 
        {
            SortArgumentSemantics(a);
            DoSort<Double>(a);
        }

        protected override void DoSort(float[] a) 
        {
            SortArgumentSemantics(a);
            DoSort<Single>(a);
        }

        #endregion DoSort
        
        /// <summary>
        /// The array must already be sorted in the decorator's order. Array.BinarySearch returns
        /// the index of a match; when the key is absent it returns the bitwise complement of the
        /// insertion point, so -3 means the key belongs at index 2.
        /// </summary>
        protected override int DoSearch<T>(T[] a, T obj)
        {
            try
            {
                SearchArgumentSemantics(a);
                // A null key is found by a linear scan instead, which returns the first null's
                // index or -1 regardless of sort order.
                if (obj == null)
                {
                    return LinearNullSearch(a);
                }
                return Array.BinarySearch(a, obj, new SpcfNullCheckComparatorDecorator<T>());
            }
            catch (System.InvalidOperationException ex)
            {
                throw new SpcfUnsupportedOperationException("exception occurred in searching.", ex);
               
            }
        }

        protected override int DoSearch<T>(T[] a, T obj, ISpcfComparator<T> c)
        {
            try
            {
                // Both the array and the comparator are validated before the null-key branch, so a
                // null comparator fails even for a null lookup.
                SearchArgumentSemantics(a, c);
                if (obj == null)
                {
                    return LinearNullSearch(a);
                }
                // The binary search result is meaningful only if the array was sorted with this
                // same comparator.
                return Array.BinarySearch(a, obj, c);
            }
            catch (System.InvalidOperationException ex)
            {
               
                throw new SpcfUnsupportedOperationException("exception occurred in searching.", ex);
            }
        }

        protected void SearchArgumentSemantics(Array a)
        {
            SpcfParamValidator.CheckIsNotNull(a, "Array Argument");
        }

        /// <summary>
        /// Used by the comparator-based search. The array is checked first, so when both arguments
        /// are null the array error is the one reported.
        /// </summary>
        protected void SearchArgumentSemantics<T>(Array a, ISpcfComparator<T> c)
        {
            SearchArgumentSemantics(a);
            SpcfParamValidator.CheckIsNotNull(c, "Comparator Argument");
        }

        /// <summary>
        /// The primitive searches use Array.BinarySearch's natural ascending order and do not wrap
        /// exceptions the way the generic searches do.
        /// </summary>
        protected override int DoSearch(long[] a, long obj)
        {
            SearchArgumentSemantics(a);
            return Array.BinarySearch(a, obj);
        }

        protected override int DoSearch(int[] a, int obj)
        {
            SearchArgumentSemantics(a);
            return Array.BinarySearch(a, obj);
        }

        protected override int DoSearch(short[] a, short obj)
        {
            SearchArgumentSemantics(a);
            return Array.BinarySearch(a, obj);
        }

        protected override int DoSearch(char[] a, char obj)
        {
            SearchArgumentSemantics(a);
            return Array.BinarySearch(a, obj);
        }

        protected override int DoSearch(byte[] a, byte obj)
        {
            SearchArgumentSemantics(a);
            return Array.BinarySearch(a, obj);
        }

        protected override int DoSearch(float[] a, float obj)
        {
            SearchArgumentSemantics(a);
            return Array.BinarySearch(a, obj);
        }

        protected override int DoSearch(double[] a, double obj)
        {
            SearchArgumentSemantics(a);
            return Array.BinarySearch(a, obj);
        }

        /// <summary>
        /// Up-front checks require both arrays to be non-null and the two start positions and count
        /// to be non-negative. Range overruns and type mismatches are detected by Array.Copy and
        /// mapped by the catch blocks below.
        /// </summary>
        protected override void  DoCopy(Object sourceArray,
                                int sourceArrayStartPosition,
                                Object destinationArray,
                                int destinationArrayStartPosition,
                                int count)
        {
            SpcfParamValidator.CheckIsNotNull(sourceArray, "Source Array");
            SpcfParamValidator.CheckIsNotNull(destinationArray, "Destination Array");
            SpcfParamValidator.CheckIsNonNegative(sourceArrayStartPosition, "Source Array Start Position");
            SpcfParamValidator.CheckIsNonNegative(destinationArrayStartPosition, "Destination Array Start Position");
            SpcfParamValidator.CheckIsNonNegative(count, "Count");
            
            try
            {
                // The casts to Array happen inside the try. Passing a non-array object therefore
                // raises InvalidCastException and is reported as SpcfIllegalArgumentException, the
                // same as an element that cannot be cast between the two array types.
                Array.Copy((Array)sourceArray, sourceArrayStartPosition, (Array)destinationArray, destinationArrayStartPosition, count);
            }
            catch (System.ArgumentNullException ex)
            {
                // ArgumentNullException derives from ArgumentException, so it has to be caught
                // before the general ArgumentException handler at the end.
                throw new SpcfNullPointerException(ex);
            }
            catch (System.InvalidCastException ex)
            {
                throw new SpcfIllegalArgumentException(ex);

            }
            catch (System.RankException ex)
            {
                throw new SpcfIllegalArgumentException(ex);

            }
            catch (System.ArrayTypeMismatchException ex)
            {
                throw new SpcfIllegalArgumentException(ex);

            }
            catch (System.ArgumentOutOfRangeException)
            {
                // ArgumentOutOfRangeException also derives from ArgumentException and has its own
                // earlier handler; it is mapped without an inner exception.
                throw new SpcfArgumentOutOfRangeException();
            }

            catch (System.ArgumentException ex)
            {
                // The remaining ArgumentException comes from a range that runs past an array's
                // end, such as count 5 from position 3 of a length-6 array. It is reported as an
                // index error.
                throw new SpcfIndexOutOfBoundsException(ex);
            }
        }

        /// <summary>
        /// Shared body of every DoResize overload. It returns an array of newSize holding the first
        /// min(old, new) elements, so shrinking truncates and growing pads with default(T).
        /// Example: length 5 to 3 keeps elements 0–2, while length 3 to 5 copies 3 elements and
        /// leaves the last two at default.
        /// </summary>
        private T[] DoResizeUtil<T>(T[] oldArray, int newSize)
        {
            //Source Array must not be null
            SpcfParamValidator.CheckIsNotNull(oldArray, "Old Array");
            
            //the new size must be non negative
            SpcfParamValidator.CheckIsNonNegative(newSize, "New Array Size");

            // An unchanged size returns the same instance, not a copy, so writes through the
            // result are visible in the original.
            if (oldArray.Length == newSize)
            {
                // No resizing needs to be done
                return oldArray;
            }
            // Allocate the resized array
            T[] newArray = new T[newSize];
            int oldSize = oldArray.Length;

            //calculate the number of elements copied into new array
            int arrayCopyLength = Math.Min(oldSize, newSize);
            
            // The copy is skipped only when one of the two sizes is zero.
            if (arrayCopyLength > 0)
            {
                Array.Copy(oldArray, 0, newArray, 0, arrayCopyLength);
            }
            return newArray;
        }

        protected override T[] DoResize<T>(T[] oldArray, int newSize)
        {
            return DoResizeUtil<T>(oldArray, newSize);
            
        }

        protected override long[] DoResize(Int64[] oldArray, int newSize)
        {
            return DoResizeUtil<Int64>(oldArray, newSize);
            
        }

        protected override int[] DoResize(Int32[] oldArray, int newSize)
        {
            return DoResizeUtil<Int32>(oldArray, newSize);
            
        }

        protected override short[] DoResize(Int16[] oldArray, int newSize)
        {
            return DoResizeUtil<Int16>(oldArray, newSize);
            
        }

        protected override byte[] DoResize(Byte[] oldArray, int newSize)
        {
            return DoResizeUtil<Byte>(oldArray, newSize);
            
        }

        protected override double[] DoResize(Double[] oldArray, int newSize)
        {
            return DoResizeUtil<Double>(oldArray, newSize);
            
        }

        protected override float[] DoResize(Single[] oldArray, int newSize)
        {
            return DoResizeUtil<Single>(oldArray, newSize);
        }


        protected override char[] DoResize(Char[] oldArray, int newSize)
        {
            return DoResizeUtil<Char>(oldArray, newSize);
        }

        /// <summary>
        /// Handles the null key for the generic searches. For a value-type T the comparison with
        /// null is never true, so the result is -1.
        /// </summary>
        protected int LinearNullSearch<T>(T[] a)
        {
            for (int i = 0; i < a.Length; i++)
            {
                if(a[i] == null)
                {
                    return i;
                }
            }
            // we did not find the elemnt return -1
            return -1;
        }

        /// <summary>
        /// Builds a new Object[] of the same length and fills it through DoCopy. Array.Copy boxes
        /// value-type elements on the way into Object slots.
        /// </summary>
        public static Object [ ] CopyToObjectArray<T>(T[] a) {
            SpcfArraysUtilImpl util = new SpcfArraysUtilImpl();
            Object[] o = new Object[a.Length];
            util.DoCopy(a,0, o,0, a.Length);
            return o;
        }
    }
}
