using System.IO;
using System.Text;
using Intuit.Dalvevik.Map.Resources;

namespace Intuit.Dalvevik.Map.Security
{
    using System.ComponentModel;

    /// <summary>
    /// Keeps a detached signature beside each file, at fileName + ".signature", holding the decimal
    /// checksum from SignatureHandler.
    /// </summary>
    public class FileSignatureHandler
    {
        #region Private Members
        private const string SignatureExtension = ".signature";
        private SignatureHandler SignatureVerifier = new SignatureHandler();
        #endregion

        #region Properties

        /// <summary>
        /// Key used for file signatures;
        /// modification of this key would result in signature verification
        /// to fail for all existing files.
        /// </summary>
        [Localizable(false)]
        internal string CopyRightNotice
        {
            get { return "<signature-key>"; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Checks for the valid signature
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <returns>status</returns>
        public bool IsSignatureValid(string fileName)
        {
            // A missing signature file counts as invalid, not as an error.
            string signatureFile = fileName + SignatureExtension;
            if (!File.Exists(signatureFile))
            {
                return false;
            }

            // The stored text is compared as an exact string, so surrounding whitespace or a
            // trailing newline in the file makes it fail.
            string details = File.ReadAllText(signatureFile);
            byte[] fileData = File.ReadAllBytes(fileName);
            byte[] key = Encoding.ASCII.GetBytes(this.CopyRightNotice);
            return this.SignatureVerifier.IsSignatureValid(fileData, details, key);
        }

        /// <summary>
        /// Validates signature for input file
        /// </summary>
        /// <param name="fileName">file to be validated</param>
        public void VerifySignature(string fileName)
        {
            string signatureFile = fileName + SignatureExtension;
            if (!File.Exists(signatureFile))
            {
                // Missing and mismatched signatures raise the same exception type. A missing one
                // is marked by the inner FileNotFoundException.
                throw new InvalidSignatureException(
                    string.Format(CS_Resource.FileSignatureHandler_VerifySignature_, signatureFile),
                    new FileNotFoundException(signatureFile));
            }

            if (!this.IsSignatureValid(fileName))
            {
                throw new InvalidSignatureException(string.Format(CS_Resource.Invalid_File_Signature, fileName));
            }
        }

        /// <summary>
        /// Generated a signature file
        /// </summary>
        /// <param name="fileName">file name</param>
        public void GenerateSignatureFile(string fileName)
        {
            byte[] fileData = File.ReadAllBytes(fileName);
            byte[] key = Encoding.ASCII.GetBytes(this.CopyRightNotice);
            int signature = this.SignatureVerifier.GenerateSignature(fileData, key);
            // Overwrites any existing signature. It must be regenerated after every change to the
            // file.
            File.WriteAllText(fileName + SignatureExtension, signature.ToString());
        }
        #endregion
    }
}
