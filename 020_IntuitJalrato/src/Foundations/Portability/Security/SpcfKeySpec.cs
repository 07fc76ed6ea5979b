namespace Intuit.Jalrato.Foundations.Portability.Security
{
	//--------------------------------------------------------------------------
    /// <summary>
    /// Provides properties a developer may set when generating a key.
    /// </summary>
    /// <remarks>
    /// All properties are optional, and will allow the system to use 
    /// defaults. 
    /// </remarks>
	//--------------------------------------------------------------------------
    internal class SpcfKeySpec
    {

        #region FactoryMethod

        /// <summary>
        /// Creates a new instance of a SpcfKeySpec.
        /// </summary>
        /// <returns>An instance of SpcfKeySpec.</returns>
        public static SpcfKeySpec CreateInstance() 
        {
            // A new, unshared spec on each call.
            return new SpcfKeySpec();
        }

        #endregion FactoryMethod

        #region Properties

        /// <summary>
        /// A user's defined algorithm.
        /// </summary>
        public virtual string Algorithm
        {
            get 
            {
                return this.algorithm;
            }
            set 
            {
               this.algorithm = value;
            }
        }

        /// <summary>
        /// Returns the user's password
        /// </summary>
        public virtual string Password
        {
            get 
            {
                return this.password;
            }
            set 
            {
                // Kept as a plain managed string with no clearing, so it stays in memory until
                // garbage collection.
                this.password = value;
            }
        }

        /// <summary>
        /// A set of bytes representing user defined salt (unique random data)
        /// that will be added to the password hash.
        /// </summary>
        public virtual byte[] Salt
        {
            get 
            {
                return this.salt;
            }
            set 
            {
                // Stored by reference; changing the array afterwards changes this spec.
                this.salt = value;
            }
        }

        /// <summary>
        /// Specifies the number of iterations used
        /// while hashing each password.
        /// </summary>
        public virtual int IterationCount
        {
            get 
            {
                return this.iterationCount;
            }
            set 
            {
                // 0 means not set; no range is checked here.
                this.iterationCount = value;
            }
        }

        /// <summary>
        /// The size in byte lengths of the key
        /// </summary>
        public virtual int KeySize
        {
            get 
            {
                return this.keySize;
            }
            set 
            {
                // Size in bytes, not bits; for example, a 256-bit key is 32. 0 means not set.
                this.keySize = value;
            }
        }

        /// <summary>
        /// Defines what the quality of each password must be based
        /// on a specified number of criteria.
        /// </summary>
        public virtual SpcfPasswordQualitySpec PasswordQualitySpec
        {
            get 
            {
                return this.spec;
            }
            set 
            {
                // Null means no quality spec is set; this class does not create one.
                this.spec = value;
            }
        }

        /// <summary>
        /// The Pseudorandom function that is provided 
        /// to the underlying algorithm.
        /// </summary>
        public virtual string PseudoRandomFunction
        {
            get 
            {
                return this.prf;
            }
            set 
            {
                this.prf = value;
            }
        }

        #endregion Properties

        #region Fields

        /// <summary>
        /// Null until set by the caller.
        /// </summary>
        private string password = null;
        private byte[] salt = null;
        private int iterationCount = 0;
        private int keySize = 0;
        private SpcfPasswordQualitySpec spec = null;
        private string algorithm = null;
        /// <summary>
        /// The only field with a built-in value: HMAC-SHA1 is used unless the caller picks another
        /// function.
        /// </summary>
        private string prf = "HMAC-SHA1";

        #endregion Fields

    }
}
