/*
 * Declares the IUnknown-based OLE in-place UI window interface: get its window handle, negotiate
 * border space with tagRECT values and register the active in-place object. Slot order follows the
 * native vtable, and IOleInPlaceFrame repeats these six methods in the same order.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    [ComVisible(true), Guid("00000115-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IOleInPlaceUIWindow
    {
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int GetWindow([In, Out] ref IntPtr phwnd);
        /// <summary>
        /// Attribute order has no effect; each method still returns its HRESULT as an int.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)][MethodImpl(MethodImplOptions.PreserveSig)]
        int ContextSensitiveHelp([In, MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
        /// <summary>
        /// Passing by ref lets the callee write the border rectangle back into the caller's
        /// variable.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)][MethodImpl(MethodImplOptions.PreserveSig)]
        int GetBorder([In, Out, MarshalAs(UnmanagedType.Struct)] ref tagRECT lprectBorder);
        [return: MarshalAs(UnmanagedType.I4)][MethodImpl(MethodImplOptions.PreserveSig)]
        int RequestBorderSpace([In, MarshalAs(UnmanagedType.Struct)] ref tagRECT pborderwidths);
        [return: MarshalAs(UnmanagedType.I4)][MethodImpl(MethodImplOptions.PreserveSig)]
        int SetBorderSpace([In, MarshalAs(UnmanagedType.Struct)] ref tagRECT pborderwidths);
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int SetActiveObject([MarshalAs(UnmanagedType.Interface), In] ref IOleInPlaceActiveObject pActiveObject, [In, MarshalAs(UnmanagedType.LPWStr)] string pszObjName);
    }
}
