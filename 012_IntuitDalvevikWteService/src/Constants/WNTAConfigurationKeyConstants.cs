/*
 * Configuration key names for the import feature, each a fully qualified dotted name. Two pairs
 * split at the same version boundary, one key for versions up to it and one for later versions,
 * covering both the main config file and the user config file. The remaining keys name the
 * supported version and an SCD file path.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    class WNTAConfigurationKeyConstants
    {
        #region Configuration Keys

        internal const string QUICKEN_2017_AND_BELOW = "Intuit.Dalvevik.Wte.Service.Import.QuickenConfigFileKeyFor2017andBelow";
        internal const string QUICKEN_2018_AND_ABOVE = "Intuit.Dalvevik.Wte.Service.Import.QuickenConfigFileKeyFor2018AndAbove";
        internal const string QUICKEN_SUPPORTED_VERSION = "Intuit.Dalvevik.Wte.Service.Import.QuickenSupportedVersion";
        internal const string QUICKEN_IMPORT_SCD_FILE_PATH = "Intuit.Dalvevik.Wte.Service.Import.QuickenImportSCDFilePathKey";
        internal const string QUICKEN_2017_AND_BELOW_USER_CONFIG_FILE_PATH = "Intuit.Dalvevik.Wte.Service.Import.QuickenUserConfigFileKeyFor2017andBelow";
        internal const string QUICKEN_2018_AND_ABOVE_USER_CONFIG_FILE_PATH = "Intuit.Dalvevik.Wte.Service.Import.QuickenUserConfigFileKeyFor2018AndAbove";
        #endregion
    }
}
