using System;

namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    /// <summary>
    /// Where the user asked to send feedback from.
    /// </summary>
    public enum FeedbackStartContext
    {
        Normal,
        Help
    }

    /// <summary>
    /// The help screen the user was on when feedback was started from help.
    /// </summary>
    public class HelpContext
    {
        public string ScreenId { get; set; }

        public string ScreenType { get; set; }

        public string ScreenTitle { get; set; }

        public string SearchString { get; set; }
    }

    /// <summary>
    /// A request to show the feedback dialog (the Commands.Feedback command).
    /// </summary>
    public class FeedbackEventArgs : EventArgs
    {
        public FeedbackEventArgs(FeedbackStartContext startContext)
        {
            StartContext = startContext;
        }

        public FeedbackStartContext StartContext { get; private set; }

        public HelpContext HelpContext { get; set; }
    }
}
