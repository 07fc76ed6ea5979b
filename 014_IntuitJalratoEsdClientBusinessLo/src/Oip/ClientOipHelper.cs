/*
 * Supplies OIP-based download support behind IDownloadServerHelper, holding one OipConfiguration
 * and passing it to every OipFileTransferor it creates, for either a new job or an existing ESD
 * job ID. Job existence is checked through the persisted ESD-to-OIP job mapping in
 * OipJobDataAccessor, not by asking the transfer broker. Two static checks are also kept here: one
 * verifies a signed XML document, the other compares a package's minimum client version with this
 * assembly's version; both report failure by throwing.
 */
using System;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Portable.FileManagement;
using Intuit.Jalrato.Map.Core.Net;
using Intuit.Jalrato.Foundations.Primary.Config;
using System.Reflection;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Oip
{
    internal class ClientOipHelper : IDownloadServerHelper
    {
        /// <summary>
        /// Set once by the constructor and shared by every transferor this helper creates.
        /// </summary>
        private OipConfiguration mConfig;

        internal ClientOipHelper(OipConfiguration config)
        {
            mConfig = config;
        }

        FileTransferor IDownloadServerHelper.GetFileTransferorForNewJob()
        {
            return OipFileTransferor.CreateForNewJob(mConfig);
        }

        FileTransferor IDownloadServerHelper.GetFileTransferorForExistingJob(string jobId)
        {
            // The transferor's constructor looks up the OIP job ID mapped to jobId and throws
            // UnknownJobException when none is recorded.
            return OipFileTransferor.CreateForExistingJob(mConfig, jobId);
        }

        bool IDownloadServerHelper.Exists(string jobId)
        {
            // A fresh accessor is created per call, so this helper keeps no data-access state
            // between calls.
            var dataAccessor = new OipJobDataAccessor();
            return dataAccessor.AssociatedJobExists(jobId);
        }

        ///
        /// Checks the signature of a signed XML document.
        ///
        /// XML to verify the signature of
        /// Raised if the XML document is not signed correctly.
        private static void CheckXmlSignature(string signedXml)
        {
            // Takes the last <KeyName> in the document, so an earlier KeyName element is ignored.
            var startIndex = signedXml.LastIndexOf("<KeyName>");

            if (startIndex == -1)
            {
                throw new ArgumentException("XML document does not contain a <KeyName> element.", "signedXml");
            }

            var publicKeyIndex = startIndex + "<KeyName>".Length;
            var friendlyName = 
                signedXml.Substring(publicKeyIndex, signedXml.IndexOf("</KeyName>", publicKeyIndex) - publicKeyIndex);

            // The text before the first colon names the algorithm, and the text after it must
            // parse as an integer key length.
            string[] keyNameParts = friendlyName.Split(':');

            var algorithm = SignatureAlgorithmEnum.Parse(keyNameParts[0], true);
            var keyLength = int.Parse(keyNameParts[1]);

            // The verifier is chosen from the algorithm and key length in the document itself.
            IAsymmetricSignatureVerifier verifier = 
                AsymmetricSignatureVerifierFactory.CreateAsymmetricSignatureVerifier(algorithm, keyLength);

            if (!verifier.VerifyXmlSignature(signedXml))
            {
                throw new ArgumentException("XML document does not contain a valid digital signature.", "signedXml");
            }
        }

        /// 
        /// Verifies that the executing version of the esd is >= to the minimum supported version in the package.
        /// 
        /// 
        /// throws an ApplicationException if the minimum supported version on the delivery package is greater than that of the executing assembly.
        private static void CheckVersionSupported(DeliveryPackageData deliveryPackageData)
        {
            var policyMinimumSupportedClientVersion = new Version(deliveryPackageData.MinimumSupportedClientVersion);
            var executingVersion = Assembly.GetExecutingAssembly().GetName().Version;

            if (executingVersion < policyMinimumSupportedClientVersion)
            {
                throw new ApplicationException("Delivery package version not supported. Package indicates that the " +
                    "'MinimumSupportedClientVersion' is: '" + policyMinimumSupportedClientVersion +
                    "', but the ESD client version is: '" + executingVersion + "'.");
            }
        }

        private static readonly ClientLogger sLogger = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
