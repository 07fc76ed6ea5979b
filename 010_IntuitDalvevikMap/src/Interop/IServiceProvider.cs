/*
 * Declares the COM service lookup. QueryService takes the service and interface GUIDs by reference
 * and returns a raw interface pointer, which callers convert through Marshal and release.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    /// <summary>
    /// Other namespaces that import both System and this namespace must qualify this name, or the
    /// reference is ambiguous.
    /// </summary>
    [ComVisible(true), Guid("6d5140c1-7436-11ce-8034-00aa006009fa"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IServiceProvider
    {
        [MethodImpl(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
        int QueryService([In] ref Guid guidService, [In] ref Guid riid, out IntPtr ppvObject);
    }
}
