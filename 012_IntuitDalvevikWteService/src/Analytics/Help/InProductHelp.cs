/*
 * Help metric recording the screen on which in-product help was used.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Help
{
    public class InProductHelp : Help
    {
        public string Screen { get; set; }
    }
}
