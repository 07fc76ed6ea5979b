using System;

namespace Intuit.Dalvevik.Map.UI.WinForm
{
    /// <summary>
    /// A browser navigation failed: the URL, the frame, the status code, and whether to cancel.
    /// </summary>
    public class NavigateErrorEventArgs : EventArgs
    {
        public NavigateErrorEventArgs(string url, string frame, int statusCode, bool cancel)
        {
            Url = url;
            Frame = frame;
            StatusCode = statusCode;
            Cancel = cancel;
        }

        public string Url { get; private set; }

        public string Frame { get; private set; }

        public int StatusCode { get; private set; }

        public bool Cancel { get; set; }
    }
}
