using System.Linq;
using System.Security.Cryptography;

namespace Intuit.Dalvevik.Map.Security {
    /// <summary>
    /// Provides encryption and decryption services without key store. The key is derived from login credentials of the user.
    /// </summary>
    public class PersistableMemoryCrypto : ICrypto {

        /// <summary>
        /// Encrypts the given byte array in place.
        /// </summary>
        /// <param name="cleartext">cleartext which needs to be encrypted</param>
        public void Encrypt(ref byte[] cleartext) {
            // The ref array is replaced by a new, longer buffer, leaving the caller's original
            // array untouched. Only the same user account can unprotect it.
            cleartext = ProtectedData.Protect(cleartext, null, DataProtectionScope.CurrentUser);
        }


        /// <summary>
        /// Decrypts the given byte array in place.
        /// </summary>
        /// <param name="ciphertext">ciphertext which needs to be decrypted</param>
        public void Decrypt(ref byte[] ciphertext) {
            // This throws CryptographicException for data protected by another user or altered
            // since.
            ciphertext = ProtectedData.Unprotect(ciphertext, null, DataProtectionScope.CurrentUser);
        }



        public IKeyStore KeyStore {
            get {
                return null;
            }
            set {
                //Ignore
            }
        }
    }

}
