/*
 * Command ID and flag pair, each marshaled as an unsigned 32-bit value.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    using System.Runtime.InteropServices;
    [ComVisible(true)]
    public struct tagOLECMD
    {
        [MarshalAs(UnmanagedType.U4)]
        public uint cmdID;
        [MarshalAs(UnmanagedType.U4)]
        public uint cmdf;
    }
}
