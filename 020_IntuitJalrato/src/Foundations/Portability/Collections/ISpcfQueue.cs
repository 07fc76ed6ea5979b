namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    using System;
    ///<summary>
    /// Non-Generic portion of our queue interface.
    ///</summary>
    interface ISpcfQueue
    {
        /// <summary>
        /// Compares the specified object with this queue for equality.
        /// Returns <tt>true</tt> if and only if the specified object is
        /// also a queue, both queues have the same size, and all
        /// corresponding pairs of elements in the two
        /// queues are <i>equal</i>.  (Two elements <tt>e1</tt> and
        /// <tt>e2</tt> are <i>equal</i> if <tt>(e1==null ? e2==null :
        /// e1.equals(e2))</tt>.)  In other words, two queues are defined to
        /// be equal if they contain the same elements in the same order.
        ///
        /// </summary>
        /// <param name="Object"> the object to be compared for equality with this queue.
        /// </param>
        /// <returns> true if the specified object is equal to this queue.
        /// </returns>
        Boolean Equals(Object o);

        /// <summary>
        /// Returns the hash code value for this object.
        /// </summary>
        ///<returns>The hash code value for this object.</returns>
        int GetHashCode();

        /// <summary>
        /// Enqueues the non-generic object into this queue.
        /// </summary>
        ///<param name="object">The non-generic object to enqueue.</param>
        ///<returns>True if the object was enqueued.
        ///Returns false if the model implementation is restricted but the object 
        ///has failed to enqueue based on the model restrictions in place.
        ///</returns>
        Boolean EnqueueObject(Object o);

        /// <summary>
        /// Get the next non-generic object in this queue and removes it from the queue.
        /// Use PeekObject() if you just want the value and not the dequeue functionality.
        /// </summary>
        ///<returns>Returns the object or null if no objects are in the queue.</returns>
        Object DequeueObject();

        /// <summary>
        /// Gets the object without removing the object from this queue.
        /// </summary>
        ///<returns>Returns the object or null if no objects are in the queue.</returns>
        Object PeekObject();

        /// <summary>
        /// Converts the queue to an array.
        /// </summary>
        ///<returns>An array of non-generic objects that are in this queue.</returns>
        Object[] ToArray();
        
        /// <summary>
        /// Returns the number of elements in this queue.
        ///</summary>
        int Size
        {
            // Count after all enqueues and dequeues so far; DequeueObject and PeekObject return
            // null when it is zero.
            get;
        }

    } // EOF: interface ISpcfQueue
} // EOF: namespace com.intuit.jalrato.foundations.portability.collections
