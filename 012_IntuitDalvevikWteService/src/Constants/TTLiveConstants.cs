namespace Intuit.Dalvevik.Wte.Service.Constants
{
    /// <summary>
    /// Log tag for the live help workflow.
    /// </summary>
    internal class TTLiveConstants
    {
        internal const string LOGGER_TAG = "TurboTaxLive";
    }
}
