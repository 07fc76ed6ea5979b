namespace Intuit.Jalrato.Foundations.Portability.Collections
{
	using System;
    
	/// <summary>
	/// Used by Map implementations to maintain a "pair" in a hash table 
	/// </summary>
    partial class SpcfPair <K,V> : IComparable {
        
        #region Variables 

        /// <summary>
		/// Key item in a map relationship
		/// </summary>
		internal K mKey = default(K);
        /// <summary>
		/// Value item in a map relationship
		/// </summary>
		internal V mValue = default(V);

        #endregion

        
        #region Instantiation
        /// <summary>
        /// Creates a {@code Pair} with the given key and value.
        /// </summary>
        /// <param name="key">key to use in the pair</param>
        /// <param name="val">value to use in the pair</param>
		public SpcfPair(K key, V val) {
			// Both fields are stored exactly as given; a default or null key is accepted.
			mKey = key;
			mValue = val;
		} /* SpcfPair() */
		
	
        /// <summary>
        /// Creates a {@code Pair} with a <code>null</code> key and value.
        /// </summary>
		public SpcfPair() {
		} /* SpcfPair() */
		
        #endregion
        
        #region Public Methods

        /// <summary>
        /// Answers the hash code of the receiver.
        /// </summary>
        /// <returns>the receiver's hash.
        /// </returns>
        public override int GetHashCode() {
            // The hash depends only on the key, so changing KeyItem after the pair is placed in a
            // hash table leaves the pair in the wrong bucket. A null reference-type key makes this
            // throw NullReferenceException.
            return mKey.GetHashCode();
        } /* GetHashCode() */

        /// <summary>Orders pairs by their keys, which must be IComparable.</summary>
        public int CompareTo(object o) {
            return ((IComparable)mKey).CompareTo(((SpcfPair<K, V>)o).mKey);
        } /* CompareTo() */
        #endregion

        #region Public Mutation Methods
		/// <summary>
		/// Key used in a Map implementations hash table
		/// </summary>
		public virtual K KeyItem{
		
			get { 
				return mKey; 
			} /* get */

			set { 
				// Mutating the key changes GetHashCode; do not do this while the pair is stored in
				// a hashed structure.
				mKey = value; 
			} /* set */ 

		} /* KeyItem */

		/// <summary>
		/// Value used in a Map implementations hash table
		/// </summary>
		public virtual V ValueItem{
		
			get { 
				return mValue; 
			} /* get */

			set { 
				mValue = value; 
			} /* set */ 

		} /* ValueItem */
        #endregion        
   }
}
