/*
 * Declares a COM-visible struct that marshals three fields as unsigned 32-bit integers and two as
 * wide-character string pointers, for passing host UI settings across interop.
 */
using System.Runtime.InteropServices;

using CefSharp;
using Intuit.Dalvevik.Map.Interop;

namespace Intuit.Dalvevik.Map.Interop
{
    /// <summary>
    /// For more info, read:
    /// http://msdn.microsoft.com/en-us/library/aa753259(VS.85).aspx (C/C++ usage)
    /// http://msdn.microsoft.com/en-us/library/ms974563.aspx#Chapter_24_topic8 (VB 6 usage)
    /// </summary>
    [ComVisible(true)]
    public struct DOCHOSTUIINFO
    {
        [MarshalAs(UnmanagedType.U4)] public uint cbSize;
        /// <summary>
        /// Holds a bitwise combination of flags such as the DOCHOSTUIFLAG values.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)] public uint dwFlags;
        [MarshalAs(UnmanagedType.U4)] public uint dwDoubleClick;
        [MarshalAs(UnmanagedType.LPWStr)] public string pchHostCss;
        [MarshalAs(UnmanagedType.LPWStr)] public string pchHostNS;
    }
}
