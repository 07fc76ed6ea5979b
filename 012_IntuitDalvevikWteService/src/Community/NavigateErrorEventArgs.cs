using System;

namespace Intuit.Dalvevik.Wte.Service.Community
{
    /// <summary>
    /// A page that failed to load in an embedded browser: its address and the HTTP status.
    /// </summary>
    public class NavigateErrorEventArgs : EventArgs
    {
        public NavigateErrorEventArgs(string url, int statusCode)
        {
            Url = url;
            StatusCode = statusCode;
        }

        public string Url { get; private set; }

        public int StatusCode { get; private set; }
    }
}
