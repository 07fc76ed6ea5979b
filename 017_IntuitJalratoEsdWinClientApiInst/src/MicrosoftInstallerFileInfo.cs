using System;

using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{

    /// <summary>
    /// Wrapper class for Microsoft installer file info objects.
    /// </summary>
    public class MicrosoftInstallerFileInfo : DeliveryPackageFileInfo
    {
        #region Private Fields

        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Public Properties

        /// <summary>
        /// Microsoft installer product code; each release will have a new product code.
        /// </summary>
        public string ProductCode { get; private set; }

        /// <summary>
        /// Microsoft installer version, e.g., 5.2.114.26.
        /// </summary>
        public string ProductVersion { get; private set; }

        #endregion

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        internal MicrosoftInstallerFileInfo(MicrosoftInstallerData microsoftInstallerData, DeliveryPackageData deliveryPackageData)
            : base(microsoftInstallerData.InstallerFileName, deliveryPackageData)
        {
            // Both values are copied once at construction; the version string is only parsed
            // later, when a comparison runs.
            this.ProductCode = microsoftInstallerData.ProductCode;
            this.ProductVersion = microsoftInstallerData.ProductVersion;
        }

        #endregion

        #region Public API

        /// <summary>
        /// <para>Determines if product is installed based on the Microsoft installer's product code.</para>
        /// <para>Note: registry must be congruent with MSI database.</para>
        /// </summary>
        public bool IsProductInstalled()
        {
            try
            {
                sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod());
                return MsiHelper.IsProductInstalled(this.ProductCode);
            }
            catch (Exception e)
            {
                throw sLogger.LogError(e);
            }
        }

        /// <summary>
        /// Determines if current Microsoft installer is newer than installed product.
        /// </summary>
        public bool IsNewerThanInstalledProduct()
        {
            try
            {
                sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod());
                // A product that is not installed counts as older than any installer, so this
                // returns true without reading a version.
                if (!this.IsProductInstalled())
                {
                    return true;
                }

                // The installed version string and the package's ProductVersion both go through
                // System.Version, so a value that is not two to four dotted numbers throws and is
                // logged.
                var installedProductVersionString = MsiHelper.GetProductVersion(this.ProductCode);
                var installedProductVersion = new Version(installedProductVersionString);
                var productVersion = new Version(this.ProductVersion);

                if (productVersion > installedProductVersion)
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
        /// Determines if current Microsoft installer is newer than file.
        /// </summary>
        public bool IsNewerThanFile(string microsoftInstallerFileName)
        {
            try
            {
                sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod(), microsoftInstallerFileName);
                // The version is read from the named file's "ProductVersion" property, not from
                // the installed product, so the file need not be installed.
                var productVersionString = MsiInfoRetriever.ExtractPropertyValue(microsoftInstallerFileName, "ProductVersion");
                var productVersion = new Version(productVersionString);
                var productVersionToCompare = new Version(this.ProductVersion);

                // Only a strictly greater package version counts as newer; equal versions leave
                // the file as current.
                if (productVersionToCompare > productVersion)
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
        /// Require Microsoft installer for download if newer than file.
        /// </summary>
        /// <param name="microsoftInstallerFileName">Microsoft installer file name.</param>
        /// <returns>true if Microsoft installer was required for download.</returns>
        public bool RequireIfNewerThanFile(string microsoftInstallerFileName)
        {
            try
            {
                sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod(), microsoftInstallerFileName);
                // RequiredForDownload is overwritten in both branches, so this replaces any
                // earlier Require or Unrequire call for this file.
                if (this.IsNewerThanFile(microsoftInstallerFileName))
                {
                    // newer product version available
                    this.RequiredForDownload = true;
                }
                else
                {
                    this.RequiredForDownload = false;
                }

                return this.RequiredForDownload;
            }
            catch (Exception e)
            {
                throw sLogger.LogError(e);
            }
        }

        #endregion
    }

}
