namespace Intuit.Jalrato.Foundations.Portability.Security
{
	//--------------------------------------------------------------------------
    /// <summary>
    /// Holds result values for generating a key.
	/// </summary>
	//--------------------------------------------------------------------------
    internal class SpcfKeyResult
    {

        #region Properties

        /// <summary>
        /// A byte[] representing the key
        /// </summary>
        public virtual byte[] Key
        {
            get 
            {
                byte[] result = key;
                return result;
            }
            set 
            {
                // A null key is accepted.
                key = value;
            }
        }

        /// <summary>
        /// A byte[] salt for this particular key
        /// </summary>
        public virtual byte[] Salt
        {
            get 
            {
                byte[] result = this.salt;
                return result;
            }
            set 
            {
                // The salt that goes with this key; keep it with the key so the key can be made
                // again from the same password.
                this.salt = value;
            }
        }
        #endregion

        #region Fields
        private byte[] key;

        private byte[] salt;

        #endregion

    }
}
