/*
 * Declares the OLE in-place frame interface so managed code can call a native frame or implement
 * one. It is IUnknown-based, so calls go through the vtable and the method order must match the
 * native layout exactly. The interface declares no base. The six methods it shares with
 * IOleInPlaceUIWindow are therefore repeated first, in the same order, to fill those slots. Window
 * and menu handles cross as raw IntPtr values that this layer neither owns nor frees.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    /// <summary>
    /// The GUID must equal the native interface ID, because casts and QueryInterface match this
    /// type by that value.
    /// </summary>
    [ComImport, ComVisible(true), Guid("00000116-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleInPlaceFrame
    {
        /// <summary>
        /// PreserveSig returns the raw HRESULT as the int result instead of throwing, so every
        /// caller must check it; 0 means success.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int GetWindow([In, Out] ref IntPtr phwnd);
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int ContextSensitiveHelp([In, MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int GetBorder([Out, MarshalAs(UnmanagedType.LPStruct)] tagRECT lprectBorder);
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int RequestBorderSpace([In, MarshalAs(UnmanagedType.Struct)] ref tagRECT pborderwidths);
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int SetBorderSpace([In, MarshalAs(UnmanagedType.Struct)] ref tagRECT pborderwidths);
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int SetActiveObject([In, MarshalAs(UnmanagedType.Interface)] ref IOleInPlaceActiveObject pActiveObject, [In, MarshalAs(UnmanagedType.LPWStr)] string pszObjName);
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int InsertMenus([In] IntPtr hmenuShared, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object lpMenuWidths);
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int SetMenu([In] IntPtr hmenuShared, [In] IntPtr holemenu, [In] IntPtr hwndActiveObject);
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int RemoveMenus([In] IntPtr hmenuShared);
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int SetStatusText([In, MarshalAs(UnmanagedType.LPWStr)] string pszStatusText);
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int EnableModeless([In, MarshalAs(UnmanagedType.Bool)] bool fEnable);
        /// <summary>
        /// Takes the flattened tagMSG, with the point stored as two ints, rather than the MSG used
        /// by IOleObject.DoVerb.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int TranslateAccelerator([In, MarshalAs(UnmanagedType.Struct)] ref tagMSG lpmsg, [In, MarshalAs(UnmanagedType.U2)] short wID);
    }
}
