using System;

using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{

    /// <summary>
    /// Specific class for a <see cref="DeliveryPackage"/> that provides additional update package-specific information.
    /// </summary>
    public abstract class UpdatePackage : DeliveryPackage
    {
        #region Private Fields

        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        internal UpdatePackage(DeliveryPackageDataReference deliveryPackageDataReference) : base(deliveryPackageDataReference)
        {
        }

        #endregion

        #region Public API

        /// <summary>
        /// Summary text, e.g., "Includes patch MSP-85320"
        /// </summary>
        public string Summary
        {
            get
            {
                try
                {
                    // Only the first summary entry is used; an empty list throws and is logged.
                    return this.DeliveryPackageData.InstallerInfo.Summary[0].Text;
                }
                catch (Exception e)
                {
                    throw sLogger.LogError(e);
                }
            }
        }

        /// <summary>
        /// Metadata describing the update package.
        /// </summary>
        public UpdateType UpdateType
        {
            get
            {
                try
                {
                    // Parsing ignores case, so "hotfix" and "HotFix" both work. An unknown or null
                    // type throws and is logged.
                    return (UpdateType)Enum.Parse(typeof(UpdateType), this.DeliveryPackageData.UpdateInfo.Type, true);
                }
                catch (Exception e)
                {
                    throw sLogger.LogError(e);
                }
            }
        }

        /// <summary>
        /// Concept of update  "importance", e.g., 'Required' could mean that the update would attempt to be optionally
        /// applied but the user would be made aware of the requirement to install the update.
        /// </summary>
        public UpdateImportance Importance
        {
            get
            {
                try
                {
                    // Parsed case-insensitively like UpdateType; a value with no matching
                    // UpdateImportance member throws.
                    return (UpdateImportance)Enum.Parse(typeof(UpdateImportance), this.DeliveryPackageData.UpdateInfo.Importance, true);
                }
                catch (Exception e)
                {
                    throw sLogger.LogError(e);
                }
            }
        }

        #endregion
    }

}
