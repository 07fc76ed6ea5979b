/*
 * Header names, each ending in a colon so a value can follow.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    class RequestHeaderConstants
    {
        internal const string INTUIT_TID = "intuit_tid:";
        internal const string RECAPTCHA_VALUE = "X-Recaptcha-Value:";
    }
}
