/*
 * Dispatch-based browser event interface declaring only NavigateError. IDispatch calls are routed
 * by DispId 271 rather than slot order, so the other events can be omitted. The delegate type
 * carries NavigateErrorEventArgs to subscribers.
 */
namespace Intuit.Dalvevik.Map.UI.WinForm
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden), 
     Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface DWebBrowserEvents2
    {
        [DispId(271)]
        void NavigateError([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object URL, 
                           [In] ref object frame, [In] ref object statusCode, [In, Out] ref bool cancel);
    }
    
    public delegate void NavigateErrorEventHandler(object sender, NavigateErrorEventArgs e);
}
