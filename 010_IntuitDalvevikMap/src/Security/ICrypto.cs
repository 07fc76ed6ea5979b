using System;

namespace Intuit.Dalvevik.Map.Security
{
    /// <summary>
    /// Represents a crytographic key store provider
    /// </summary>
    public interface IKeyStore
    {
        /// <summary>
        /// Store key material
        /// </summary>
        /// <param name="keyName">Key name</param>
        /// <param name="key">Byte array of raw key material</param>
        void StoreKey(String keyName, byte[] key);

        /// <summary>
        /// Get the key by key name
        /// </summary>
        /// <param name="keyName">name of the key</param>
        /// <returns>the store key in a managed byte array</returns>
        byte[] GetKey(String keyName);

        /// <summary>
        /// Delete a key
        /// </summary>
        /// <param name="keyName">named the key to delete</param>
        void DeleteKey(String keyName);
    }

    /// <summary>
    /// Represents an interface for a generic crypto provider
    /// </summary>
    public interface ICrypto
    {
        /// <summary>
        /// Encrypting data
        /// </summary>
        /// <param name="cleartext">data to be ciphered</param>
        void Encrypt(ref byte[] cleartext);

        /// <summary>
        /// Decrypt data
        /// </summary>
        /// <param name="ciphertext">cipher text to be decrypted</param>
        void Decrypt(ref byte[] ciphertext);  

        /// <summary>
        /// The provider of cryptographic keys.
        /// </summary>
        IKeyStore KeyStore { get; set; }
    }
}
