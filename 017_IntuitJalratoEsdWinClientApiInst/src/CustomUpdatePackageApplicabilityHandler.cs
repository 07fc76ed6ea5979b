using System.Collections.ObjectModel;

using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{

    /// <summary>
    /// Abstract class for the implementing component to report the applicability of custom update packages.
    /// </summary>
    public abstract class CustomUpdatePackageApplicabilityHandler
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
        protected CustomUpdatePackageApplicabilityHandler()
        {
            // Logged in the base constructor, so every subclass instance writes one trace entry
            // when it is created.
            sLogger.Method(System.Reflection.MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Public API

        /// <summary>
        /// <para>Receives existing custom update packages and verifies applicability.</para>
        /// </summary>
        /// <param name="customUpdatePackages">An existing list of CustomUpdatePackage; these need to be verified for applicability.</param>
        /// <returns>List of valid custom update packages for the client.</returns>
        public abstract Collection<CustomUpdatePackage> DetermineApplicableUpdates(ReadOnlyCollection<CustomUpdatePackage> customUpdatePackages);

        #endregion
    }

}
