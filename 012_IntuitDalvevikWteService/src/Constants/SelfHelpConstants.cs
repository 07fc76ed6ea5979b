/*
 * Holds the two logger tags for self help, one of them for WinForm entries.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    internal class SelfHelpConstants
    {
        internal const string LOGGER_TAG = "SelfHelp";
        internal const string LOGGER_TAG_SelfHelp_WinForm = "SelfHelp_WinForm";
    }
}
