/*
 * Reverses Encryptor by Base64-decoding ciphertext and decrypting it with a symmetric algorithm,
 * RC2 by default. It can return a string or, for a document whose root is a single cypher element,
 * a new XmlDocument. The constructor applies Encryptor's own key, IV and algorithm checks.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Xml;

namespace Intuit.Dalvevik.Map.Security {
    public class Decryptor {
        private string myKey;
        private byte[] myIV;
        private SymmetricAlgorithm myAlgorithm;


        public Decryptor(string key, byte[] iv) :this(key, iv, new RC2CryptoServiceProvider() ) {
        }

        public Decryptor(string key, byte[] iv, SymmetricAlgorithm symetricAlgorithm) {
            Encryptor.ValidateEncryptionParamters(key, iv, symetricAlgorithm);
            myKey = key;
            myIV = iv;
            myAlgorithm = symetricAlgorithm;
        }

        /// <summary>
        /// Converts the key with ASCII, the same conversion the validation measured. Key and IV are
        /// loaded onto the algorithm before each transform is created.
        /// </summary>
        private ICryptoTransform GetCryptoTransform() {
            byte[] byteKey = ASCIIEncoding.ASCII.GetBytes(myKey);

            myAlgorithm.Key = byteKey;
            myAlgorithm.IV = myIV;
            return myAlgorithm.CreateDecryptor();
        }

        public string DecryptToString(string encryptedString) {
            try {
                // Input that is not valid Base64 throws FormatException, which is rewrapped below
                // as CryptographicException; other failures pass through unchanged.
                Byte[] encryptedBytes = Convert.FromBase64String(encryptedString);
                using (MemoryStream encryptMemstream = new MemoryStream(encryptedBytes)) {
                    using (CryptoStream encStream = new CryptoStream(encryptMemstream, GetCryptoTransform(), CryptoStreamMode.Read)) {
                        using (StreamReader reader = new StreamReader(encStream)) {
                            String cypher_text = reader.ReadToEnd();
                            reader.Close();
                            encStream.Close();
                            encryptMemstream.Close();
                            return cypher_text;
                        }
                    }
                }
            }
            catch (FormatException fe) {
                throw new CryptographicException("Encrypted String not in correct format", fe);
            }
        }

        public XmlDocument DecryptToXmlDocument(XmlDocument xmlEncyptedDoc) {
            if (Encryptor.IsEncrypted(xmlEncyptedDoc) == false) {
                throw new CryptographicException("Source xml Document not encrypted");
            }

            // The ciphertext is read from the first child of the cypher root, where
            // EncryptToXmlDocument places it. LoadXml throws if the decrypted text is not
            // well-formed XML.
            string encryptedString =  xmlEncyptedDoc.DocumentElement.FirstChild.InnerText;
            string decryptedString = DecryptToString(encryptedString);
            XmlDocument decryptedXmlDoc = new XmlDocument();
            decryptedXmlDoc.LoadXml(decryptedString);
            return decryptedXmlDoc;
       }
    }
}
