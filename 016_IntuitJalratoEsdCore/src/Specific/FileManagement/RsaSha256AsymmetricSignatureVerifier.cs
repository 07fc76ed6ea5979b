/*
 * Verifies signatures with an RSA public key looked up by id at construction, working like the DSA
 * verifier but with SHA-256 and PKCS#1 v1.5 signatures. VerifyFileSignature hashes the file and
 * checks the Base64 signature against that digest. VerifyXmlSignature parses the text, requires
 * exactly one XML-DSig Signature element and checks it with SignedXml. Any exception in either
 * path is logged and becomes false, so callers only see a boolean.
 */
using Intuit.Jalrato.Esd.Core.Portable.FileManagement;
using Intuit.Jalrato.Esd.Core.Specific.Logging;
using Intuit.Jalrato.Esd.Core.Util;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace Intuit.Jalrato.Esd.Core.Specific.FileManagement
{
	internal class RsaSha256AsymmetricSignatureVerifier : IAsymmetricSignatureVerifier
	{
        #region - Fields and static methods -

        private static readonly DotNetLogger sLogger = DotNetLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region - Private properties -

        private AsymmetricAlgorithm mKey;

        #endregion

        #region - Non-public members -

        internal RsaSha256AsymmetricSignatureVerifier(int keyId)
        {
            // The key is resolved once and kept for every later call on this object.
            mKey = Portable.FileManagement.PublicKeyAccess.GetInstance()[keyId];
        }

        #endregion

        #region - IAsymmetricSignatureVerifier implementation -

        bool IAsymmetricSignatureVerifier.VerifyFileSignature(string path, string signature)
        {
            try
            {
                IFileHasher fileHasher = Portable.FileManagement.FileHasherFactory.CreateFileHasher(HashAlgorithmEnum.SHA256);
                byte[] fileHash = fileHasher.HashFileAsBytes(path);

                RSAPKCS1SignatureDeformatter deformatter = new RSAPKCS1SignatureDeformatter(mKey);
                // The algorithm name given to the deformatter must match the digest, so the SHA256
                // name here must agree with the SHA256 hasher above or verification fails.
                deformatter.SetHashAlgorithm(HashAlgorithmEnum.SHA256.ToString());
                bool verified = deformatter.VerifySignature(fileHash, Convert.FromBase64String(signature));
                if (!verified)
                {
                    // A mismatch is logged with both the signature and the path, then reported as
                    // false without throwing.
                    sLogger.Error(String.Format("The signature '{0}' of file '{1}' did not verify.", signature, path));
                }
                return verified;
            }
            catch (Exception ex)
            {
                sLogger.Error(String.Format("An error occurred when verifying the signature '{0}' of file '{1}'.", signature, path), ex);
                return false;
            }
        }

        bool IAsymmetricSignatureVerifier.VerifyXmlSignature(string xml)
        {
            System.IO.MemoryStream stream = null;
            System.Xml.XmlTextReader reader = null;

            try
            {
                // Validation runs inside the try, so whatever it throws for null or empty xml is
                // logged and returned as false.
                ParamValidator.CheckIsNotNullOrEmptyString(xml, "xml");

                stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml));
                reader = new System.Xml.XmlTextReader(stream);
                reader.XmlResolver = null;

                System.Xml.XmlDocument doc = new XmlDocument();
                // Only white-spaces that appear between the start and the end tags of an element are preserved.
                doc.PreserveWhitespace = true;
                doc.Load(reader);
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                nsmgr.AddNamespace("dsig", "http://www.w3.org/2000/09/xmldsig#");
                XmlNodeList nodeList = doc.SelectNodes("//dsig:Signature", nsmgr);

                if (nodeList.Count != 1)
                {
                    throw new CryptographicException("The XML document does not contain exactly one <Signature> element.");
                }

                SignedXml signedXml = new SignedXml(doc);
                // SignedXml reads SignedInfo and the signature value from this element, and
                // resolves its references against doc.
                signedXml.LoadXml((XmlElement)nodeList[0]); // Load the signature node.

                // Check the signature and return the result.
                return signedXml.CheckSignature(mKey);
            }
            catch (Exception ex)
            {
                sLogger.Error("An error occurred when verifying the signature of XML '" + xml + "'.", ex);
                return false;
            }
            finally
            {
                // Cleanup runs on success and on failure alike; the reader is closed before the
                // stream it reads from.
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
            }
        }

        #endregion
    }
}
