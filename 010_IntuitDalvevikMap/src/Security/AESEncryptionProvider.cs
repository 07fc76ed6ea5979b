/*
 * Each Encrypt or Decrypt call creates its own Aes object with the stored key and IV and runs the
 * whole array through a CryptoStream into memory, so mode and padding are the Aes defaults.
 */
using System.IO;
using System.Security.Cryptography;

namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// AES (CBC, PKCS7) over whole byte arrays with the key and IV its caller gives.
    /// </summary>
    public class AESEncryptionProvider : Intuit.Dalvevik.Wte.Persistence.IEncryptionProvider
    {
        private readonly byte[] myKey;
        private readonly byte[] myIV;

        public AESEncryptionProvider(byte[] key, byte[] iv)
        {
            // The arrays are kept by reference, so any later change the caller makes to them
            // affects every following call.
            myKey = key;
            myIV = iv;
        }

        public byte[] Encrypt(byte[] data)
        {
            using (Aes aes = Aes.Create())
                return Transform(aes.CreateEncryptor(myKey, myIV), data);
        }

        public byte[] Decrypt(byte[] data)
        {
            using (Aes aes = Aes.Create())
                return Transform(aes.CreateDecryptor(myKey, myIV), data);
        }

        private static byte[] Transform(ICryptoTransform transform, byte[] data)
        {
            using (transform)
            using (MemoryStream output = new MemoryStream())
            {
                // The CryptoStream is disposed before ToArray so that the final padded block is
                // flushed into output.
                using (CryptoStream stream = new CryptoStream(output, transform, CryptoStreamMode.Write))
                    stream.Write(data, 0, data.Length);
                return output.ToArray();
            }
        }
    }
}
