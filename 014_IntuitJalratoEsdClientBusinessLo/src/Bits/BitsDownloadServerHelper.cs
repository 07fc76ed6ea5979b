/*
 * Plugs BITS into the generic download-server abstraction by handing out BitsFileTransferor
 * instances for new or stored jobs and by checking whether a BITS job is recorded for an ESD job
 * id. Two private checks validate delivery packages. One verifies the signature of signed XML
 * using the algorithm and key size named in its last KeyName element. The other rejects packages
 * whose minimum client version is newer than the running assembly.
 */
namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Bits
{
    using System;

    using Intuit.Jalrato.Esd.Client.Common.Logging;
    using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
    using Intuit.Jalrato.Esd.Core.Portable.Definitions;
    using Intuit.Jalrato.Esd.Core.Portable.FileManagement;
    using Intuit.Jalrato.Esd.Core.Portable.Logging;

    internal class BitsDownloadServerHelper : IDownloadServerHelper
    {
        private const string KEY_NAME_START_TAG = "<KeyName>";
        private const string KEY_NAME_END_TAG = "</KeyName>";

        internal BitsDownloadServerHelper()
        { }

        /// <summary>
        /// Explicit interface implementations, so these members can be reached only through an
        /// IDownloadServerHelper reference.
        /// </summary>
        FileTransferor IDownloadServerHelper.GetFileTransferorForNewJob()
        {
            return BitsFileTransferor.CreateForNewJob();
        }

        FileTransferor IDownloadServerHelper.GetFileTransferorForExistingJob(string jobId)
        {
            return BitsFileTransferor.CreateForExistingJob(jobId);
        }

        bool IDownloadServerHelper.Exists(string jobId)
        {
            var dataAccessor = new BitsJobDataAccessor();
            // Answers from BitsJobDataAccessor's record for the given ESD job id.
            return dataAccessor.AssociatedJobExists(jobId);
        }

        private static void CheckXmlSignature(string signedXml)
        {
            // LastIndexOf picks the final KeyName element when several occur.
            int sigStart = signedXml.LastIndexOf(KEY_NAME_START_TAG);
            if (sigStart == -1)
            {
                throw new ArgumentException("XML document does not contain a <KeyName> element.", nameof(signedXml));
            }

            sigStart += KEY_NAME_START_TAG.Length;
            // Takes the text between the tags; if no end tag follows, IndexOf returns -1 and
            // Substring throws ArgumentOutOfRangeException.
            string keyName = signedXml.Substring(sigStart, signedXml.IndexOf(KEY_NAME_END_TAG, sigStart) - sigStart);
            // The expected form is name:size, so "Name:2048" gives algorithm text "Name" and key
            // size 2048. A missing colon makes keyNameParts[1] throw IndexOutOfRangeException, and
            // a non-numeric size makes Int32.Parse throw FormatException.
            string[] keyNameParts = keyName.Split(':');

            SignatureAlgorithmEnum algorithm = SignatureAlgorithmEnum.Parse(keyNameParts[0], true);
            int keySize = Int32.Parse(keyNameParts[1]);

            IAsymmetricSignatureVerifier verifier = AsymmetricSignatureVerifierFactory.CreateAsymmetricSignatureVerifier(algorithm, keySize);

            if (!verifier.VerifyXmlSignature(signedXml))
            {
                throw new ArgumentException("XML document does not contain a valid digital signature.", nameof(signedXml));
            }
        }

        private static void CheckVersionSupported(DeliveryPackageData deliveryPackageData)
        {
            var packageSupportedVersion = new Version(deliveryPackageData.MinimumSupportedClientVersion);
            Version executingAssemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            if (executingAssemblyVersion < packageSupportedVersion)
            {
                throw new System.ApplicationException("Delivery package version not supported. Package indicates that the 'MinimumSupportedClientVersion' is: '" + packageSupportedVersion + "', but the ESD client version is: '" + executingAssemblyVersion + "'.");
            }
        }

        private static readonly ClientLogger sLogger = ClientLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
