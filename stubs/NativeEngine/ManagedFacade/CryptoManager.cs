// Stand-in for the native engine's crypto facade: key derivation and RSA-OAEP encryption over the framework's crypto; the engine's own RSA keys are replaced by key pairs made once per run.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Intuit.Dalvevik.Wte.Service.Security
{
    /// <summary>
    /// The engine's crypto: derived key bytes, and encryption for the data-protection service and with the engine's key.
    /// </summary>
    public interface ICryptoManager
    {
        byte[] GetCryptoBytes(byte[] input, byte[] salt, int outputSize, int iteration);
        string IDPSEncryption(string plainText, string publicKey, int keyVersion);
        string RSA_OAEP_Encryption(string plainText, bool isPreprod);
        string GetRsaOaepPublicKey(bool isPreprod);
    }
}

namespace ManagedFacade
{
    public class CryptoManagerImpl : Intuit.Dalvevik.Wte.Service.Security.ICryptoManager
    {
        private static readonly RSACryptoServiceProvider ProdKey = new RSACryptoServiceProvider(2048);
        private static readonly RSACryptoServiceProvider PreprodKey = new RSACryptoServiceProvider(2048);

        /// <summary>
        /// PBKDF2 (HMAC-SHA1) of the input with the salt.
        /// </summary>
        public byte[] GetCryptoBytes(byte[] input, byte[] salt, int outputSize, int iteration)
        {
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(input, salt, iteration))
                return derive.GetBytes(outputSize);
        }

        /// <summary>
        /// RSA-OAEP with the service's public key (the RSAKeyValue XML form), base64.
        /// </summary>
        public string IDPSEncryption(string plainText, string publicKey, int keyVersion)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(publicKey);
                return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(plainText), true));
            }
        }

        public string RSA_OAEP_Encryption(string plainText, bool isPreprod)
        {
            return Convert.ToBase64String((isPreprod ? PreprodKey : ProdKey).Encrypt(Encoding.UTF8.GetBytes(plainText), true));
        }

        public string GetRsaOaepPublicKey(bool isPreprod)
        {
            return (isPreprod ? PreprodKey : ProdKey).ToXmlString(false);
        }
    }
}
