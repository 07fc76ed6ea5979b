/*
 * Declares the COM Internet security manager interface for interop, plus two callback delegates:
 * one with no arguments for a navigation failure, and one that passes a bool for a pulse check.
 * The interface is IUnknown-based and every method carries PreserveSig, so each returns its
 * HRESULT as an int and does not throw. Callers must therefore test the returned int themselves.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Intuit.Dalvevik.Wte.Service.Community
{
    /// <summary>
    /// COM interface of the Internet security manager.
    /// </summary>
    [ComImport]
    [Guid("79EAC9EE-BAF9-11CE-8C82-00AA004BA90B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IInternetSecurityManager
    {
        /// <summary>
        /// In a ComImport interface, members bind to the native vtable by declaration order, so
        /// these eight must not be reordered, removed or separated by new members.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int SetSecuritySite([In] IntPtr pSite);

        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetSecuritySite([Out] IntPtr pSite);

        /// <summary>
        /// The URL is marshalled as a null-terminated UTF-16 pointer, and the zone number comes
        /// back through pdwZone.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int MapUrlToZone([In, MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, out uint pdwZone, uint dwFlags);

        /// <summary>
        /// pcbSecurityId is passed by reference, so the native side both reads it and can change it
        /// along with the byte buffer.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetSecurityId([MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, [MarshalAs(UnmanagedType.LPArray)] byte[] pbSecurityId, ref uint pcbSecurityId, uint dwReserved);

        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int ProcessUrlAction([In, MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, uint dwAction, out byte pPolicy, uint cbPolicy, byte pContext, uint cbContext, uint dwFlags, uint dwReserved);

        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int QueryCustomPolicy([In, MarshalAs(UnmanagedType.LPWStr)] string pwszUrl, ref Guid guidKey, ref byte ppPolicy, ref uint pcbPolicy, ref byte pContext, uint cbContext, uint dwReserved);

        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int SetZoneMapping(uint dwZone, [In, MarshalAs(UnmanagedType.LPWStr)] string lpszPattern, uint dwFlags);

        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetZoneMappings(uint dwZone, out IEnumString ppenumString, uint dwFlags);
    }

    public delegate void NavigationFailureHandler();

    /// <summary>
    /// hasPulse carries the result of the check to the handler.
    /// </summary>
    public delegate void PulseDetectedHandler(bool hasPulse);
}
