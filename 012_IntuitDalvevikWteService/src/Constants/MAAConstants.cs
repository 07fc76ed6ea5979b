/*
 * Holds only the logger tag used for MAA log entries.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    internal class MAAConstants
    {
        internal const string LOGGER_TAG = "MAA";
    }
}
