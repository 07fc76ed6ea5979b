using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Xml;

namespace Intuit.Dalvevik.Map.Security {
    /// <summary>
    /// Encryptor provides encryption capabilites based on a symmetric algorithm and a key. Use either RC2 or TripleDES algorithm to create an instance of this class.
    /// </summary>
    /// <example>
    /// <code>
    /// ICryptoService cypher = ServiceFactory.GetInstance(ServiceFactory.CypherKey)as ICryptoService; 
    /// cypher.KeyStore = new FileKeyStore();
    /// byte[] key = cypher.KeyStore.GetKey("key01.key");
    /// byte[] iv = cypher.KeyStore.GetKey("iv01.key");
    ///  
    /// Encryptor encryptor = new Encryptor(
    /// Encoding.ASCII.GetString(key),
    /// iv,
    /// new RC2CryptoServiceProvider());
    ///  
    /// string encryptedConent = encryptor.EncryptToString("This is my confidential content");
    /// </code>
    /// </example>
    public class Encryptor {
        private string myKey;
        private byte[] myIV;
        private SymmetricAlgorithm myAlgorithm;

        internal static void ValidateEncryptionParamters(string key, byte[] iv, SymmetricAlgorithm symetricAlgorithm) {


            // An empty key is rejected with ArgumentNullException as well.
            if (String.IsNullOrEmpty(key)) {
                throw new ArgumentNullException("key");
            }

            if (iv == null) {
                throw new ArgumentNullException("iv");
            }


            if (symetricAlgorithm == null) {
                throw new ArgumentNullException("symetricAlgorithm");
            }


            //validate key size
            byte[] byteKey = ASCIIEncoding.ASCII.GetBytes(key);
            // The key is counted as ASCII bytes, one per character, with non-ASCII characters
            // becoming '?'. A 16-character key is 128 bits; RC2 allows 40 to 128, so 5 to 16
            // characters.
            int keyBitsLength = byteKey.GetLength(0) * 8;

            if (symetricAlgorithm.ValidKeySize(keyBitsLength) == false) {
                // The minimum and maximum are gathered only for the error message, which states
                // them in bytes.
                int minKeySize = int.MaxValue;
                int maxKeySize = int.MinValue;

                foreach (KeySizes keySizesLoop in symetricAlgorithm.LegalKeySizes) {
                    if (keySizesLoop.MinSize < minKeySize) {
                        minKeySize = keySizesLoop.MinSize;
                    }

                    if (keySizesLoop.MaxSize > maxKeySize) {
                        maxKeySize = keySizesLoop.MaxSize;
                    }
                }

                throw new CryptographicException(
                    "Invalid key Length " + key.Length +
                    " for " + symetricAlgorithm.ToString() +
                    "; min length = " + minKeySize / 8 +
                    "; max length = " + maxKeySize / 8);
            }

            //validate block size
            int ivBitsLength = iv.GetLength(0) * 8;
            // The IV only has to fall within the range of legal block sizes, with no check on the
            // step. RC2's 64-bit block needs an 8-byte IV.
            int minBlockSize = int.MaxValue;
            int maxBlockSize = int.MinValue;

            foreach (KeySizes blockSizesLoop in symetricAlgorithm.LegalBlockSizes) {
                if (blockSizesLoop.MinSize < minBlockSize) {
                    minBlockSize = blockSizesLoop.MinSize;
                }

                if (blockSizesLoop.MaxSize > maxBlockSize) {
                    maxBlockSize = blockSizesLoop.MaxSize;
                }
            }

            if ((ivBitsLength < minBlockSize) || (ivBitsLength > maxBlockSize)) {
                throw new CryptographicException(
                   "Invalid iv Length " + iv.GetLength(0) +
                   " for " + symetricAlgorithm.ToString() +
                   "; min length = " + minBlockSize / 8 +
                   "; max length = " + maxBlockSize / 8);
            }
        }

        
        /// <summary>
        /// Create instance of the class which uses a #RC2CryptoServiceProvider# as the encryption algorithm.
        /// </summary>
        /// <param name="key">Key to be used for encryption</param>
        /// <param name="iv">Initialization vector </param>
        /// <seealso cref="System.Security.Cryptography.RC2CryptoServiceProvider">RC2CryptoServiceProvider</seealso>
        /// <seealso cref="FileKeyStore">FileKeyStore</seealso>
        /// <seealso cref="ValidateEncryptionParamters(String, Byte[], SymmetricAlgorithm)">ValidateEncryptionParamters(String, Byte[], SymmetricAlgorithm)</seealso>
        
 
        public Encryptor(string key, byte[] iv):this(key, iv, new RC2CryptoServiceProvider()) {

        }

        /// <summary>
        /// Creates instance of the class which uses the symmetric encryption algorithm provided in the parameters
        /// </summary>
        /// <param name="key">Key to be used for encryption</param>
        /// <param name="iv">Initialization vector </param>
        /// <param name="symetricAlgorithm"> symmetric algorithm to be used for encryption</param>
        /// <seealso cref="System.Security.Cryptography.RC2CryptoServiceProvider">RC2CryptoServiceProvider</seealso>
        /// <seealso cref="FileKeyStore">FileKeyStore</seealso>
        /// <seealso cref="ValidateEncryptionParamters(String, Byte[], SymmetricAlgorithm)">ValidateEncryptionParamters(String, Byte[], SymmetricAlgorithm)</seealso>
        public Encryptor(string key, byte[] iv, SymmetricAlgorithm symetricAlgorithm) {
            // The algorithm instance's Key, IV and Mode are reassigned on each encryption, so one
            // instance should not be shared between concurrent callers.
            ValidateEncryptionParamters(key, iv, symetricAlgorithm);
            myKey = key;
            myIV = iv;
            myAlgorithm = symetricAlgorithm;
        }

      
        private ICryptoTransform GetCryptTransform(string privateKey, byte[] iv) {
            byte[] byteKey = ASCIIEncoding.ASCII.GetBytes(privateKey);
            // CBC is set here on every call; Decryptor relies on the algorithm's default mode
            // matching it.
            myAlgorithm.Mode = CipherMode.CBC;
            myAlgorithm.Key = byteKey;
            myAlgorithm.IV = iv;
            
            return myAlgorithm.CreateEncryptor();
        }


        /// <summary>
        /// Encrypts the given content (any string blob) to a Base64 String format.
        /// </summary>
        /// <remarks>Content can be plain text of any xml text content</remarks>
        /// <param name="blob">String content to be encrypted</param>
        /// <returns>A string contianing Base64 encoding of the encrypted content</returns>
        public string EncryptToString(string blob) {
            using (MemoryStream memstream = new MemoryStream()) {
                ICryptoTransform cryptoTransform = GetCryptTransform(myKey, myIV);
                using (CryptoStream encStream = new CryptoStream(memstream, cryptoTransform, CryptoStreamMode.Write)) {
                    using (StreamWriter writer = new StreamWriter(encStream)) {
                        writer.Write(blob);
                        // Closing the writer closes the CryptoStream, which writes the final
                        // padded block. Only after that does memstream hold the complete
                        // ciphertext; ToArray still works on a closed MemoryStream.
                        writer.Close();
                        encStream.Close();
                        byte[] encryptedDataByte = memstream.ToArray();
                        memstream.Close();
                        return Convert.ToBase64String(encryptedDataByte);

                    }
                }
            }
        }

        private const string CypherTagName = "cypher";

        /// <summary>
        /// Determines if given xml document is encrypted or not.
        /// </summary>
        /// <remarks>To be categorized as an encrypted document, its root element needs to be "cypher" and should not have any other child elements</remarks>
        /// <param name="xmlDoc">Any XmlDocument document</param>
        /// <returns>true if given document is encrypted; otherwise false;</returns>
        public static bool IsEncrypted(XmlDocument xmlDoc) {
            // Text counts as a child node, so one Base64 text child passes, and an empty <cypher/>
            // also passes.
            if (xmlDoc.DocumentElement.ChildNodes.Count > 1) {
                return false;
            }
            if (xmlDoc.DocumentElement.Name != CypherTagName) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts an xml document to encrypted format
        /// </summary>
        /// <remarks>Only the entire xml document will be encrypted. 
        /// Conversion to encrypted format: &lt;cypher&gt; &lt; encrypted conent blob &gt; &lt; /cypher &gt;</remarks>
        /// <param name="xmlDoc">plain text xml in XmlDocument format</param>
        /// <returns>an encrypted Xml Document containing single element "cypher" containing encrypted content blob</returns>
        public XmlDocument EncryptToXmlDocument(XmlDocument xmlDoc) {
            string encryptedString = EncryptToString(xmlDoc.OuterXml);
            XmlDocument encryptedXmlDoc = new XmlDocument();
            // Base64 output has no XML-special characters, so concatenating it into markup stays
            // well-formed.
            encryptedXmlDoc.LoadXml("<cypher>" + encryptedString + "</cypher>");
            return encryptedXmlDoc;
        }
    }
}
