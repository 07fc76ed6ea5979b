/*
 * Help metric for other help actions, recording a URL and a status.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Help
{
    public class HelpOthers : Help
    {
        public string URL { get; set; }
        public string Status { get; set; }
    }
}
