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
    /// Life cycle bound third-party Queue wrapping implementation
    /// </para>
    ///  
    /// </summary>
    /// <typeparam name="T">Any type</typeparam>
    [Serializable]
    internal class SpcfQueueImpl<T> : SpcfQueue<T>
    {
        #region internal state
        /// <summary>
        /// Holds every element; all members delegate to this instance and ToSpecific hands out the
        /// same reference, so outside changes show up here.
        /// </summary>
        protected Queue<T> mThirdPartyQueue;
        #endregion

        #region constructors
        public SpcfQueueImpl()
        {
            this.mThirdPartyQueue = new Queue<T>();
        }

        public SpcfQueueImpl(SpcfClass typeParam)
        {
            this.mTypeParameters = new SpcfClass[] { typeParam };
            this.mThirdPartyQueue = new Queue<T>();
        }
        #endregion

        #region delegated collection impl

        /// <summary>
        /// Adds the specified element to the queue.
        /// </summary>
        /// <param name="o">new element</param>
        /// <returns>true if element is succesfully added false othewrise</returns>
        public override bool Enqueue(T o)
        {
            // Any exception from the underlying queue is reported as false rather than thrown.
            try
            {
                this.mThirdPartyQueue.Enqueue(o);
                return true;
            }
            catch (Exception)
            {
                // see interface documentation
                return false;
            }
        }

        /// <summary>
        /// Removes the head of the queue.
        /// </summary>
        /// <returns>The head element of the queue.</returns>
        public override T Dequeue()
        {
            // An empty queue throws the platform InvalidOperationException here; it is not
            // translated to a portable exception.
            return mThirdPartyQueue.Dequeue();
        }

        /// <summary>
        /// Peek - see interface documentation
        /// </summary>
        /// <returns>see interface documentation</returns>
        public override T Peek()
        {
            return mThirdPartyQueue.Peek();
        }

        /// <summary>
        /// Contains - see interface documentation
        /// </summary>
        /// <param name="obj">see interface documentation</param>
        /// <returns>see interface documentation</returns>
        public override Boolean Contains(T obj)
        {
            return mThirdPartyQueue.Contains(obj);
        }

        /// <summary>
        /// Removes the specified element from the Queue - see interface documentation
        /// </summary>
        /// <param name="obj">see interface documentation</param>
        /// <returns>see interface documentation</returns>
        public override Boolean Remove(T obj)
        {
            // At most one element, the first match in dequeue order, is removed.
            bool removed = false;
            // remember original size
            int size = this.mThirdPartyQueue.Count;

            // do not rotate queue unless contains condition is satisfied
            if (Contains(obj))
            {
                // The loop runs exactly the original count of times, so every element is dequeued
                // once and the survivors end up back in their original order, e.g. removing b from
                // [a,b,c] gives [a,c].
                for (int i=0; i< size; i++)
                {
                    // get next element and wrap it around the queue
                    T dequed = this.mThirdPartyQueue.Dequeue();
                   
                    // the first check must use the result of equals method since it might be inconsistent with an equality comparison
                    // between objects internally((Object a == new Object(obj) or even (a==b))
                    if ((dequed == null ? obj == null : dequed.Equals(obj)) && !removed)
                    {                        
                        // The matching element is dropped by not being enqueued again; the removed
                        // flag makes later equal elements go back into the queue.
                        removed = true;                        
                    }
                    else
                    {
                        this.mThirdPartyQueue.Enqueue(dequed);
                    }
                }
            }
            return removed;
        }


        /// <summary>
        /// An array that holds copies of the elements in this queue in the same order in which they would be dequeued
        /// </summary>
        /// <returns>an array</returns>
        public override Object[] ToArray()
        {
            // The platform ToArray already returns elements in dequeue order, head first.
            return SpcfArraysUtilImpl.CopyToObjectArray<T>(this.mThirdPartyQueue.ToArray());
        }

        /// <summary>
        /// Copies queue in fixed sized array and returns it. <code>E</code> must be validly convertable from <code>T</code>
        /// </summary>
        /// <typeparam name="E">fixes array element</typeparam>
        /// <param name="a">given fixed size array</param>
        /// <returns>an array of E[]</returns>
        /// <exception cref="SpcfClassCastException">if element <code>T</code> is not validly convertable to <code>E</code> </exception>
        public override E[] ToArray<E>(E[] a)
        {
            // CopyArray may return a instead of a new array when a is large enough, clearing it
            // first.
            return SpcfToArrayImpl.CopyArray(a, mThirdPartyQueue.ToArray());
        }
        #endregion delegated collection impl



        public override int Size
        {
            get
            {
                return mThirdPartyQueue.Count;
            }
        }

        public override ISpcfIterator<T> Iterator 
        {
            get
            {
                return new SpcfIteratorImpl<T>(this.mThirdPartyQueue.GetEnumerator());
            }
        }

        /// <summary>
        /// Hash code is that of the wrapped queue instance, not derived from the elements.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return mThirdPartyQueue.GetHashCode();
        }

        /// <summary>
        /// Gets underlying thired parrty queue
        /// </summary>
        /// <returns>found</returns>
        public Queue<T> ToSpecific()
        {
            return this.mThirdPartyQueue;
        }



    }
}
