/*
 * Declares the OLE object interface through which a host drives an embedded object. The host
 * attaches a client site, runs verbs, gets and sets its extent with SIZEL values and registers
 * advise sinks. It is IUnknown-based, so the vtable order of these methods must not change.
 * Moniker, data, advise and enumeration types come from System.Runtime.InteropServices.ComTypes;
 * rectangle, message and size types come from this namespace.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    [ComConversionLoss, Guid("00000112-0000-0000-C000-000000000046"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IOleObject
    {
        /// <summary>
        /// The [PreserveSig] attribute sets the same metadata flag as
        /// MethodImplOptions.PreserveSig, so every method here returns its HRESULT as an int rather
        /// than throwing.
        /// </summary>
        [PreserveSig]
        int SetClientSite([In, MarshalAs(UnmanagedType.Interface)] IOleClientSite pClientSite);
        [PreserveSig]
        int GetClientSite([MarshalAs(UnmanagedType.Interface)] out IOleClientSite ppClientSite);
        [PreserveSig]
        int SetHostNames([In, MarshalAs(UnmanagedType.LPWStr)] string szContainerApp, [In, MarshalAs(UnmanagedType.LPWStr)] string szContainerObj);
        [PreserveSig]
        int Close([In] uint dwSaveOption);
        [PreserveSig]
        int SetMoniker([In] uint dwWhichMoniker, [In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IMoniker pmk);
        [PreserveSig]
        int GetMoniker([In] uint dwAssign, [In] uint dwWhichMoniker, [MarshalAs(UnmanagedType.Interface)] out System.Runtime.InteropServices.ComTypes.IMoniker ppmk);
        [PreserveSig]
        int InitFromData([In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IDataObject pDataObject, [In] int fCreation, [In] uint dwReserved);
        [PreserveSig]
        int GetClipboardData([In] uint dwReserved, [MarshalAs(UnmanagedType.Interface)] out System.Runtime.InteropServices.ComTypes.IDataObject ppDataObject);
        /// <summary>
        /// lpmsg and lprcPosRect are passed by ref, so callers must supply variables rather than
        /// values; hWndParent is a raw window handle.
        /// </summary>
        [PreserveSig]
        int DoVerb([In] int iVerb, [In, MarshalAs(UnmanagedType.Struct)] ref MSG lpmsg, [In, MarshalAs(UnmanagedType.Interface)] IOleClientSite pActiveSite, [In] int lindex, [In] IntPtr hWndParent, [In, MarshalAs(UnmanagedType.Struct)] ref tagRECT lprcPosRect);
        [PreserveSig]
        int EnumVerbs([MarshalAs(UnmanagedType.Interface)] out IEnumOLEVERB ppEnumOleVerb);
        [PreserveSig]
        int Update();
        [PreserveSig]
        int IsUpToDate();
        [PreserveSig]
        int GetUserClassID(out Guid pClsid);
        /// <summary>
        /// pszUserType is a raw pointer passed through without marshaling, so the caller handles
        /// any memory behind it.
        /// </summary>
        [PreserveSig]
        int GetUserType([In] uint dwFormOfType, [In] IntPtr pszUserType);
        /// <summary>
        /// LPArray passes a pointer to the first element, so the callee reads pSizel[0]; a
        /// one-element array is enough.
        /// </summary>
        [PreserveSig]
        int SetExtent([In] uint dwDrawAspect, [In, MarshalAs(UnmanagedType.LPArray)] SIZEL[] pSizel);
        /// <summary>
        /// SIZEL is blittable, so the marshaler pins the array and the callee's writes land in it
        /// directly; the caller must allocate the array before the call.
        /// </summary>
        [PreserveSig]
        int GetExtent([In] uint dwDrawAspect, [Out, MarshalAs(UnmanagedType.LPArray)] SIZEL[] pSizel);
        /// <summary>
        /// The returned connection value is what Unadvise later takes to detach the same sink.
        /// </summary>
        [PreserveSig]
        int Advise([In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IAdviseSink pAdvSink, out uint pdwConnection);
        [PreserveSig]
        int Unadvise([In] uint dwConnection);
        [PreserveSig]
        int EnumAdvise([MarshalAs(UnmanagedType.Interface)] out System.Runtime.InteropServices.ComTypes.IEnumSTATDATA ppenumAdvise);
        [PreserveSig]
        int GetMiscStatus([In] uint dwAspect, out uint pdwStatus);
        [PreserveSig]
        int SetColorScheme([In, MarshalAs(UnmanagedType.LPArray)] LOGPALETTE[] pLogpal);
    }
}
