/*
 * Preference key for a flag saying whether the import source version falls in the older range.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    class WNTAPreferencesKeyConstants
    {
        #region Preference Keys

        internal const string QUICKEN_VERSION_2017_AND_BELOW = "Intuit.Dalvevik.Wte.Service.Import.isQuickenVersion2017AndBelow";

        #endregion
    }
}
