/*
 * Query fragments: one opens a query, the other awaits a year.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    class QueryStringConstants
    {
        internal const string IMPORT_RECAPTCHA_PLATFORM = "?platform=win";
        internal const string TAX_YEAR = "taxYear=";
    }
}
