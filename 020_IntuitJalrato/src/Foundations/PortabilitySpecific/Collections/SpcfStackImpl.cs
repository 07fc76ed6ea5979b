/*
 * Wraps a generic Stack<T> behind the portable SpcfStack<T> API and translates framework
 * exceptions into portable ones: InvalidOperationException becomes SpcfInvalidOperationException,
 * NotSupportedException becomes SpcfUnsupportedOperationException, and ArgumentOutOfRangeException
 * becomes SpcfIllegalArgumentException. Every member reads or changes the single wrapped stack.
 * Clone, Equals, GetHashCode and ToArray all follow its enumeration order, which runs from top to
 * bottom. ToSpecific hands out the same live instance, so changes made through it show up in this
 * wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Reflect;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Collections
{

    /// <summary>
    /// <para>
    /// Life cycle bound third-party generic stack wrapping implementation
    /// </para>
    ///  
    /// </summary>
    /// <typeparam name="T">Any type</typeparam>
    [Serializable]
    internal class SpcfStackImpl<T> : SpcfStack<T>, ICloneable
    {
        #region internal state
        /// <summary>
        /// Assigned only by the constructors; every operation delegates to this stack.
        /// </summary>
        protected Stack<T> mThirdPartyStack;
        #endregion

        #region constructors
        public SpcfStackImpl()
        {
            this.mThirdPartyStack = new Stack<T>();
        }

        public SpcfStackImpl(SpcfClass typeParam)
        {
            // Only this constructor and the capacity-plus-type constructor record type parameters
            // in this class.
            this.mTypeParameters = new SpcfClass[] { typeParam };
            this.mThirdPartyStack = new Stack<T>();
        }

        public SpcfStackImpl(int initialCapacity)
        {
            try
            {
                // A negative capacity makes Stack<T> throw ArgumentOutOfRangeException, which is
                // rethrown as the portable illegal-argument exception.
                this.mThirdPartyStack = new Stack<T>(initialCapacity);
            }
            catch (ArgumentOutOfRangeException aooe)
            {
                throw new SpcfIllegalArgumentException(aooe);
            }
        }

        public SpcfStackImpl(int initialCapacity, SpcfClass typeParam)
        {
            try
            {
                this.mTypeParameters = new SpcfClass[] { typeParam };
                this.mThirdPartyStack = new Stack<T>(initialCapacity);
            }
            catch (ArgumentOutOfRangeException aooe)
            {
                throw new SpcfIllegalArgumentException(aooe);
            }
        }

        public SpcfStackImpl(Stack<T> thirdPartyStack)
        {
            SpcfParamValidator.CheckIsNotNull(thirdPartyStack,"thirdPartyStack");
            // The given stack is adopted without copying, so later changes by the caller show
            // through this wrapper; Clone relies on this to wrap its fresh stack.
            this.mThirdPartyStack = thirdPartyStack;
        }
        #endregion

        #region object override behavior
        public override SpcfStack<T> Clone()
        {
            // create new array and revers iteration order for cloning
            T[] cloneArr = this.mThirdPartyStack.ToArray();
            // ToArray lists elements top first, and the Stack<T> constructor pushes them in array
            // order, so without the reverse the clone would be upside down. Example: pushes 1,2,3
            // give [3,2,1], reversed to [1,2,3], and pushing those leaves 3 on top again. Elements
            // themselves are shared, not copied.
            Array.Reverse(cloneArr);
            Stack<T> thirdPartyStack = new Stack<T>(cloneArr);

            return new SpcfStackImpl<T>(thirdPartyStack);
        }

        public override Boolean Equals(object obj)
        {
            // Only another SpcfStackImpl<T> can compare equal; any other SpcfStack<T>
            // implementation yields false here.
            SpcfStackImpl<T> objAsStack = obj as SpcfStackImpl<T>;

            if (objAsStack == null)
            {
                return false;
            }
            // if real reference audits are needed on third-party behavior
            else if (this == objAsStack)
            {
                return true;
            }
           
            // Otherwise the element-wise comparison is delegated to SpcfEqualsImpl.InOrderEquals
            // with both stacks.
            return SpcfEqualsImpl.InOrderEquals<T>(this, objAsStack);
        }

        /// <summary>
        /// Multiplier used when combining element hash codes
        /// </summary>
        private const int HashConst = 31;

        public override Int32 GetHashCode()
        {
            int result = 0;
            ISpcfIterator<T> iterator = this.Iterator;
            while (iterator.HasNext())
            {
                // Combines element hashes in top-to-bottom order, so stacks holding the same
                // elements in a different order usually hash differently. Example: element hashes
                // 2 then 5 give 0*31+2=2, then 2*31+5=67. A null element contributes 0 through the
                // default comparer, and large values wrap in the default unchecked context.
                result = result*HashConst + EqualityComparer<T>.Default.GetHashCode(iterator.Next());
            }
            return result;
        }
        #endregion

        #region delegated collection impl
 

        /// <summary>
        /// Mirrors the third party empty method
        /// </summary>
        /// <returns>true if the stack holds no elements</returns>
        public override Boolean Empty()
        {
            return (mThirdPartyStack.Count == 0);
        }


        /// <summary>
        /// Mirrors the thirdparty peek method
        /// </summary>
        /// <returns>found</returns>
        /// <exception cref="SpcfInvalidOperationException">if stack is empty</exception>
        public override T Peek()
        {
            try
            {
                return this.mThirdPartyStack.Peek();
            }
            catch (InvalidOperationException ioe)
            {
                throw new SpcfInvalidOperationException(ioe);
            }
          
        }

        /// <summary>
        /// Mirrors the thirdparty pop method
        /// </summary>
        /// <returns>found object</returns>
        /// <exception cref="SpcfInvalidOperationException">if stack is empty</exception>
        /// <exception cref="SpcfUnsupportedOperationException">if stack does not support this operation</exception>
        public override T Pop()
        {
            // An empty stack is reported with its own message here, before Stack<T>.Pop is
            // reached.
            if (mThirdPartyStack.Count == 0)
            {
                throw new SpcfInvalidOperationException("Stack is empty!");
            }

            try
            {
                return this.mThirdPartyStack.Pop();
            }
            catch (InvalidOperationException ioe)
            {
                throw new SpcfInvalidOperationException(ioe);
            }
            catch (NotSupportedException nse)
            {
                throw new SpcfUnsupportedOperationException(nse);
            }
        }

        /// <summary>
        /// Mirrors the third-party push method
        /// </summary>
        /// <param name="item">added object</param>
        /// <exception cref="SpcfUnsupportedOperationException">if operation is not supported</exception>
        public override void Push(T item)
        {
            try
            {
                this.mThirdPartyStack.Push(item);
            }
            catch (NotSupportedException nse)
            {
                throw new SpcfUnsupportedOperationException(nse);
            }
        }

        /// <summary>
        /// Mirrors the thirdparty clear method
        /// </summary>
        /// <exception cref="SpcfUnsupportedOperationException">if operation is not supported</exception>
        public override void Clear()
        {
            try
            {
                this.mThirdPartyStack.Clear();
            }
            catch (NotSupportedException nse)
            {
                throw new SpcfUnsupportedOperationException(nse);
            }
        }

        public override Boolean Contains(T obj)
        {
            return mThirdPartyStack.Contains(obj);
        }


        #endregion

  

        public override int Size
        {
            get
            {
                return mThirdPartyStack.Count;
            }
        }

        public override ISpcfIterator<T> Iterator
        {
            get
            {
                // The enumerator yields elements top to bottom, and it becomes invalid if the
                // stack is modified while iterating.
                return new SpcfIteratorImpl<T>(mThirdPartyStack.GetEnumerator());
            }
        }

        /// <summary>
        /// Extracts underlying thirdparty collection
        /// </summary>
        /// <returns>found</returns>
        public Stack<T> ToSpecific()
        {
            // Returns the live wrapped stack, not a copy.
            return mThirdPartyStack;
        }

        #region functional overrides

        Object ICloneable.Clone()
        {
            // Routes the non-generic ICloneable call to the typed Clone, so both return the same
            // kind of reversed-and-rebuilt copy.
            return this.Clone();
        }




        #endregion

        #region delegated collection impl

        public override Object[] ToArray()
        {
            // The array lists elements top first, in the order successive Pop calls would return
            // them.
            return SpcfArraysUtilImpl.CopyToObjectArray<T>(this.mThirdPartyStack.ToArray());
        }

        public override E[] ToArray<E>(E[] a)
        {
            // CopyArray clears and reuses a if it is long enough and otherwise creates a new array
            // of a's element type. Each element is cast to E, and a failed cast throws
            // SpcfClassCastException.
            return SpcfToArrayImpl.CopyArray(a, mThirdPartyStack.ToArray());
        }
        #endregion
    }
}
