namespace Intuit.Dalvevik.Wte.Service.Community
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interface for web navigation events
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface DWebBrowserEvents2
    {
        /// <summary>
        /// Interface member used to handle navigation errors
        /// </summary>
        /// <param name="pDisp">Sender of the event</param>
        /// <param name="URL">Requested URL that failed to navigate</param>
        /// <param name="frame">The frame that was being navigated</param>
        /// <param name="statusCode">HTML status code at the time of error</param>
        /// <param name="cancel">Parameter to dictate whether to cancel the navigation event or not</param>
        [DispId(0x10f)]
        void NavigateError([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object URL, [In] ref object frame, [In] ref object statusCode, [In, Out] ref bool cancel);
    }
}
