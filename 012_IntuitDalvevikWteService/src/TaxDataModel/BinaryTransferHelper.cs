using System.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel;
using System.IO;
using Intuit.Dalvevik.Wte.Service.Authentication;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// TaxToNative implementation
    /// </summary>
    public class BinaryTransferHelper : ITransferHelper
    {
        /// <summary>
        /// Performs necessary translation operation from TaxML world to Native world(wchich could be
        /// Quicken, H&R Block, Turbotax etc.)
        /// </summary>
        /// <param name="context">Context obtained from calling client for processing</param>
        /// <returns>True, if succeeded. False otherwise</returns>
        public bool TransferReturn(TransferTaxReturnProjectContext context)
        {
            // Every call is forwarded unchanged to the core helper obtained in the constructor.
            return myCoreBinaryTransferHelper.TransferReturn(context);
        }

        /// <summary>
        /// Utility method to read in the existing Turbo Tax return and get the formsetId from the file
        /// </summary>
        /// <param name="fileName">Input Turbo Tax File with full path name</param>
        /// <param name="credentials">The credentials.</param>
        /// <returns></returns>
        public string GetFormsetIDFromFile(string fileName, AuthenticationCredentialsData credentials)
        {
            return myCoreBinaryTransferHelper.GetFormsetIDFromFile(fileName, credentials);
        }

        /// <summary>
        /// Returns an empty string; TaxML data is not read by this helper.
        /// </summary>
        /// <param name="fileName">Input Turbo Tax File with full path name</param>
        /// <param name="documentIV">The document iv</param>
        /// <param name="documentKey">The document key</param>
        /// <returns></returns>
        public string GetTaxMlData(string fileName, byte[] documentIV, byte[] documentKey)
        {
            // Always returns an empty string, whatever the inputs. The file is not opened and the
            // IV and key are not used.
            return string.Empty;
        }

        /// <summary>
        /// Core binary transfer helper that the calls are forwarded to
        /// </summary>
        private ITransferHelper myCoreBinaryTransferHelper;

        /// <summary>
        /// Internal constructor
        /// </summary>
        internal BinaryTransferHelper()
        {
            // The core helper is resolved once per instance. The constructor is internal, so
            // instances are created only inside this assembly.
            myCoreBinaryTransferHelper = ManagedFacade.BinaryTransferHelperImpl.Instance();
        }
    }
}
