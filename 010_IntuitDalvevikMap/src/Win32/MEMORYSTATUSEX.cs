/*
 * A sequential class, so it is passed by reference to the native memory query and its fields are
 * filled in that order.
 */
using System.Runtime.InteropServices;

namespace Intuit.Dalvevik.Map.Win32.NativeTypes
{
    /// <summary>
    /// The memory figures GlobalMemoryStatusEx fills in.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public class MEMORYSTATUSEX
    {
        /// <summary>
        /// Preset to the marshalled size of this class, which GlobalMemoryStatusEx requires in
        /// dwLength before it fills in the rest.
        /// </summary>
        public uint dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));
        public uint dwMemoryLoad;
        public ulong ullTotalPhys;
        public ulong ullAvailPhys;
        public ulong ullTotalPageFile;
        public ulong ullAvailPageFile;
        public ulong ullTotalVirtual;
        public ulong ullAvailVirtual;
        public ulong ullAvailExtendedVirtual;
    }
}
