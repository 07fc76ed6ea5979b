/*
 * Holds one settable string, Area, with no other behavior.
 */
namespace Intuit.LORVIVIO.Common
{
    public class ViewOpened
    {
        public string Area { get; set; }
    }
}
