using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Intuit.Dalvevik.Map.Security {
    /// <summary>
    /// Provides encryption at RAM without an key store (or file based storage). Content would be accessible only from the process that has encrypted it.
    /// </summary>
    /// <example>
    /// <code>
    /// TransientMemoryCrypto cypher = new TransientMemoryCrypto();         
    /// string password = "SecretPassword";            
    ///  
    /// //Transform into secure string 
    /// System.Security.SecureString securePassword = new System.Security.SecureString(); 
    ///  
    /// foreach (char c in password.ToCharArray()) {
    ///     securePassword.AppendChar(c);
    /// }
    ///  
    /// //Convert to byte array
    ///  
    /// byte[] encryptedpassword = Encoding.Default.GetBytes(password);
    /// //encrypt byte[] content
    /// EncyptWithLengthCheck(cypher, ref encryptedpassword);
    /// </code>
    /// </example>
    public class TransientMemoryCrypto : ICrypto {
        #region ICrypto Members

        /// <summary>
        /// Key store is not used by TransientMemoryCrypto; always returns null and ignores any value set.
        /// </summary>
        public Intuit.Dalvevik.Map.Security.IKeyStore KeyStore {
            get {
                return null;
            }
            set {

            }
        }

        /// <summary>
        /// Encrypts the given byte array in place. Single user Single Thread
        /// </summary>
        /// <param name="cleartext">cleartext which needs to be encrypted</param>
        public void Encrypt(ref byte[] cleartext) {
            // Protection really is in place, so the ref is never reassigned. The length must be a
            // multiple of 16 bytes, and the result can be unprotected only by this process.
            ProtectedMemory.Protect(cleartext, MemoryProtectionScope.SameProcess);
        }

        /// <summary>
        /// Decrypts the given byte array in place. Single user Single Thread
        /// </summary>
        /// <param name="ciphertext">ciphertext which needs to be decrypted</param>
        public void Decrypt(ref byte[] ciphertext) {
            // This must run in the same process that protected the array; data protected in
            // another run of the program cannot be recovered.
            ProtectedMemory.Unprotect(ciphertext, MemoryProtectionScope.SameProcess);
        }

        #endregion
    }

}
