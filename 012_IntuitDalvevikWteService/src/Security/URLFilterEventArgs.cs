using System;

namespace Intuit.Dalvevik.Wte.Service.Security
{
    /// <summary>
    /// One decision of the URL filter: the URL, whether it passed and the pattern that let it pass.
    /// </summary>
    public class URLFilterEventArgs : EventArgs
    {
        public string URL { get; set; }
        public bool Success { get; set; }
        public string MatchingPattern { get; set; }
    }
}
