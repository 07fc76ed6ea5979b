/*
 * Holds HTML fragments for locating a purchase response div. The opening fragments stop before the
 * closing bracket, so a prefix search still matches when more attributes follow.
 */
namespace Intuit.Dalvevik.Wte.Service.Constants
{
    /// <summary>
    /// Class HTMLTagConstants
    /// </summary>
    internal class HTMLTagConstants
    {
        internal const string BEGIN_PURCHASE_RESPONSE = "<div id=\"purchase_response\"";
        internal const string OPEN_DIV = "<div";
        internal const string CLOSE_DIV = "</div>";
    }
}
