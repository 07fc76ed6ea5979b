/*
 * Declares a contract of strings and nullable flags that describe one launch of self-help and the
 * search made in it, plus an enum of the ways help can be launched.
 */
using Intuit.Dalvevik.Wte.Service.Analytics;

namespace Intuit.Dalvevik.Wte.Service.Analytics.Search
{
    /// <summary>
    /// Help Metrics for self help.
    /// </summary>
    public interface IHelpMetrics
    {
        string LaunchMode { get; set; }
        string LaunchStatus { get; set; }
        /// <summary>
        /// Being nullable, these flags can stay null, which is distinct from false.
        /// </summary>
        bool? UserOffline { get; set; }
        string SearchText { get; set; }
        bool? HasJumpToTopic { get; set; }
        bool? JumpToClicked { get; set; }
        bool? InnerResultClicked { get; set; }
    }
    public enum LaunchMode
    {
        ButtonClick,
        Menu,
        F1
    }
}
