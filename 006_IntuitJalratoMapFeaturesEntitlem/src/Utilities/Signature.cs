using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Security;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
    public sealed class Signature
    {
        public enum Signer
        {
            EntitlementClient, EntitlementGateway, Gateway = EntitlementGateway
        };

        /// <summary>
        /// Create a signature, sign it using the specified ID
        /// </summary>
        /// <param name="doc">The XML Document to be signed</param>
        /// <param name="id">The XML Element Id to be signed</param>
        public static void SignDocument(XmlDocument doc, String id)
        {
            SignContainer(doc.DocumentElement, id);
        }

        /// <summary>
        /// Create a signature, sign it using the specified ID
        /// </summary>
        /// <param name="container">The XML Document Element to be signed</param>
        /// <param name="id">The XML Element Id to be signed</param>
        public static void SignContainer(XmlElement container, String id)
        {
            // Step 0: if it already has a signature, then remove the existing signature.
            XmlElement oldsig = GetSignature(container);
            // The old signature is removed first, so it is not counted in the new digest and only
            // one Signature child remains.
            if (oldsig != null) container.RemoveChild(oldsig);
            
            // Step 1: Create a SignedXml object to represent the signature operation
            SignedXml signedXml = new SignedXml(container.OwnerDocument);

            // Step 2: Create a Reference object to point to the item being signed
            Reference reference = new Reference("#" + id);

            // The reference "#id" signs the element whose Id attribute equals id; that element
            // must exist in the owner document.
            signedXml.AddReference(reference);

            // Sign it. Use the specified client's certificate
            signedXml.SigningKey = CryptoManager.GetClientSigner();
            signedXml.ComputeSignature();

            // Step 3: Get the XML representation of the signature and save it.
            XmlElement signature = signedXml.GetXml();

            // Step 4: Stick the signed XML representation back into the user node
            XmlNode newSignatureNode = container.OwnerDocument.ImportNode(signature, true);
            // The signature is appended as the last child of the container, which is where
            // GetSignature looks for it.
            container.AppendChild(newSignatureNode);

            // Step 5: Clear the signing key or else the signed XML will be cleared as well!
            signedXml.SigningKey.Clear();
        }
        
        /// <summary>
        /// Check the signature in a signed XML
        /// </summary>
        /// <param name="doc">The XML Document to be checked</param>
        /// <param name="signer">The signer of the signature</param>
        public static void CheckDocumentSignature(XmlDocument doc, Signer signer)
        {
            CheckContainerSignature(doc.DocumentElement, signer);
        }

        /// <summary>
        /// Check the signature from gateway's container
        /// </summary>
        /// <param name="container">The container to be checked to</param>
        public static void CheckGatewayContainerSignature(XmlElement container)
        {
            XmlDocument newDoc = new XmlDocument();
            newDoc.PreserveWhitespace = true;
            // Whitespace is preserved in the copy so the digests are computed over the same text
            // that was signed. Verification runs on the copy and never touches the original.
            newDoc.LoadXml(container.OuterXml);

            CheckContainerSignature(newDoc.DocumentElement, Signer.EntitlementGateway);
        }
        
        /// <summary>
        /// Check the signature of a container
        /// </summary>
        /// <param name="container">The element containing the signature and the content to be verified</param>
        /// <param name="signer">The signer of the signature</param>
        public static void CheckContainerSignature(XmlElement container, Signer signer)
        {
            // Step 0: Get current signature
            XmlElement signatureElement = GetSignature(container);
            // A missing signature and a mismatched signature both throw
            // SignatureCheckFailedException; the method never returns a failure flag.
            if (signatureElement == null)
            {
                throw new SignatureCheckFailedException(String.Format("The signature of element {0} was not found.", container.Name));
            }

            // Step 1: Create a SignedXml object
            SignedXml signedXml = new SignedXml(container.OwnerDocument);

            // Step 2: Load the signature node. 
            signedXml.LoadXml(signatureElement);

            // Step 3: Determine which keypair to use.
            RSA signatureVerificationPublicKey;
            // Any signer other than EntitlementClient is checked with the gateway key.
            if (signer == Signer.EntitlementClient)
            {
                signatureVerificationPublicKey = CryptoManager.GetClientSignatureVerifier();
            }
            else
            {
                signatureVerificationPublicKey = CryptoManager.GetGatewaySignatureVerifier();
            }

            // Step 4: Check the signature
            if (!signedXml.CheckSignature(signatureVerificationPublicKey))
            {
                throw new SignatureCheckFailedException(String.Format("The signature of element {0} does not match the contents.", container.Name));
            }

            // Step 5: Release the key.
            signatureVerificationPublicKey.Clear();
        }

        /// <summary>
        /// Retrieves the signature element from within the element of the specified XMLNode
        /// </summary>
        /// <param name="container">The node containing the signature</param>
        /// <returns>Returns the signature</returns>
        private static XmlElement GetSignature(XmlElement container)
        {
            foreach (XmlNode childNode in container.ChildNodes)
            {
                // Only direct children named exactly "Signature" are found. A prefixed name such
                // as "ds:Signature" would not match.
                if (childNode.Name == "Signature")
                {
                    return ((XmlElement)childNode);
                }
            }
            return null;
        }
    }
}
