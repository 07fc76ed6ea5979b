/*
 * Extends the help metric with default and selected topics, the question asked and an error code.
 */
namespace Intuit.Dalvevik.Wte.Service.Analytics.Help
{
    public class ExtraHelp : Help
    {
        public string DefaultTopic { get; set; }
        public string SelectedTopic { get; set; }
        public string Question { get; set; }
        public string ErrorCode { get; set; }
    }
}
