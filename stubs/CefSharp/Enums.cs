// Stand-in for CefSharp's enumerations, with the members the client uses.
namespace CefSharp
{
    public enum CefReturnValue { Cancel = 0, Continue = 1, ContinueAsync = 2 }

    public enum CefTerminationStatus { AbnormalTermination = 0, ProcessWasKilled = 1, ProcessCrashed = 2, OutOfMemory = 3 }

    public enum CefErrorCode { None = 0, Failed = -2, Aborted = -3, InvalidArgument = -4, TimedOut = -7, NameNotResolved = -105, InternetDisconnected = -106 }

    public enum WindowOpenDisposition { Unknown = 0, CurrentTab, SingletonTab, NewForegroundTab, NewBackgroundTab, NewPopup, NewWindow }

    public enum CefMenuCommand { NotFound = -1 }

    public enum CefEventFlags { None = 0 }

    public enum CefState { Default = 0, Enabled = 1, Disabled = 2 }

    public enum UrlRequestStatus { Unknown = 0, Success, IoPending, Canceled, Failed }
}
