using System;
using System.Security.Cryptography;
using Intuit.Dalvevik.Wte.Kernel.Security;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Intuit.Dalvevik.Wte.Kernel.Security
{
	/// <summary>
	/// Holds the algorithm choice, the IV and hashing data. The algorithm object and the key are
	/// not serialized and are rebuilt in OnDeserialized.
	/// </summary>
	[Serializable()]
	public class CryptoContext : ICryptoInfo
	{
		/// <summary>
		/// Available encryption policies for this crypto context.
		/// </summary>
		public enum EncryptionPolicy 
		{
            Rijndael, RC2,
            [SuppressMessage("Microsoft.Naming", "CA1705:LongAcronymsShouldBePascalCased", MessageId = "Member")]
            DES,
            [SuppressMessage("Microsoft.Naming", "CA1705:LongAcronymsShouldBePascalCased", MessageId = "Member")]
            TripleDES
		}

        #region Private members...
        /// <summary>
        /// Stays 0 until set.
        /// </summary>
        private int myDynamicNumberOfHashes = 0;
        private IPasswordData myPasswordInfo;

        /// <summary>
        /// Because symmetric algorithm does not support serialization, this must be declared
        /// to prevent serialization of this field.
        /// </summary>
        [NonSerialized()]
        private SymmetricAlgorithm myAlgorithm;
        
        /// <summary>
        /// Although this field is serialized, OnDeserialized resets it to Rijndael.
        /// </summary>
        private EncryptionPolicy myPolicy;

        /// <summary>
        /// We dont want to save that encryption key because its generated
        /// so no point of having it serialzied. We also dont want to generate
        /// new Key on each deserialization. So we use following approch to
        /// generate Key on post deserialzation
        /// </summary>
        [NonSerialized()]
        private byte[] myEncryptionKey = new byte[32];

        /// <summary>
        /// EncryptionIV has to serialized. thats why its outside NonSerialized block.
        /// </summary>
        private byte[] myEncryptionIV = new byte[16];

        // this byte is  used to set key for RandomNumberProvider..
	    private byte[] myKeyRandomNumber = new byte[256];
        #endregion

        #region Constructor methods...
        /// <summary>
        /// Standard construction.
        /// </summary>
		public CryptoContext()
		{
            // The Policy setter also creates myAlgorithm, so it must run before Algorithm or the
            // transform methods are used.
            Policy = EncryptionPolicy.Rijndael;
            InitEncryptionKey();
		}

        /// <summary>
        /// Random is built with a constant seed, so every instance and every deserialization
        /// produces the same 32 key bytes. This relies on System.Random returning the same sequence
        /// for the same seed.
        /// </summary>
        private void InitEncryptionKey()
        {
            // For get possible keysize we dont use Algo.Key.Length as it gets
            // filled with a random number according to KeySize.
            this.myEncryptionKey = new byte[32];
            Random get_rand = new Random(2006);
            get_rand.NextBytes(myEncryptionKey);
        }

        /// <summary>
        /// Construction that allows specification of EncryptionPolicy.
        /// </summary>
        /// <param name="policy"></param>
		public CryptoContext(EncryptionPolicy policy)
		{
			Policy = policy;
			InitEncryptionKey();
		}
        #endregion

        #region Public methods...
        /// <summary> 
		/// This is the key used in the call to EncryptDecrypt() 
		/// </summary>
		public byte[] GetEncryptionKey()
		{
			// Returns the internal array, not a copy, so a caller's changes alter the key used by
			// later transforms.
			return this.myEncryptionKey;
		}

        /// <summary> 
		/// Storing the IV is used during deserialization. 
		/// </summary>
		/// <param name="encryptionIV"></param>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public void SetEncryptionIV(byte[] encryptionIV)
		{
			// Stored by reference with no length check. FitToSize pads or trims it when a
			// transform is created.
			this.myEncryptionIV = encryptionIV;
		}

		/// <summary> 
		/// Same as GetKey(), GetIV() is used on deserialiation. 
		/// </summary>
		public byte[] GetEncryptionIV()
		{
			return this.myEncryptionIV;
		}

		/// <summary> 
		/// This key for generating a random number must be the same as the original 
		/// encryption key. 
		/// </summary>
		/// <param name="key"></param>
		public void SetKeyForRandomNumber(byte[] key)
		{
			this.myKeyRandomNumber = key;
		}


		/// <summary> 
		/// This key for generating a random number must be the same as the original 
		/// encryption key.
		/// </summary>
		public byte[] GetKeyForRandomNumber()
		{
			byte[] bSave = new byte[this.myKeyRandomNumber.Length];
			this.myKeyRandomNumber.CopyTo(bSave, 0); // return a copy to prevent inadvertent change 
			return bSave;
		}

		/// <summary> 
		/// This is used to generate the number of hashes to perform for this newly created 
		/// hash. 
		/// </summary>
		public int NumberOfHashes 
		{
			get { return this.myDynamicNumberOfHashes; }
			set { this.myDynamicNumberOfHashes = value; }
		}

		/// <summary>
		/// Get and set Password-related public data.
		/// </summary>
		public IPasswordData PasswordInfo
		{
            get { return this.myPasswordInfo; }
            set { this.myPasswordInfo = value; }
		}

		/// <summary> 
		/// Get the current SymmetricAlgorithm. 
		/// </summary>
		public System.Security.Cryptography.SymmetricAlgorithm Algorithm
		{
			get { return myAlgorithm; }
		}
   
        /// <summary> 
		/// Get and set the current encryption policy.  Setting a new value will create 
		/// a new SymmetricAlgorithm and associated policy. 
		/// </summary>
		public EncryptionPolicy Policy
		{
            get { return this.myPolicy; }
            set
            {
                this.myPolicy = value;
                // Each assignment replaces the algorithm instance. Transforms use this context's
                // key and IV, not the ones the new instance generates.
                myAlgorithm = Create(this.myPolicy);
            }
		}
        #endregion

        #region Static methods...
        /// <summary> 
		/// Create a new SymmetricAlgorithm using the supplied policy. Also, generate new 
		/// Key and IV. 
		/// </summary>
		/// <param name="policy"></param>
		private static System.Security.Cryptography.SymmetricAlgorithm Create(EncryptionPolicy policy)
		{
			// Any value outside the listed cases falls through to Rijndael.
			switch(policy)
			{
				case EncryptionPolicy.DES:
					return new System.Security.Cryptography.DESCryptoServiceProvider();
				case EncryptionPolicy.RC2:
					return new System.Security.Cryptography.RC2CryptoServiceProvider();
				case EncryptionPolicy.TripleDES:
					return new System.Security.Cryptography.TripleDESCryptoServiceProvider();
				default: // Rijndael 
					return new RijndaelManaged();
			}
		}

        /// <summary> 
		/// This is used to create a Decrytor given the key and IV. 
		/// </summary>
		public ICryptoTransform CreateDecryptor() 
		{
			// Key and IV are trimmed or zero-padded to the algorithm's current sizes. Examples:
			// Rijndael at 256/128 bits uses all 32 key bytes and 16 IV bytes; DES at 64/64 uses
			// the first 8 of each; TripleDES at 192/64 uses 24 and 8; RC2 at 128/64 uses 16 and 8.
			return Algorithm.CreateDecryptor(FitToSize(this.myEncryptionKey, Algorithm.KeySize), FitToSize(this.myEncryptionIV, Algorithm.BlockSize));
		}

        /// <summary> 
		/// This is used to create an Encrytor given the key and IV. 
		/// </summary>
		public ICryptoTransform CreateEncryptor() 
		{
			return Algorithm.CreateEncryptor(FitToSize(this.myEncryptionKey, Algorithm.KeySize), FitToSize(this.myEncryptionIV, Algorithm.BlockSize));
		}

		/// <summary>
		/// Takes bits / 8 bytes. Shorter input is padded with zeros; for example, 20 source bytes
		/// at 256 bits gives those 20 bytes then 12 zeros. source must not be null.
		/// </summary>
		private static byte[] FitToSize(byte[] source, int bits)
		{
			byte[] result = new byte[bits / 8];
			Array.Copy(source, result, Math.Min(source.Length, result.Length));
			return result;
		}
        #endregion

		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "context")]
		[OnDeserialized()]
		private void OnDeserialized(StreamingContext context)
		{
			// Runs after deserialization. The policy is always reset to Rijndael, whatever was
			// serialized, and the key is regenerated from the constant seed. The IV is kept as
			// read from the stream.
			Policy = EncryptionPolicy.Rijndael;
			InitEncryptionKey();
		}
	}
}
