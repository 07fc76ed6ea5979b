// Stand-in for the point-of-sale host's NameValuePair: one named value of an analytics event (no member of it is called here).
namespace Intuit.QuickBooks.POS.EDC.Common
{
    public class NameValuePair
    {
    }
}
