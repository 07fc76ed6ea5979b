/*
 * Point with two 32-bit signed coordinates marshaled as I4.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    using System.Runtime.InteropServices;
    [ComVisible(true)]
    public struct tagPOINT
    {
        [MarshalAs(UnmanagedType.I4)]
        public int X;
        [MarshalAs(UnmanagedType.I4)]
        public int Y;
    }
}
