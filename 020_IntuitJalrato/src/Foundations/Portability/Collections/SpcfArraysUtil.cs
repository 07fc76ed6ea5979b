using System;

namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// SpcfArraysUtil contains a set of utility methods.
    /// Search, sort, copy, equals, and resize type operations.
    /// </summary>
    internal abstract class SpcfArraysUtil
    {
        #region Private and Protected members
        /// <summary>
        /// Single shared implementation that every static helper forwards to; it is set once by the
        /// static constructor.
        /// </summary>
        private static SpcfArraysUtil sArraysUtil;

        /// <summary>
        /// The array arguments are typed as Object so that one copy routine serves arrays of any
        /// element type.
        /// </summary>
        protected abstract void DoCopy(Object sourceArray, int sourceArrayStartPosition,
            Object destinationArray, int destinationArrayStartPosition, int count);

        /// <summary>
        /// Each Do* member is implemented by the factory-made subclass; the public statics add no
        /// checks of their own.
        /// </summary>
        protected abstract T[] DoResize<T>(T[] oldArray, int newSize);
        protected abstract long[] DoResize(long[] oldArray, int newSize);
        protected abstract int[] DoResize(int[] oldArray, int newSize);
        protected abstract short[] DoResize(short[] oldArray, int newSize);
        protected abstract char[] DoResize(char[] oldArray, int newSize);
        protected abstract byte[] DoResize(byte[] oldArray, int newSize);
        protected abstract double[] DoResize(double[] oldArray, int newSize);
        protected abstract float[] DoResize(float[] oldArray, int newSize);

        protected abstract void DoSort<T>(T[] a);
        protected abstract void DoSort<T>(T[] a, ISpcfComparator<T> comparator);
        protected abstract void DoSort(long[] a);
        protected abstract void DoSort(int[] a);
        protected abstract void DoSort(short[] a);
        protected abstract void DoSort(char[] a);
        protected abstract void DoSort(byte[] a);
        protected abstract void DoSort(double[] a);
        protected abstract void DoSort(float[] a);

        protected abstract int DoSearch<T>(T[] a, T obj);
        protected abstract int DoSearch<T>(T[] a, T obj, ISpcfComparator<T> comparator);
        protected abstract int DoSearch(long[] a, long obj);
        protected abstract int DoSearch(int[] a, int obj);
        protected abstract int DoSearch(short[] a, short obj);
        protected abstract int DoSearch(char[] a, char obj);
        protected abstract int DoSearch(byte[] a, byte obj);
        protected abstract int DoSearch(float[] a, float obj);
        protected abstract int DoSearch(double[] a, double obj);

        protected abstract bool DoEquals<T>(T[] thisArray, T[] thatArray);
        protected abstract bool DoEquals(long[] a, long[] a2);
        protected abstract bool DoEquals(int[] a, int[] a2);
        protected abstract bool DoEquals(short[] a, short[] a2);
        protected abstract bool DoEquals(char[] a, char[] a2);
        protected abstract bool DoEquals(byte[] a, byte[] a2);
        protected abstract bool DoEquals(bool[] a, bool[] a2);
        protected abstract bool DoEquals(double[] a, double[] a2);
        protected abstract bool DoEquals(float[] a, float[] a2);

        protected abstract void DoFill<T>(T[] a, int fromIndex, int toIndex, T val);
        protected abstract void DoFill(long[] a, int fromIndex, int toIndex, long val);
        protected abstract void DoFill(int[] a, int fromIndex, int toIndex, int val);
        protected abstract void DoFill(short[] a, int fromIndex, int toIndex, short val);
        protected abstract void DoFill(char[] a, int fromIndex, int toIndex, char val);
        protected abstract void DoFill(byte[] a, int fromIndex, int toIndex, byte val);
        protected abstract void DoFill(bool[] a, int fromIndex, int toIndex, bool val);
        protected abstract void DoFill(double[] a, int fromIndex, int toIndex, double val);
        protected abstract void DoFill(float[] a, int fromIndex, int toIndex, float val);
        #endregion

        /// <summary>
        /// Initializes a new instance of the SpcfArraysUtil class.
        /// </summary>
        public SpcfArraysUtil()
        {
        }

        static SpcfArraysUtil()
        {
            // Runs before any static member is first used, so the factory must be ready by then; a
            // failure here makes every static helper on this type unusable.
            sArraysUtil = SpcfFactory.Instance.CreateArraysUtil();
        }

        #region Equals methods

        /// <summary>
        /// Tests two arrays to see if all their corresponding members are equal.
        /// </summary>
        /// <typeparam name="T">The array type.</typeparam>
        /// <param name="thisArray">The first array.</param>
        /// <param name="thatArray">The second array.</param>
        /// <returns>True if all their corresponding members are equal.</returns>
        public static bool Equals<T>(T[] thisArray, T[] thatArray)
        {
            // Comparison semantics, including null arrays and differing lengths, are set by the
            // concrete DoEquals.
            return sArraysUtil.DoEquals<T>(thisArray, thatArray);
        }

        /// <summary>
        /// Tests two arrays to see if all their corresponding members are equal.
        /// </summary>
        /// <param name="a">The first array.</param>
        /// <param name="a2">The second array.</param>
        /// <returns>True if all their corresponding members are equal.</returns>
        public static bool Equals(long[] a, long[] a2)
        {
            // Each typed overload exists so primitive arrays avoid boxing through the generic
            // path.
            return sArraysUtil.DoEquals(a, a2);
        }

        /// <summary>
        /// Tests two arrays to see if all their corresponding members are equal.
        /// </summary>
        /// <param name="a">The first array.</param>
        /// <param name="a2">The second array.</param>
        /// <returns>True if all their corresponding members are equal.</returns>
        public static bool Equals(int[] a, int[] a2)
        {
            return sArraysUtil.DoEquals(a, a2);
        }

        /// <summary>
        /// Tests two arrays to see if all their corresponding members are equal.
        /// </summary>
        /// <param name="a">The first array.</param>
        /// <param name="a2">The second array.</param>
        /// <returns>True if all their corresponding members are equal.</returns>
        public static bool Equals(short[] a, short[] a2)
        {
            return sArraysUtil.DoEquals(a, a2);
        }

        /// <summary>
        /// Tests two arrays to see if all their corresponding members are equal.
        /// </summary>
        /// <param name="a">The first array.</param>
        /// <param name="a2">The second array.</param>
        /// <returns>True if all their corresponding members are equal.</returns>
        public static bool Equals(char[] a, char[] a2)
        {
            return sArraysUtil.DoEquals(a, a2);
        }

        /// <summary>
        /// Tests two arrays to see if all their corresponding members are equal.
        /// </summary>
        /// <param name="a">The first array.</param>
        /// <param name="a2">The second array.</param>
        /// <returns>True if all their corresponding members are equal.</returns>
        public static bool Equals(byte[] a, byte[] a2)
        {
            return sArraysUtil.DoEquals(a, a2);
        }

        /// <summary>
        /// Tests two arrays to see if all their corresponding members are equal.
        /// </summary>
        /// <param name="a">The first array.</param>
        /// <param name="a2">The second array.</param>
        /// <returns>True if all their corresponding members are equal.</returns>
        public static bool Equals(bool[] a, bool[] a2)
        {
            return sArraysUtil.DoEquals(a, a2);
        }

        /// <summary>
        /// Tests two arrays to see if all their corresponding members are equal.
        /// </summary>
        /// <param name="a">The first array.</param>
        /// <param name="a2">The second array.</param>
        /// <returns>True if all their corresponding members are equal.</returns>
        public static bool Equals(double[] a, double[] a2)
        {
            return sArraysUtil.DoEquals(a, a2);
        }

        /// <summary>
        /// Tests two arrays to see if all their corresponding members are equal.
        /// </summary>
        /// <param name="a">The first array.</param>
        /// <param name="a2">The second array.</param>
        /// <returns>True if all their corresponding members are equal.</returns>
        public static bool Equals(float[] a, float[] a2)
        {
            return sArraysUtil.DoEquals(a, a2);
        }
        #endregion

        #region Fill methods

        /// <summary>
        /// Place the given object at each index of the array.
        /// </summary>
        /// <typeparam name="T">The array type.</typeparam>
        /// <param name="a">The array to fill.</param>
        /// <param name="val">The object which will fill the array.</param>
        public static void Fill<T>(T[] a, T val)
        {
            // A null array is passed on with a range of 0 to 0 rather than being read for its
            // length; what happens next is up to DoFill.
            sArraysUtil.DoFill(a, 0, (a == null)? 0: a.Length, val);
        }

        /// <summary>
        /// Place the given object in each index of the array, which ranges
        /// over the given indices. Support for this is optional.
        /// </summary>
        /// <typeparam name="T">The array type.</typeparam>
        /// <param name="a">The array to fill.</param>
        /// <param name="fromIndex">The starting index in the array to put the object (inclusive).</param>
        /// <param name="toIndex">The ending index in the array to put the object (exclusive).</param>
        /// <param name="val">The object which will fill the array.</param>
        public static void Fill<T>(T[] a, int fromIndex, int toIndex, T val)
        {
            // fromIndex is inclusive and toIndex exclusive, so (a, 2, 5, v) writes indexes 2, 3
            // and 4.
            sArraysUtil.DoFill<T>(a, fromIndex, toIndex, val);
        }

        /// <summary>
        /// Place the given object at each index of the array.
        /// </summary>
        /// <param name="a">The array to fill.</param>
        /// <param name="val">The object which will fill the array.</param>
        public static void Fill(long[] a, long val)
        {
            // Same null handling as the generic fill: toIndex becomes 0.
            sArraysUtil.DoFill(a, 0, (a == null)? 0 :a.Length, val);
        }

        /// <summary>
        /// Place the given object in each index of the array, which ranges
        /// over the given indices. Support for this is optional.
        /// </summary>
        /// <param name="a">The array to fill.</param>
        /// <param name="fromIndex">The starting index in the array to put the object (inclusive).</param>
        /// <param name="toIndex">The ending index in the array to put the object (exclusive).</param>
        /// <param name="val">The long object which will fill the array.</param>
        public static void Fill(long[] a, int fromIndex, int toIndex, long val)
        {
            // The range is passed unchecked; bounds handling belongs to DoFill.
            sArraysUtil.DoFill(a, fromIndex, toIndex, val);
        }

        /// <summary>
        /// Place the given object at each index of the array.
        /// </summary>
        /// <param name="a">The array to fill.</param>
        /// <param name="val">The object which will fill the array.</param>
        public static void Fill(int[] a, int val)
        {
            // A null array yields the range 0 to 0.
            sArraysUtil.DoFill(a, 0, (a == null) ? 0: a.Length, val);
        }

        /// <summary>
        /// Place the given object in each index of the array, which ranges
        /// over the given indices. Support for this is optional.
        /// </summary>
        /// <param name="a">The array to fill.</param>
        /// <param name="fromIndex">The starting index in the array to put the object (inclusive).</param>
        /// <param name="toIndex">The ending index in the array to put the object (exclusive).</param>
        /// <param name="val">The int object which will fill the array.</param>
        public static void Fill(int[] a, int fromIndex, int toIndex, int val)
        {
            sArraysUtil.DoFill(a, fromIndex, toIndex, val);
        }

        /// <summary>
        /// Place the given object at each index of the array.
        /// </summary>
        /// <param name="a">The array to fill.</param>
        /// <param name="val">The object which will fill the array.</param>
        public static void Fill(short[] a, short val)
        {
            // A null array yields the range 0 to 0.
            sArraysUtil.DoFill(a, 0, (a == null) ? 0 : a.Length, val);
        }

        /// <summary>
        /// Place the given object in each index of the array, which ranges
        /// over the given indices. Support for this is optional.
        /// </summary>
        /// <param name="a">The array to fill.</param>
        /// <param name="fromIndex">The starting index in the array to put the object (inclusive).</param>
        /// <param name="toIndex">The ending index in the array to put the object (exclusive).</param>
        /// <param name="val">The short object which will fill the array.</param>
        public static void Fill(short[] a, int fromIndex, int toIndex, short val)
        {
            sArraysUtil.DoFill(a, fromIndex, toIndex, val);
        }

        /// <summary>
        /// Place the given object at each index of the array.
        /// </summary>
        /// <param name="a">The array to fill.</param>
        /// <param name="val">The object which will fill the array.</param>
        public static void Fill(char[] a, char val)
        {
            // A null array yields the range 0 to 0.
            sArraysUtil.DoFill(a, 0, (a == null) ? 0 : a.Length, val);
        }

        /// <summary>
        /// Place the given object in each index of the array, which ranges
        /// over the given indices. Support for this is optional.
        /// </summary>
        /// <param name="a">The array to fill.</param>
        /// <param name="fromIndex">The starting index in the array to put the object (inclusive).</param>
        /// <param name="toIndex">The ending index in the array to put the object (exclusive).</param>
        /// <param name="val">The char object which will fill the array.</param>
        public static void Fill(char[] a, int fromIndex, int toIndex, char val)
        {
            sArraysUtil.DoFill(a, fromIndex, toIndex, val);
        }

        /// <summary>
        /// Place the given object at each index of the array.
        /// </summary>
        /// <param name="a">The array to fill.</param>
        /// <param name="val">The object which will fill the array.</param>
        public static void Fill(byte[] a, byte val)
        {
            // A null array yields the range 0 to 0.
            sArraysUtil.DoFill(a, 0, (a == null) ? 0 : a.Length, val);
        }

        /// <summary>
        /// Place the given object in each index of the array, which ranges
        /// over the given indices. Support for this is optional.
        /// </summary>
        /// <param name="a">The array to fill.</param>
        /// <param name="fromIndex">The starting index in the array to put the object (inclusive).</param>
        /// <param name="toIndex">The ending index in the array to put the object (exclusive).</param>
        /// <param name="val">The byte object which will fill the array.</param>
        public static void Fill(byte[] a, int fromIndex, int toIndex, byte val)
        {
            sArraysUtil.DoFill(a, fromIndex, toIndex, val);
        }

        /// <summary>
        /// Place the given object at each index of the array.
        /// </summary>
        /// <param name="a">The array to fill.</param>
        /// <param name="val">The object which will fill the array.</param>
        public static void Fill(bool[] a, bool val)
        {
            // A null array yields the range 0 to 0.
            sArraysUtil.DoFill(a, 0, (a == null) ? 0 : a.Length, val);
        }

        /// <summary>
        /// Place the given object in each index of the array, which ranges
        /// over the given indices. Support for this is optional.
        /// </summary>
        /// <param name="a">The array to fill.</param>
        /// <param name="fromIndex">The starting index in the array to put the object (inclusive).</param>
        /// <param name="toIndex">The ending index in the array to put the object (exclusive).</param>
        /// <param name="val">The boolean object which will fill the array.</param>
        public static void Fill(bool[] a, int fromIndex, int toIndex, bool val)
        {
            sArraysUtil.DoFill(a, fromIndex, toIndex, val);
        }

        /// <summary>
        /// Place the given object at each index of the array.
        /// </summary>
        /// <param name="a">The array to fill.</param>
        /// <param name="val">The object which will fill the array.</param>
        public static void Fill(double[] a, double val)
        {
            // A null array yields the range 0 to 0.
            sArraysUtil.DoFill(a, 0, (a == null) ? 0 : a.Length, val);
        }

        /// <summary>
        /// Place the given object in each index of the array, which ranges
        /// over the given indices. Support for this is optional.
        /// </summary>
        /// <param name="a">The array to fill.</param>
        /// <param name="fromIndex">The starting index in the array to put the object (inclusive).</param>
        /// <param name="toIndex">The ending index in the array to put the object (exclusive).</param>
        /// <param name="val">The double object which will fill the array.</param>
        public static void Fill(double[] a, int fromIndex, int toIndex, double val)
        {
            sArraysUtil.DoFill(a, fromIndex, toIndex, val);
        }

        /// <summary>
        /// Place the given object at each index of the array.
        /// </summary>
        /// <param name="a">The array to fill.</param>
        /// <param name="val">The object which will fill the array.</param>
        public static void Fill(float[] a, float val)
        {
            // A null array yields the range 0 to 0.
            sArraysUtil.DoFill(a, 0, (a == null) ? 0 : a.Length, val);
        }

        /// <summary>
        /// Place the given object in each index of the array, which ranges
        /// over the given indices. Support for this is optional.
        /// </summary>
        /// <param name="a">The array to fill.</param>
        /// <param name="fromIndex">The starting index in the array to put the object (inclusive).</param>
        /// <param name="toIndex">The ending index in the array to put the object (exclusive).</param>
        /// <param name="val">The float object which will fill the array.</param>
        public static void Fill(float[] a, int fromIndex, int toIndex, float val)
        {
            sArraysUtil.DoFill(a, fromIndex, toIndex, val);
        }
        #endregion

        #region Sort methods

        /// <summary>
        /// Sorts the array in log n space/ n log n time.
        /// </summary>
        /// <typeparam name="T">The array type.</typeparam>
        /// <param name="a">The array to sort.</param>
        public static void Sort<T>(T[] a)
        {
            // Sorts in place; ordering for T comes from the concrete DoSort.
            sArraysUtil.DoSort<T>(a);
        }

        /// <summary>
        /// Sorts the array in log n space/ n log n time.  This method
        /// is based on the incoming comparator.
        /// </summary>
        /// <typeparam name="T">The array type.</typeparam>
        /// <param name="a">The array to sort.</param>
        /// <param name="comparator">A comparator to use when sorting our array.</param>
        public static void Sort<T>(T[] a, ISpcfComparator<T> comparator)
        {
            // The comparator decides the order, so later searches on this array must use the same
            // comparator.
            sArraysUtil.DoSort<T>(a, comparator);
        }

        #endregion

        #region Search methods
        /// <summary>
        /// Searches the array for the index of the object specified.  It uses a
        /// binary search algorithm which is line(log n).  Check to make sure you
        /// are passing in a sorted array before relying on the result
        /// </summary>
        /// <typeparam name="T">The array type.</typeparam>
        /// <param name="a">The array to search.</param>
        /// <param name="obj">The object to find in the array.</param>
        /// <returns>Index of object if found, otherwise -1.</returns>
        public static int Search<T>(T[] a, T obj)
        {
            // Only meaningful on an array already sorted by the same natural order.
            return sArraysUtil.DoSearch<T>(a, obj);
        }

        /// <summary>
        /// Searches the array for the index of the object specified.  It uses a
        /// binary search algorithm which is line(log n).  Check to make sure you
        /// are passing in a sorted array before relying on the result. This method
        /// uses the comparator.
        /// </summary>
        /// <typeparam name="T">The array type.</typeparam>
        /// <param name="a">The array to search.</param>
        /// <param name="obj">The object to find in the array.</param>
        /// <param name="comparator">The comparator to use while searching for the object.</param>
        /// <returns>Index of object if found, otherwise -1.</returns>
        public static int Search<T>(T[] a, T obj, ISpcfComparator<T> comparator)
        {
            // The array must be sorted by this same comparator for the result to be meaningful.
            return sArraysUtil.DoSearch<T>(a, obj, comparator);
        }

        /// <summary>
        /// Searches the array for the index of the object specified.  It uses a
        /// binary search algorithm which is line(log n).  Check to make sure you
        /// are passing in a sorted array before relying on the result.
        /// </summary>
        /// <param name="a">The array to search.</param>
        /// <param name="obj">The object to find in the array.</param>
        /// <returns>Index of object if found, otherwise -1.</returns>
        public static int Search(long[] a, long obj)
        {
            // The input must be sorted ascending first, for example with Sort(long[]).
            return sArraysUtil.DoSearch(a, obj);
        }

        /// <summary>
        /// Searches the array for the index of the object specified.  It uses a
        /// binary search algorithm which is line(log n).  Check to make sure you
        /// are passing in a sorted array before relying on the result.
        /// </summary>
        /// <param name="a">The array to search.</param>
        /// <param name="obj">The object to find in the array.</param>
        /// <returns>Index of object if found, otherwise -1.</returns>
        public static int Search(int[] a, int obj)
        {
            // The input must be sorted ascending first.
            return sArraysUtil.DoSearch(a, obj);
        }

        /// <summary>
        /// Searches the array for the index of the object specified.  It uses a
        /// binary search algorithm which is line(log n).  Check to make sure you
        /// are passing in a sorted array before relying on the result.
        /// </summary>
        /// <param name="a">The array to search.</param>
        /// <param name="obj">The object to find in the array.</param>
        /// <returns>Index of object if found, otherwise -1.</returns>
        public static int Search(short[] a, short obj)
        {
            return sArraysUtil.DoSearch(a, obj);
        }

        /// <summary>
        /// Searches the array for the index of the object specified.  It uses a
        /// binary search algorithm which is line(log n).  Check to make sure you
        /// are passing in a sorted array before relying on the result.
        /// </summary>
        /// <param name="a">The array to search.</param>
        /// <param name="obj">The object to find in the array.</param>
        /// <returns>Index of object if found, otherwise -1.</returns>
        public static int Search(char[] a, char obj)
        {
            return sArraysUtil.DoSearch(a, obj);
        }

        /// <summary>
        /// Searches the array for the index of the object specified.  It uses a
        /// binary search algorithm which is line(log n).  Check to make sure you
        /// are passing in a sorted array before relying on the result.
        /// </summary>
        /// <param name="a">The array to search.</param>
        /// <param name="obj">The object to find in the array.</param>
        /// <returns>Index of object if found, otherwise -1.</returns>
        public static int Search(byte[] a, byte obj)
        {
            return sArraysUtil.DoSearch(a, obj);
        }

        /// <summary>
        /// Searches the array for the index of the object specified.  It uses a
        /// binary search algorithm which is line(log n).  Check to make sure you
        /// are passing in a sorted array before relying on the result.
        /// </summary>
        /// <param name="a">The array to search.</param>
        /// <param name="obj">The object to find in the array.</param>
        /// <returns>Index of object if found, otherwise -1.</returns>
        public static int Search(float[] a, float obj)
        {
            // Float equality rules, such as those for NaN, come from the concrete DoSearch.
            return sArraysUtil.DoSearch(a, obj);
        }

        /// <summary>
        /// Searches the array for the index of the object specified.  It uses a
        /// binary search algorithm which is line(log n).  Check to make sure you
        /// are passing in a sorted array before relying on the result.
        /// </summary>
        /// <param name="a">The array to search.</param>
        /// <param name="obj">The object to find in the array.</param>
        /// <returns>Index of object if found, otherwise -1.</returns>
        public static int Search(double[] a, double obj)
        {
            // Double equality rules come from the concrete DoSearch.
            return sArraysUtil.DoSearch(a, obj);
        }

        /// <summary>
        /// Sorts the array in log n space/ n log n time.
        /// </summary>
        /// <param name="a">The array to sort.</param>
        public static void Sort(long[] a)
        {
            // Sorts in place; the caller's array is reordered.
            sArraysUtil.DoSort(a);
        }

		/// <summary>
        /// Sorts the array in log n space/ n log n time.
        /// </summary>
        /// <param name="a">The array to sort.</param>
		public static void Sort(int[] a)
        {
            sArraysUtil.DoSort(a);
        }

		/// <summary>
        /// Sorts the array in log n space/ n log n time.
        /// </summary>
        /// <param name="a">The array to sort.</param>
		public static void Sort(short[] a)
        {
            sArraysUtil.DoSort(a);
        }

		/// <summary>
        /// Sorts the array in log n space/ n log n time.
        /// </summary>
        /// <param name="a">The array to sort.</param>
		public static void Sort(char[] a)
        {
            sArraysUtil.DoSort(a);
        }

		/// <summary>
        /// Sorts the array in log n space/ n log n time.
        /// </summary>
        /// <param name="a">The array to sort.</param>
		public static void Sort(byte[] a)
        {
            sArraysUtil.DoSort(a);
        }

		/// <summary>
        /// Sorts the array in log n space/ n log n time.
        /// </summary>
        /// <param name="a">The array to sort.</param>
		public static void Sort(double[] a)
        {
            sArraysUtil.DoSort(a);
        }

		/// <summary>
        /// Sorts the array in log n space/ n log n time.
        /// </summary>
        /// <param name="a">The array to sort.</param>
		public static void Sort(float[] a)
        {
            sArraysUtil.DoSort(a);
        }
        #endregion

        #region Resize methods
        /// <summary>
        /// Copies the specified number of elements from the source array
        /// starting at the specified index to the destination array starting at
        /// the specified index
        /// 
        /// IndexOutOfBoundsException if arguments are out of range.
        /// ArrayStoreException if the types of the elements are incompatible.
        /// </summary>
        /// <param name="sourceArray">The array to copy from</param>
        /// <param name="sourceArrayStartPosition">The index to start copying.</param>
        /// <param name="destinationArray">The array to copy into.</param>
        /// <param name="destinationArrayStartPosition">The index to start copying into.</param>
        /// <param name="count">The number of elements to copy.</param>
        public static void Copy(Object sourceArray, int sourceArrayStartPosition,
            Object destinationArray, int destinationArrayStartPosition, int count)
        {
            // Arguments go straight through; range and element type problems surface from the
            // concrete copy.
            sArraysUtil.DoCopy(sourceArray, sourceArrayStartPosition, destinationArray, destinationArrayStartPosition, count);
        }

		/// <summary>
        /// Resizes the array to the specified size. It does not alter the data
        /// in the array.
        /// </summary>
        /// <typeparam name="T">The array type.</typeparam>
        /// <param name="oldArray">The original array to resize.</param>
        /// <param name="newSize">The resulting size of the new array.</param>
		public static T[] Resize<T>(T[] oldArray, int newSize)
        {
            // Returns an array rather than changing the argument in place, so callers must keep
            // the returned reference.
            return sArraysUtil.DoResize<T>(oldArray, newSize);
        }


		/// <summary>
        /// Resizes the array to the specified size. It does not alter the data
        /// in the array.
        /// </summary>
        /// <param name="oldArray">The original array to resize.</param>
        /// <param name="newSize">The resulting size of the new array.</param>
		public static long[] Resize(long[] oldArray, int newSize)
        {
            // Use the returned array; the argument is not resized in place.
            return sArraysUtil.DoResize(oldArray, newSize);
        }


        /// <summary>
        /// Resizes the array to the specified size. It does not alter the data
        /// in the array.
        /// </summary>
        /// <param name="oldArray">The original array to resize.</param>
        /// <param name="newSize">The resulting size of the new array.</param>
		public static int[] Resize(int[] oldArray, int newSize)
        {
            return sArraysUtil.DoResize(oldArray, newSize);
        }


		/// <summary>
        /// Resizes the array to the specified size. It does not alter the data
        /// in the array.
        /// </summary>
        /// <param name="oldArray">The original array to resize.</param>
        /// <param name="newSize">The resulting size of the new array.</param>
		public static short[] Resize(short[] oldArray, int newSize)
        {
            return sArraysUtil.DoResize(oldArray, newSize);
        }


		/// <summary>
        /// Resizes the array to the specified size. It does not alter the data
        /// in the array.
        /// </summary>
        /// <param name="oldArray">The original array to resize.</param>
        /// <param name="newSize">The resulting size of the new array.</param>
		public static char[] Resize(char[] oldArray, int newSize)
        {
            return sArraysUtil.DoResize(oldArray, newSize);
        }


		/// <summary>
        /// Resizes the array to the specified size. It does not alter the data
        /// in the array.
        /// </summary>
        /// <param name="oldArray">The original array to resize.</param>
        /// <param name="newSize">The resulting size of the new array.</param>
		public static byte[] Resize(byte[] oldArray, int newSize)
        {
            return sArraysUtil.DoResize(oldArray, newSize);
        }


		/// <summary>
        /// Resizes the array to the specified size. It does not alter the data
        /// in the array.
        /// </summary>
        /// <param name="oldArray">The original array to resize.</param>
        /// <param name="newSize">The resulting size of the new array.</param>
		public static double[] Resize(double[] oldArray, int newSize)
        {
            return sArraysUtil.DoResize(oldArray, newSize);
        }


		
		/// <summary>
        /// Resizes the array to the specified size. It does not alter the data
        /// in the array.
        /// </summary>
        /// <param name="oldArray">The original array to resize.</param>
        /// <param name="newSize">The resulting size of the new array.</param>
		public static float[] Resize(float[] oldArray, int newSize)
        {
            return sArraysUtil.DoResize(oldArray, newSize);
        }
        #endregion

        /// <summary>
        /// Initializes and returns a new instance of the SpcfArraysUtil class.
        /// </summary>
        /// <returns>Returns a new instance of the SpcfArraysUtil class.</returns>
        public static SpcfArraysUtil CreateInstance() 
        {
            // Creates a separate instance through the factory; the static helpers keep using the
            // shared one.
            return SpcfFactory.Instance.CreateArraysUtil();
        }
    }
}
