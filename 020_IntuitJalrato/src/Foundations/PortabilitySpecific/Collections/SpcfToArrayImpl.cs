using System;
using System.Collections.Generic;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{

    /// <summary>
    /// Implementes the portable toArray methods without the runtime specific
    /// <code>copy</code> method.
    /// </summary>
    internal static class SpcfToArrayImpl
    {

        /// <summary>
        /// toArray() call defferes to this non-instance method since runtime specific <code>copy</code>
        /// methods are still accessible
        /// </summary>
        /// <param name="c">collection to be converted to array</param>
        /// <returns>array obj that contain collection element shallow copies</returns>
        public static Object[] ToArray(SpcfCollection<Object> c)
        {
            // Any null check failure happens before Size or the enumerator are touched.
            SpcfParamValidator.CheckIsNotNull(c, "Collection Argument");

            Object[] array = null;

            if (c.Size == 0)
            {
                // A fresh zero-length array is returned for an empty collection rather than null.
                return new Object[0];
            }
            array = new Object[c.Size];
            // Linear time in size
            int count = 0;

            // do a foreach for portability reasons
            IEnumerator<Object> itr = c.GetEnumerator();
            try
            {
                while (itr.MoveNext())
                {
                    Object o = itr.Current;
                    // Assumes the enumerator yields no more elements than Size reported when the
                    // array was allocated.
                    array[count++] = o;
                }
            }
            finally
            {
                // The enumerator is disposed even if MoveNext or an assignment throws.
                if (itr != null)
                {
                    itr.Dispose();
                }
            }
            return array;
        }

        /// <summary>
        /// Fixed type derefernecing is performed considering that Collection element <code>Object</code> is
        /// indirectly convertable to fixed type that may not be the actual dynamic collection element type.
        /// </summary>
        /// <typeparam name="E">Fixed array type. Must inherit from <code>object</code></typeparam>
        /// <param name="a">fixed size array</param>
        /// <param name="c">holds collection elements with fixed element type</param>
        /// <returns>dereferenced array elements of type E[]</returns>
        /// <exception cref="SpcfClassCastException">if element is not actually convertable to dynamic element type</exception>
        public static E[] ToArray<E>(E[] a, SpcfCollection<Object> c)
        {
            SpcfParamValidator.CheckIsNotNull(a, "Array Argument");
            SpcfParamValidator.CheckIsNotNull(c, "Collection Argument");
            
            
            // May return a itself (cleared) or a new array of the exact collection size.
            E[] arr = InitializeArray(a, c.Size);

            // We have to check for 0 length lest there no elements
            if (arr.Length == 0)
            {
                return arr;
            }

            // Linear time in size
            int count = 0;


            // do a foreach for portability reasons
            IEnumerator<Object> itr = c.GetEnumerator();
            try
            {
                while (itr.MoveNext())
                {
                    Object o = itr.Current;
                    // Unboxing or casting through object lets E and the element type be unrelated
                    // at compile time; conversion is decided at run time.
                    E derefObj = default(E);
                    //casting by init variable to null for generalization
                    object castObject = o;
                    try
                    {
                        // see method documentation for reasoning
                        derefObj = (E)castObject;
                    }
                    catch (Exception cce)
                    {
                        // Any failed cast, including InvalidCastException and null unboxed to a
                        // value type, is reported as the portable class-cast exception.
                        throw new SpcfClassCastException("Collection element type not convertable to fixed element type.", 
                            cce);
                    }
                    arr[count++] = derefObj;

                }
            }
            finally
            {
                if (itr != null)
                {
                    itr.Dispose();
                }
            }

            return arr;
        }

        /// <summary>
        /// toArray() call defferes to this non-instance method since runtime specific <code>copy</code>
        /// methods are still accessible
        /// </summary>
        /// <param name="c">collection to be converted to array</param>
        /// <typeparam name="T">Any type</typeparam>
        /// <returns>array obj that contain collection element shallow copies</returns>
        public static Object[] ToArray<T>(SpcfCollection<T> c)
        {    
            SpcfParamValidator.CheckIsNotNull(c, "Collection Argument");

            Object[] array = null;

            if (c.Size == 0)
            {
                return new Object[0];
            }
            array = new Object[c.Size];
            // Linear time in size
            int count = 0;

            // do a foreach for portability reasons
            IEnumerator<T> itr = c.GetEnumerator();
            try
            {
                while (itr.MoveNext())
                {
                    T o = itr.Current;
                    array[count++] = o;
                }
            }
            finally
            {
                if (itr != null)
                {
                    itr.Dispose();
                }
            }
            return array;
        }

        /// <summary>
        /// Fixed type derefernecing is performed considering that Collection element <code>T</code> is
        /// indirectly convertable to fixed type that may not be the actual dynamic collection element type.
        /// </summary>
        /// <typeparam name="E">Fixed array type. Must inherit from <code>object</code></typeparam>
        /// <typeparam name="T">Dynamic collection element type.</typeparam>
        /// <param name="a">fixed size array</param>
        /// <param name="c">holds collection elements with fixed element type</param>
        /// <returns>dereferenced array elements of type E[]</returns>
        /// <exception cref="SpcfClassCastException">if element is not actually convertable to dynamic element type</exception>
        public static E[] ToArray<E, T>(E[] a, SpcfCollection<T> c)
        {
            SpcfParamValidator.CheckIsNotNull(a, "Array Argument");
            SpcfParamValidator.CheckIsNotNull(c, "Collection Argument");

            // When a is longer than the collection, the trailing slots stay cleared after the
            // copy.
            E[] arr = InitializeArray(a, c.Size);

            // We have to check for 0 length lest there no elements
            if (arr.Length == 0)
            {
                return arr;
            }

            // Linear time in size
            int count = 0;


            // do a foreach for portability reasons
            IEnumerator<T> itr = c.GetEnumerator();
            try
            {
                while (itr.MoveNext())
                {
                    T o = itr.Current;
                    E derefObj = default(E);
                    //casting by init variable to null for generalization
                    object castObject = o;
                    try
                    {
                        // see method documentation for reasoning
                        derefObj = (E)castObject;
                    }
                    catch (Exception cce)
                    {
                        throw new SpcfClassCastException("Collection element type not convertable to fixed element type.",
                            cce);
                    }
                    arr[count++] = derefObj;

                }
            }
            finally
            {
                if (itr != null)
                {
                    itr.Dispose();
                }
            }

            return arr;
        }
       

        #region helper methods
        /// <summary>
        /// Does copy impl that is functionally identical with  <code>IList{T}.CopyTo(T[],int)</code>
        /// </summary>
        /// <typeparam name="E">Fixed array type</typeparam>
        /// <param name="a">array argument</param>
        /// <param name="requestdSized">Size of dynamic collection</param>
        /// <returns>collection element shallow copies</returns>
        /// <exception cref="SpcfNullPointerException">if passed array argument is null</exception>
        private static E[] InitializeArray<E>(E[] a, int requestdSized)
        {
            // The returned array is either a itself or a new one; callers must use the return
            // value.
            E[] resultObj = a;

            // clean array object
            if (requestdSized == 0)
            {
                // For an empty collection a keeps its length but every slot is reset to default.
                if (resultObj.Length > 0)
                {
                    // this will clear the passed array
                    Array.Clear(resultObj, 0, resultObj.Length);
                }                
                return resultObj;
            }           
            else if (resultObj.Length < requestdSized)
            {                
                // The new array uses a's runtime element type, which can be more derived than E,
                // so stores of other E values could fail with an array type mismatch.
                resultObj = (E[])Array.CreateInstance(a.GetType().GetElementType(), requestdSized);                
            }
            else
            {
                // clear array so that it conforms with Collections.toArray()
                Array.Clear(resultObj, 0, resultObj.Length);
            }
            return resultObj;
        }

        /// <summary>
        /// Does copy impl that is functionally identical with  <code>IList{T}.CopyTo(T[],int)</code>.
        /// <para>Compared to the instance method, this method preservs the passed array types.</para>
        /// </summary>
        /// <typeparam name="E">Fixed array type - Class or interface type</typeparam>
        /// <typeparam name="T">Dynamic collection element type</typeparam>
        /// <param name="a">array argument</param>
        /// <param name="c">holds collection elements with fixed element type</param>
        /// <returns>collection element shallow copies</returns>
        /// <exception cref="SpcfNullPointerException">if array argument is null</exception>
        /// <exception cref="SpcfClassCastException">if collection element is not value convertable to fixed type</exception>
        public static E[] CopyArray<E, T>(E[] a, T[] c)
        {
            SpcfParamValidator.CheckIsNotNull(a, "Array Argument");
            SpcfParamValidator.CheckIsNotNull(c, "Collection Argument");

            // Sizing follows c.Length, so the loop below can index arr up to c.Length - 1.
            E[] arr = InitializeArray<E>(a, c.Length);

            if (arr.Length == 0)
            {
                return arr;
            }

            // else copy over elements in the passes collection
            for (int counter = 0; counter < c.Length; counter++)
            {                
                // pedantic check
                object castObject = c[counter];
                E derefObject = default(E);
                try
                {
                    // Runs per element, so a failure partway leaves earlier slots of a already
                    // overwritten.
                    derefObject = (E)castObject;
                }
                catch (Exception cce)
                {
                    throw new SpcfClassCastException("Collection element type not convertable to fixed element type.", cce);
                }

                arr[counter] = derefObject;
            }

            return arr;

        }

        #endregion helper methods

        

    }
}
