/*
 * Holds only the logger tag used for IDO log entries.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    internal class IDOConstants
    {
        internal const string LOGGER_TAG = "IDO";
    }
}
