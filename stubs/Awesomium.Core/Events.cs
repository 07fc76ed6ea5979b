// Stand-in for Awesomium.Core's view events, error codes and print settings.
using System;

namespace Awesomium.Core
{
    public enum Error { None = 0, Generic, BadParameters, ObjectGone, ConnectionGone, TimedOut, WebViewGone }

    public enum NetError { None = 0, Failed = -2, Aborted = -3, TimedOut = -7, ConnectionRefused = -102, NameNotResolved = -105, InternetDisconnected = -106 }

    public enum TerminationStatus { Normal, Abnormal, Killed, Crashed, StillRunning }

    public enum DocumentReadyState { Ready, DOMReady, Loaded }

    public delegate void LoadingFrameFailedEventHandler(object sender, LoadingFrameFailedEventArgs e);

    public delegate void CrashedEventHandler(object sender, CrashedEventArgs e);

    public class WebViewEventArgs : EventArgs
    {
    }

    public class FrameEventArgs : WebViewEventArgs
    {
        public FrameEventArgs(bool isMainFrame, Uri url)
        {
            IsMainFrame = isMainFrame;
            Url = url;
        }

        public bool IsMainFrame { get; private set; }
        public Uri Url { get; private set; }
    }

    public class LoadingFrameEventArgs : FrameEventArgs
    {
        public LoadingFrameEventArgs(bool isMainFrame, Uri url, bool isErrorPage) : base(isMainFrame, url)
        {
            IsErrorPage = isErrorPage;
        }

        public bool IsErrorPage { get; private set; }
    }

    public class LoadingFrameFailedEventArgs : FrameEventArgs
    {
        public LoadingFrameFailedEventArgs(bool isMainFrame, Uri url, NetError errorCode) : base(isMainFrame, url)
        {
            ErrorCode = errorCode;
        }

        public NetError ErrorCode { get; private set; }
    }

    public class CrashedEventArgs : WebViewEventArgs
    {
        public CrashedEventArgs(TerminationStatus status)
        {
            Status = status;
        }

        public TerminationStatus Status { get; private set; }
    }

    public class DocumentReadyEventArgs : WebViewEventArgs
    {
        public DocumentReadyEventArgs(Uri url, DocumentReadyState readyState)
        {
            Url = url;
            ReadyState = readyState;
        }

        public Uri Url { get; private set; }
        public DocumentReadyState ReadyState { get; private set; }
    }

    public class ShowCreatedWebViewEventArgs : WebViewEventArgs
    {
        public ShowCreatedWebViewEventArgs(Uri targetUrl)
        {
            TargetURL = targetUrl;
        }

        public Uri TargetURL { get; private set; }
    }

    public class ContextMenuEventArgs : WebViewEventArgs
    {
        public bool Handled { get; set; }
    }

    public class PrintRequestEventArgs : WebViewEventArgs
    {
        public bool Handled { get; set; }
        public bool Cancel { get; set; }
    }

    public class PrintCompleteEventArgs : WebViewEventArgs
    {
        public PrintCompleteEventArgs(string[] files)
        {
            Files = files;
        }

        public string[] Files { get; private set; }
    }

    public class PrintConfig
    {
        public static PrintConfig Default
        {
            get { return new PrintConfig(); }
        }
    }
}
