namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    using System;
    using Intuit.Jalrato.Foundations.Portability.Reflect;

    /// <summary>
    /// The abstract definition of a queue. A queue is basically a first-in-first-out (FIFO) collection, which means that the 
    /// first element to be inserted is also the first to be retrieved.
    /// </summary>
    [Serializable()] 
    abstract class SpcfQueue<T> : SpcfCollection<T>, ISpcfQueue  {

        #region Constants

        /// <summary>
        /// Private serialization identifier, not read anywhere in the class.
        /// </summary>
        private const long serialVersionUID = -6873565150509268255L;

        /// <summary>
        /// Constant value used in hash code calculations
        /// </summary>
        private const int HashConst=31;

        #endregion

        
        #region Public Selector Methods
		/// <summary>
		/// Answers the size of the receiver. .
		/// </summary>
        public abstract override int Size { get; }
        
        /// <summary>
        /// The queue as an array
        /// </summary>
        public abstract override object[] ToArray();

        #endregion


        #region Constructors
        
        /// <summary>
        /// Creates a new Queue
        /// </summary>
        public SpcfQueue() {
        } /* SpcfQueue() */


        #endregion

        
        #region Public Mutation Methods

        /// <summary>
        /// Inserts the specified object into this Queue.
        /// </summary>
        /// <param name="obj">The object to add.
        /// </param>
        /// <returns>Returns true if it is able to add <paramref name="obj"/> false otherwise</returns>
        /// <exception cref="Intuit.Spc.Foundations.Portability.SpcfClassCastException">
        /// when the class of the object does match the element type of its collection.
        /// </exception>
        public override bool Add(T obj) {
            // Add simply forwards to Enqueue, so its result is whatever the concrete Enqueue
            // reports.
            return Enqueue(obj);
        } /* Add() */



        /// <summary>
        /// Adds all of the collection to the receiver. The order that the objects will be added is equal to the order 
        /// that the iteration over {@code collection} will return the elements.
        /// </summary>
        /// <param name="collection">
        /// The collection of elements to add..
        /// </param>
        /// <returns> Returns true if all the elements are added to receiver</returns>
        public override bool AddAll(SpcfCollection<T> collection) {

            // Elements are enqueued in iterator order. The results of the individual Enqueue calls
            // are ignored, so this method returns true even if an element was refused.
            ISpcfIterator<T> e = collection.Iterator;
            while (e.HasNext()){
                Enqueue(e.Next());
            }                

            return true;
        } /* AddAll() */



        /// <summary>
        /// Removes all elements from the receiver.
        /// </summary>
        public override void Clear() {
            // The size is captured once before the loop, so exactly that many Dequeue calls are
            // made. For example, Size 3 leads to three dequeues even if Size would report
            // differently while the loop runs.
            int counter = 0;
            int count = Size;
            while(counter < count) {
                Dequeue();
                counter++;
            }
        } /* Clear() */

        #endregion


        #region Equals and Hash Code Methods

        /// <summary>
        /// Add an item of type of <paramref name="o"/> into the receiver
        /// </summary>
        /// <param name="o">The item to enqueue.. 
        /// </param>
        /// <returns>Returns true if it is able to enqueue false otherwise</returns>
        /// <exception cref="Intuit.Spc.Foundations.Portability.SpcfClassCastException">
        /// when the class of the object does match the element type of its collection.
        /// </exception>
        public virtual bool EnqueueObject(object o) {
            try {
                // A failed cast, or any exception thrown from Enqueue, is swallowed and reported
                // as false. Callers cannot tell a type mismatch apart from a rejected element.
                T obj = (T) o;
                return Enqueue(obj);
            } catch(Exception e) {
                // The result of ToString is discarded; this call has no effect.
                e.ToString();
                return false;
            }
        } /* EnqueueObject() */


        /// <summary>
        /// Removes an object from the receiver if the receiver is not empty as expected.
        /// </summary>
        /// <returns>the object removed from the receiver.
        /// <exception cref="Intuit.Spc.Foundations.Portability.Collections.SpcfEmptyStackException">
        /// when the receiver is empty</exception>
        public virtual object DequeueObject() {
            // The result is boxed as object; an empty queue fails the same way Dequeue does.
            return Dequeue();
        } /* DequeueObject() */


        /// <summary>
        /// Retrieves the first element in the receiver, but does not remove it.
        /// </summary>
        /// <returns>the first object from the receiver.
        /// <exception cref="Intuit.Spc.Foundations.Portability.Collections.SpcfEmptyStackException">
        /// when the receiver is empty.</exception>
        public virtual object PeekObject() {
            return Peek();
        } /* PeekObject() */
        


		/// <summary>
		///  <para>equals() returns true in either of the following scenarios:
        ///   <list type="bullet">
        ///    <item> if the same object, represented by obj2, is in the receiver
        ///    (i.e the receiver == obj2)</item>
        ///    <item> obj2 is an ISpcfQueue and the objects in the receiver equal the
        ///    objects in obj2</item>
        ///  </list>
        ///  Otherwise, it returns false.</para>
		/// </summary>
		/// <returns>
		/// Returns true if equal, false otherwise.
		/// </returns>
		public override bool Equals(object o) {
			// Reference identity short-circuits the check, so an instance is always equal to
			// itself, even if its elements are not self-equal.
			if (this == o) {
                return true;
            }

            // Any ISpcfQueue may compare equal, not only SpcfQueue instances, provided the sizes
            // and elements match.
            if (!(o is ISpcfQueue)) {
                return false;
            }

            // Must use the interface since the parameter may be a thin wrapper
            ISpcfQueue queue;			
            try {
                queue = (ISpcfQueue)o;
            } catch(InvalidCastException e) {
                e.ToString();
                return false;
            }

            // The sizes are compared first so the element loop below can index both arrays up to
            // Size.
            if (Size != queue.Size) {
                return false;
            }

            // Do elementwise comparison
            object[] elementData1 = ToArray();
            // Both snapshots are taken after the size check. The loop still bounds by Size, so a
            // queue that changes size afterwards can step outside an array; that exception is
            // caught below and yields false.
            object[] elementData2 = queue.ToArray();
            for (int i = 0; i < Size; i++) {
                try {
                    // A null element in this queue throws on the Equals call, and a cast failure
                    // throws too. Either one is caught and counted as not equal.
                    if (!((T) elementData1[i]).Equals((T) elementData2[i])) {
                        return false;
                    }
                } catch(Exception e) {
                    e.ToString();
                    return false;
                }
            }

            return true;
		} /* Equals() */


        /// <summary>
        /// Answers the objects hash code. The objects that are compared to each other should 
        /// have the same hash code.
        /// </summary>
        /// <returns>Returns the hash code for this instance</returns>
        public override int GetHashCode()  {

            int result = 0;

            object[] array = ToArray();
            for(int i=0; i<array.Length; i++) {
                // A polynomial hash with base 31, in element order. For elements whose hashes are
                // a, b, c the result is (a*31 + b)*31 + c, wrapping on overflow in an unchecked
                // context. An empty queue hashes to 0, and a null element throws.
                result = result * HashConst + array[i].GetHashCode();
            }
            
            return result;
        } /* GetHashCode() */

        #endregion
        
        #region Instantiation

        /// <summary>
        /// Instantiates an queue for the speciafied type
        /// </summary>
        /// <typeparam name="S"></typeparam>
        public new static SpcfQueue<S> CreateInstance<S>() {
            // The concrete queue type is chosen by the central factory.
            return SpcfFactory.Instance.CreateQueue<S>();
        } /* CreateInstance() */
        

        /// <summary>
        /// Instantiates an queue for the speciafied type
        /// </summary>
        /// <typeparam name="S"></typeparam>
        /// <param name="typeParam">type describing the generic parameter</param>
        public new static SpcfQueue<S> CreateInstance<S>(SpcfClass typeParam) {
            return SpcfFactory.Instance.CreateQueue<S>(typeParam);
        } /* CreateInstance() */

        #endregion        

        #region Abstract methods

        /// <summary>
        /// Inserts the specified object into this Queue.
        /// </summary>
        /// <param name="o">The object to add
        /// </param>
        /// <returns>
        /// Returns true if it is able to enqueue, false otherwise.
        /// </returns>
        public abstract bool Enqueue(T o);


        /// <summary>
        /// Removes an object from the receiver if the receiver is not empty as expected.
        /// </summary>
        /// <returns>the object removed from the receiver.
        /// <exception cref="Intuit.Spc.Foundations.Portability.Collections.SpcfEmptyStackException">
        /// when the receiver is empty.</exception>
        public abstract T Dequeue();


        /// <summary>
        /// Retrieves the first element in the receiver, but does not remove it.
        /// </summary>
        /// <returns>the first object from the receiver.
        /// <exception cref="Intuit.Spc.Foundations.Portability.Collections.SpcfEmptyStackException">
        /// when the receiver is empty.</exception>
        public abstract T Peek();

        #endregion
    }
}
