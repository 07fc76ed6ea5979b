using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
    /// <summary>
    /// Walks the assemblies of the global assembly cache (fusion.dll).
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("21B8916C-F28E-11D2-A473-00C04F8EF448")]
    internal interface IAssemblyEnum
    {
        [PreserveSig]
        int GetNextAssembly(IntPtr pvReserved, out IAssemblyName ppName, int dwFlags);

        [PreserveSig]
        int Reset();

        [PreserveSig]
        int Clone(out IAssemblyEnum ppEnum);
    }

    /// <summary>
    /// The name of an assembly in the global assembly cache; only the members called come first,
    /// in the order of the interface.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("CD193BC0-B4BC-11D2-9833-00C04FC31D2E")]
    internal interface IAssemblyName
    {
        [PreserveSig]
        int SetProperty(int propertyId, IntPtr pvProperty, int cbProperty);

        [PreserveSig]
        int GetProperty(int propertyId, IntPtr pvProperty, ref int pcbProperty);

        [PreserveSig]
        int Finalize();

        [PreserveSig]
        int GetDisplayName(StringBuilder szDisplayName, ref int pccDisplayName, int dwDisplayFlags);

        [PreserveSig]
        int Reserved(ref Guid refIID, IntPtr pUnkReserved1, IntPtr pUnkReserved2, string szReserved, long llReserved, IntPtr pvReserved, int cbReserved, out IntPtr ppReserved);

        [PreserveSig]
        int GetName(ref int lpcwBuffer, IntPtr pwzName);
    }

    internal static class FusionComApiInterop
    {
        private const int ASM_DISPLAYF_FULL = 0xA7;

        [DllImport("fusion.dll")]
        internal static extern int CreateAssemblyEnum(out IAssemblyEnum ppEnum, IntPtr pUnkReserved, IntPtr pName, int dwFlags, IntPtr pvReserved);

        internal static int CreateAssemblyEnum(out IAssemblyEnum ppEnum, IntPtr pUnkReserved, IntPtr pName, uint dwFlags, IntPtr pvReserved)
        {
            return CreateAssemblyEnum(out ppEnum, pUnkReserved, pName, (int)dwFlags, pvReserved);
        }

        /// <summary>
        /// The full display name (name, version, culture, key, architecture) of an assembly name.
        /// </summary>
        internal static string GetAssemblyFullName(IAssemblyName name)
        {
            int length = 0;
            name.GetDisplayName(null, ref length, ASM_DISPLAYF_FULL);
            StringBuilder sb = new StringBuilder(length);
            Marshal.ThrowExceptionForHR(name.GetDisplayName(sb, ref length, ASM_DISPLAYF_FULL));
            return sb.ToString();
        }
    }
}
