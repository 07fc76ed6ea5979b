namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    using System.Collections.Generic;

    ///<summary>
    /// This is our iterator interface.
    ///</summary>
    ///<typeparam name="T">The type of objects contained in the object that
    /// we want to iterate over.
    ///</typeparam>
    interface ISpcfIterator<T> : IEnumerator<T>
    {
        /// <summary> Returns true if the iteration has more elements. </summary>
        /// <returns> return true if the iterator has more elements. </returns>
        bool HasNext();

        /// <summary> Returns the next element in the iteration. </summary>
        /// <returns> the next element in the iteration.</returns>        
        T Next();

        /// <summary> Gets the current element in the iteration. </summary>
        new T Current
        {
            // Redeclared with new, so a call through ISpcfIterator and a call through IEnumerator
            // can reach different implementations.
            get;
        }

        /// <summary> Advances to the next element in the iteration. </summary>
        /// <returns> true if the iterator was advanced to the next element. </returns>
        new bool MoveNext();

        /// <summary> Releases the resources held by the iterator. </summary>
        new void Dispose();
        
        /// <summary> Removes from the underlying collection the element last returned by
        /// the iterator (optional operation).  This method can be called
        /// only once per call to next (). </summary>
        ///<exception cref=SpcfPortabilityException> Thrown if the underlying data structure 
        /// does not support the remove operation or if the remove operation is attempted when 
        /// there is no prior call to Next() 
        /// </exception>
        void Remove();
        
        /// <summary>
        /// Reset the index into the underlying collection to the beginning.
        /// </summary>
        ///<exception cref=SpcfPortabilityException> Thrown if the underlying data structure 
        /// does not support the reset operation.
        /// </exception>
        void Reset();
        
    } // EOF: interface ISpcfIterator
} // EOF: namespace com.intuit.jalrato.foundations.portability.collections
