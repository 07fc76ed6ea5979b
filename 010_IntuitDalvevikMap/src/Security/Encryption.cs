/*
 * Turns text into a reversible cipher string and back, using a repeating key and a fixed character
 * table, and wraps the result in an XML document whose root element is cypher. Encoder.Encrypt
 * XORs each character with the next key character, adds the key length, and writes the result as 8
 * bits. It then splits the bit string into 4-bit groups and emits the table character at index
 * group×4. Decoder.Decrypt undoes this: shifting the table index right by two recovers each group,
 * pairs of groups form a byte, and subtracting the key length then XORing with the same key
 * position restores the character. Both sides must use the same key.
 */
using System;
using System.Text;
using System.Xml;
using System.ComponentModel;

namespace Intuit.Dalvevik.Map.Security
{
    [Localizable(false)]
    public class Decoder
    {
        private string Key;
        private static string byte64 = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz" + "-123456789+/=";

        /// <summary>
        /// Decryption using given encryption key
        /// </summary>
        /// <param name="key"></param>
        public Decoder(string key)
        {
            ValidateEncryptionParameters(key);
            this.Key = key;
        }

        private void ValidateEncryptionParameters(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }
        }

        /// <summary>
        /// Decrypt given cypher
        /// </summary>
        /// <param name="cipherText">encrypted string</param>
        /// <returns>decrypted string</returns>
        public string Decrypt(string cipherText)
        {
            string binaryText = string.Empty;
            StringBuilder builIh = new StringBuilder();
            StringBuilder builDh = new StringBuilder();
            int HKey = 0;
            int decryptCh;
            string myKey = this.Key;

            try
            {
                foreach (char c in cipherText)
                {
                    // Each cipher character stands for one 4-bit group. The encoder chose table
                    // index group×4, so shifting the index right by two gives the group back; e.g.
                    // index 20 → 5 → "0101".
                    builIh.Append(DecimalToBinary(byte64.IndexOf(c) >> 2, 4));
                }

                binaryText = builIh.ToString();

                // Every 8 bits form one character; a trailing half byte, left by an odd number of
                // cipher characters, is dropped by the break.
                for (int i = 0; i < binaryText.Length; i += 8)
                {
                    if (i + 8 > binaryText.Length)
                    {
                        break;
                    }

                    // Subtraction binds tighter than XOR in C#, so this is (byte − key length) ^
                    // key char, the inverse of the encoder. E.g. key "ab": 'c' was encoded as
                    // (0x63 ^ 0x61) + 2 = 4; decoding gives 4 − 2 = 2, and 2 ^ 0x61 = 0x63 = 'c'.
                    decryptCh = BinaryToDecimal(binaryText.Substring(i, 8)) - myKey.Length ^ myKey[HKey];

                    if (++HKey >= myKey.Length)
                    {
                        HKey = 0;
                    }

                    // append char to end of string
                    builDh.Append((char)decryptCh);
                }

                cipherText = builDh.ToString();
            }
            catch
            {
                throw new Exception("Encrypted String not in correct format.");
            }

            return cipherText;
        }

        /// <summary>
        /// converts binary sub-string to decimal number
        /// </summary>
        /// <param name="binarySubString">binary value</param>
        /// <returns>decimal value</returns>
        private int BinaryToDecimal(string binarySubString)
        {
            return Convert.ToInt32(binarySubString, 2);
        }

        /// <summary>
        /// converts decimal value to binary
        /// </summary>
        /// <param name="value">decimal value</param>
        /// <param name="length">binary string length</param>
        /// <returns></returns>
        private string DecimalToBinary(int value, int length)
        {
            string remStr = string.Empty;
            string binStr = string.Empty;
            string detR;
            
            try
            {
                // Bits are collected least significant first, then reversed and left-padded to
                // length; e.g. 6 → "011" → "110" → "0110" for length 4. Zero or a negative value
                // yields no bits, so the result is all zeros.
                for (; value > 0; value >>= 1)
                {
                    remStr += value % 2;
                }

                detR = remStr;

                foreach (char VARIABLE in detR)
                {
                    binStr = VARIABLE + binStr;
                }

                remStr = binStr;

                // A value needing more bits than length makes the pad count negative; the string
                // constructor then throws, and the catch turns that into the format exception.
                remStr = new string('0', length - remStr.Length) + remStr;
                detR = remStr;
            }
            catch
            {
                throw new Exception("Encrypted string not in correct format");
            }

            return detR;
        }

        /// <summary>
        /// Decrypt to xml document
        /// </summary>
        /// <param name="xmlEncyptedDoc">encrypted xml document</param>
        /// <returns>decrypted xml documet</returns>
        public XmlDocument DecryptToXmlDocument(XmlDocument xmlEncyptedDoc)
        {
            if (!Encoder.IsEncrypted(xmlEncyptedDoc))
            {
                throw new Exception("Source xml Document not encrypted");
            }

            XmlDocument docDecrypted = null;

            try
            {
                // The cipher text is the inner text of the root's first child, the text node
                // written by EncryptToXmlDocument.
                string cipherText = xmlEncyptedDoc.DocumentElement.FirstChild.InnerText;
                string plaintextxml = Decrypt(cipherText);
                docDecrypted = new XmlDocument();
                // LoadXml throws XmlException when the decrypted text is not well-formed XML, for
                // instance with a different key; that exception is not caught here.
                docDecrypted.LoadXml(plaintextxml);
            }
            catch (ArgumentNullException ex)
            {
                throw ex;
            }
            catch (AccessViolationException ex)
            {
                throw ex;
            }

            return docDecrypted;
        }
    }

    [Localizable(false)]
    public class Encoder
    {
        private string Key;
        private static string defaultKey = "<default-encryption-key>";
        private static string byte64 = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz" + "-123456789+/=";
        private const string CypherTagName = "cypher";

        /// <summary>
        /// Default Encryption Key
        /// </summary>
        public static string DefaultKey
        {
            get
            {
                return defaultKey;
            }
        }
        /// <summary>
        /// encryption with given key
        /// </summary>
        /// <param name="key"></param>
        public Encoder(string key)
        {
            ValidateEncryptionParameters(key);
            this.Key = key;
        }

        private void ValidateEncryptionParameters(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }
        }

        /// <summary>
        /// encrypt plain text
        /// </summary>
        /// <param name="plainText">string</param>
        /// <returns>encypted string</returns>
        internal string Encrypt(string plainText)
        {
            int HKey = 0;

            StringBuilder builIh = new StringBuilder();
            StringBuilder builDh = new StringBuilder();

            string enB64 = string.Empty;
            string myKey = this.Key;
            int charValue, binaryValue;

            try
            {
                foreach (char c in plainText)
                {
                    // If the XOR result plus the key length exceeds 255, it needs more than 8
                    // bits; DecimalToBinary then gets a negative pad count and throws, which
                    // surfaces as the encryption failure below.
                    charValue = (c ^ myKey[HKey]) + myKey.Length;

                    if (++HKey >= myKey.Length)
                    {
                        HKey = 0;
                    }

                    builIh.Append(DecimalToBinary(charValue, 8));
                }

                enB64 = builIh.ToString();

                for (int i = 0; i < enB64.Length; i += 4)
                {
                    binaryValue = BinaryToDecimal(enB64.Substring(i, 4));
                    // Multiplying by 4 maps the 16 possible groups to table indexes 0, 4, …, 60;
                    // Decrypt reverses this with a right shift by two.
                    builDh.Append(GetBase64Value(binaryValue * 4));
                }

                plainText = builDh.ToString();
            }
            catch
            {
                throw new Exception("Encryption failed for Entitlement file.");
            }

            return plainText;
        }

        /// <summary>
        /// gets base64 value for index
        /// </summary>
        /// <param name="index">index</param>
        /// <returns></returns>
        private string GetBase64Value(int index)
        {
            if (index > byte64.Length)
            {
                return "*";
            }

            return new string(byte64[index], 1);
        }

        /// <summary>
        /// converts binary sub-string to decimal number
        /// </summary>
        /// <param name="binarySubString">binary value</param>
        /// <returns>decimal value</returns>
        private int BinaryToDecimal(string binarySubString)
        {
            return Convert.ToInt32(binarySubString, 2);
        }

        /// <summary>
        /// convert given decimal value to binary string
        /// </summary>
        /// <param name="value">decimal value</param>
        /// <param name="length">length of binary string</param>
        /// <returns>binary string</returns>
        private string DecimalToBinary(int value, int length)
        {
            string remStr = string.Empty;

            for (; value > 0; value >>= 1)
            {
                remStr += value % 2;
            }

            string binStr = string.Empty;

            foreach (char VARIABLE in remStr)
            {
                binStr = VARIABLE + binStr;
            }

            remStr = binStr;

            remStr = new string('0', length - remStr.Length) + remStr;

            return remStr;
        }

        /// <summary>
        /// Check if XML document is encrypted
        /// </summary>
        /// <param name="xmlDoc">xml document</param>
        /// <returns>true if encrpyted, otherwise false</returns>
        public static bool IsEncrypted(XmlDocument xmlDoc)
        {
            // A document counts as encrypted only when the root is named cypher and has at most
            // one child node; extra elements or whitespace nodes under the root make it count as
            // plain.
            if (xmlDoc.DocumentElement.ChildNodes.Count > 1)
            {
                return false;
            }

            if (xmlDoc.DocumentElement.Name != Encoder.CypherTagName)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Encrypts a xml document to encrypte xml document
        /// </summary>
        /// <param name="xmlDoc">xml to be encrypted</param>
        /// <returns>encrypted xml</returns>
        public XmlDocument EncryptToXmlDocument(XmlDocument xmlDoc)
        {
            // The whole document, root included, is encrypted from OuterXml, so decrypting yields
            // a complete document string for LoadXml.
            string cypher = this.Encrypt(xmlDoc.OuterXml);
            XmlDocument encryptedDocument = new XmlDocument();
            encryptedDocument.LoadXml("<" + Encoder.CypherTagName + ">" + cypher + "</" + Encoder.CypherTagName + ">");
            return encryptedDocument;
        }
    }
}
