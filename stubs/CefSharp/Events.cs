// Stand-in for CefSharp's browser event arguments and plain data classes.
using System;

namespace CefSharp
{
    public class LoadErrorEventArgs : EventArgs
    {
        public LoadErrorEventArgs(IBrowser browser, IFrame frame, CefErrorCode errorCode, string errorText, string failedUrl)
        {
            Browser = browser;
            Frame = frame;
            ErrorCode = errorCode;
            ErrorText = errorText;
            FailedUrl = failedUrl;
        }

        public IBrowser Browser { get; private set; }
        public IFrame Frame { get; private set; }
        public CefErrorCode ErrorCode { get; private set; }
        public string ErrorText { get; private set; }
        public string FailedUrl { get; private set; }
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(IBrowser browser, bool canGoBack, bool canGoForward, bool isLoading)
        {
            Browser = browser;
            CanGoBack = canGoBack;
            CanGoForward = canGoForward;
            IsLoading = isLoading;
        }

        public IBrowser Browser { get; private set; }
        public bool CanGoBack { get; private set; }
        public bool CanGoForward { get; private set; }
        public bool IsLoading { get; private set; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IBrowser browser, IFrame frame, int httpStatusCode)
        {
            Browser = browser;
            Frame = frame;
            Url = frame == null ? null : frame.Url;
            HttpStatusCode = httpStatusCode;
        }

        public IBrowser Browser { get; private set; }
        public IFrame Frame { get; private set; }
        public string Url { get; private set; }
        public int HttpStatusCode { get; private set; }
    }

    public class TitleChangedEventArgs : EventArgs
    {
        public TitleChangedEventArgs(string title)
        {
            Title = title;
        }

        public string Title { get; private set; }
    }

    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
    }

    public sealed class Cookie
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Domain { get; set; }
        public string Path { get; set; }
        public bool Secure { get; set; }
        public bool HttpOnly { get; set; }
        public DateTime? Expires { get; set; }
    }
}

namespace CefSharp.Internals
{
    public interface IBrowserAdapter : IDisposable
    {
        bool IsDisposed { get; }
    }

    public interface IWebBrowserInternal : IWebBrowser
    {
    }
}
