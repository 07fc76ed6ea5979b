namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    using System;
    using Intuit.Jalrato.Foundations.Portability.Reflect;

	/// <summary>
	/// This class implements a last-in-first-out (LIFO) stack of Objects.     
	/// </summary>
    [Serializable()] 
	abstract class SpcfStack<T> : SpcfCollection<T>, ISpcfCloneable<SpcfStack<T>> {
		
        #region Constants

        /// <summary>
        /// Private serialization identifier, not read anywhere in the class.
        /// </summary>
        private const long serialVersionUID = -7829290061334242L;

        #endregion
        

        #region Public Selector Methods

        /// <summary>
        /// Creates a copy of this Stack and all its contents.
        /// </summary>
        /// <returns>A copy of the receiver.</returns>
        public abstract SpcfStack<T> Clone();


        /// <summary>
        /// Returns whether or not the receiver is empty.
        /// </summary>
        /// <returns>True when the receiver is empty, false otherwise.</returns>
        public abstract bool Empty();

        #endregion
        
        
        #region Constructors

        /// <summary> 
        /// public constructor
        /// </summary>
        public SpcfStack() {
            
        } /* SpcfStack() */
        #endregion
        

        #region Public Mutation Methods

        /// <summary>
        /// Answers if an object is added to stack. It always returns true
        /// </summary>
        /// <param name="obj">object to be added to a stack</param>
        /// <returns>Always returns true</returns>
        public override bool Add(T obj) {
            // Push has no result, so Add always reports success.
            Push(obj);
            return true;
        } /* Add() */


        /// <summary>
        /// Adds all of the objects contained in the specified collection to the receiver.
        /// </summary>
        /// <param name="collection">
        /// The collection to be added.
        /// </param>
        /// <returns>True if all the elements are added, throws exception otherwise.</returns>
        public override bool AddAll(SpcfCollection<T> collection) {            
            // Elements are pushed in enumeration order, so the last element enumerated ends up on
            // top of the stack.
            System.Collections.Generic.IEnumerator<T> e = collection.GetEnumerator();
            try {
                while(e.MoveNext()) {
                    T o = e.Current;
                    Push(o);
                }
            } finally {
                // The enumerator is disposed even when Push throws partway through, leaving the
                // elements already pushed in place.
                if (e != null) {
                    e.Dispose();
                }
            }
            
            return true;
        } /* AddAll() */



        /// <summary>
        /// Removing an object from a stack is not supported by this implementation.
        /// </summary>
        /// <param name="obj">Object to be removed from the stack</param>
        /// <returns>
        /// Returns true if {@code anObject} was found and removed, false otherwise.
        /// </returns>
        /// <exception cref="Intuit.Spc.Foundations.Portability.SpcfUnsupportedOperationException">
        /// stack does not support this operation
        /// </exception>        
        public override bool Remove(T obj) {
            // This base class always throws for Remove; removal is only possible through Pop.
            throw new SpcfUnsupportedOperationException();
        } /* Remove() */
        #endregion
        

        #region Instantiation
        
        /// <summary>
        /// Instantiates a stack for the speciafied type
        /// </summary>
        /// <typeparam name="S"></typeparam>
        public new static SpcfStack<S> CreateInstance<S>() {
            // The concrete stack type is chosen by the central factory.
            return SpcfFactory.Instance.CreateStack<S>();
        } /* CreateInstance() */
        

        /// <summary>
        /// Instantiates a stack for the speciafied type
        /// </summary>
        /// <typeparam name="S"></typeparam>
        /// <param name="typeParam">type describing the generic parameter</param>
        public new static SpcfStack<S> CreateInstance<S>(SpcfClass typeParam) {
            return SpcfFactory.Instance.CreateStack<S>(typeParam);
        } /* CreateInstance() */
        
        
        /// <summary>
        /// Instantiates a stack of a speciafied type with a specified init capacity
        /// </summary>
        /// <typeparam name="S"></typeparam>
        /// <param name="initialCapacity">Initial capacity</param>
        public new static SpcfStack<S> CreateInstance<S>(int initialCapacity) {
            // The initial capacity is passed to the factory without any range check here.
            return SpcfFactory.Instance.CreateStack<S>(initialCapacity);
        } /* CreateInstance() */
        

        /// <summary>
        /// Instantiates a stack of a speciafied type with a specified init capacity
        /// </summary>
        /// <typeparam name="S"></typeparam>
        /// <param name="initialCapacity">Initial capacity</param>
        /// <param name="typeParam">type describing the generic parameter</param>
        public new static SpcfStack<S> CreateInstance<S>(int initialCapacity, SpcfClass typeParam) {
            return SpcfFactory.Instance.CreateStack<S>(initialCapacity, typeParam);
        } /* CreateInstance() */
        #endregion
        

        #region Item retrieval/Mutator Methods

        /// <summary>
        /// Returns the top object on this stack and exception if stack is empty.
        /// </summary>
        /// <returns>Top object on the stack</returns>
        /// <exception cref="Intuit.Spc.Foundations.Portability.Collections.SpcfEmptyStackException">
        /// when the stack is empty.</exception>
        public abstract T Peek();


        /// <summary>
        /// Removes and returns the top of the stack and exception if stack is empty.
        /// </summary>
        /// <returns>Top of the stack</returns>
        /// <exception cref="Intuit.Spc.Foundations.Portability.Collections.SpcfEmptyStackException">
        /// when the stack is empty.</exception>
        public abstract T Pop();


        /// <summary>
        /// Pushes an element on the top of the stack.
        /// </summary>
        /// <param name="item">Item to push onto the stack</param>
        public abstract void Push(T item);


        #endregion       
    }
}
