using System;
using System.Xml;

namespace Intuit.Dalvevik.Map.Security
{
    using System.Security.Cryptography;

    /// <summary>
    /// Encryption read/write for Settings file
    /// </summary>
    public class EncryptedFile : ProtectedFile
    {
        /// <summary>
        /// file encryption key
        /// </summary>
        private string encryptionKey = string.Empty;

        /// <summary>
        /// Encoding and Decoding encrypted file
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <param name="key">encryption key</param>
        public EncryptedFile(string fileName, string key):
            base(fileName)
        {
            // Checked here so an empty key fails at construction rather than later inside Load,
            // where Decoder would reject it.
            if (string.IsNullOrEmpty(key))
            {
                throw new System.ArgumentNullException("EncryptedFile(string fileName, string key) : key is null or empty");
            }

            this.encryptionKey = key;
        }

        /// <summary>
        /// Encoding and Decoding encrypted file
        /// </summary>
        /// <param name="file">Protected File</param>
        /// <param name="key">encryption key</param>
        public EncryptedFile(ProtectedFile file, string key):
            base(file)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new System.ArgumentNullException("EncryptedFile(ProtectedFile file, string key) : key is null or empty");
            }

            this.encryptionKey = key;
        }

        /// <summary>
        /// read file data using given encryption key
        /// </summary>
        /// <returns></returns>
        public override System.Xml.XmlDocument Load()
        {
            // A null from the base loader means the file is read directly as plain XML.
            System.Xml.XmlDocument xmlDocument = base.Load();

            if (xmlDocument == null)
            {
                xmlDocument = new System.Xml.XmlDocument();
                xmlDocument.Load(FileName);
            }

            Decoder decoder = new Decoder(this.encryptionKey);

            // A document not in the cypher form is returned unchanged, so both plain and encrypted
            // files load.
            if (Encoder.IsEncrypted(xmlDocument))
            {
                xmlDocument = decoder.DecryptToXmlDocument(xmlDocument);
            }

            return xmlDocument;
        }
    }
}
