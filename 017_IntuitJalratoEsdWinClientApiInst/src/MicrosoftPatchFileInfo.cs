using System;
using System.Collections.Generic;

using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    /// <summary>
    /// Wrapper class for Microsoft patch file info objects.
    /// </summary>
    public class MicrosoftPatchFileInfo : DeliveryPackageFileInfo
    {
        #region Private Fields

        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Internal Properties

        /// <summary>
        /// Microsoft patch xml (from .msp file).
        /// </summary>
        internal string PatchXml { get; private set; }

        #endregion

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        internal MicrosoftPatchFileInfo(MicrosoftPatchData microsoftPatchData, DeliveryPackageData deliveryPackageData)
            : base(microsoftPatchData.PatchFileName, deliveryPackageData)
        {
            // The patch xml is kept so the applicability checks can rebuild patch metadata from it
            // on every call.
            this.PatchXml = microsoftPatchData.PatchXml;
        }

        #endregion

        #region Public API

        /// <summary>
        /// Determines if the patch is applicable to the currently installed product.
        /// </summary>
        /// <returns>True, if the patch is applicable to the currently installed product.</returns>
        public bool IsApplicable()
        {
            try
            {
                sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod());
                // The sequencing helpers take a list, so this single patch is wrapped in a
                // one-item list.
                var info = new List<MsiPatchMetaInfo>();
                var pathInfo = new MsiPatchMetaInfo(this.PatchXml, this.FileName, this.FileSize);
                info.Add(pathInfo);
                // A non-empty sequence means the patch applies to what is installed now; an empty
                // result means it does not.
                var result = MsiHelper.DeterminePatchSequence(info);
                if (result.Count > 0)
                {
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                throw sLogger.LogError(e);
            }
        }

        /// <summary>
        /// Determines if the patch is applicable to the specified MSI.
        /// </summary>
        /// <param name="microsoftInstallerFileName">Microsoft installer file name.</param>
        /// <returns>True, if the patch is applicable to the specified MSI.</returns>
        public bool IsApplicable(string microsoftInstallerFileName)
        {
            try
            {
                sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod(), microsoftInstallerFileName);
                var info = new List<MsiPatchMetaInfo>();
                var pathInfo = new MsiPatchMetaInfo(this.PatchXml, this.FileName, this.FileSize);
                info.Add(pathInfo);
                // Same single-item check, but against the named MSI file instead of the installed
                // product.
                var result = MsiHelper.DetermineApplicablePatches(microsoftInstallerFileName, info);
                if (result.Count > 0)
                {
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                throw sLogger.LogError(e);
            }
        }

        #endregion
    }

}
