/*
 * Rectangle stored as four edges, passed by ref to the border and DoVerb methods.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    using System.Runtime.InteropServices;
    [ComVisible(true)]
    public struct tagRECT
    {
        /// <summary>
        /// Width is right minus left; for example, left 10 and right 110 give 100.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public int left;
        [MarshalAs(UnmanagedType.I4)]
        public int top;
        [MarshalAs(UnmanagedType.I4)]
        public int right;
        [MarshalAs(UnmanagedType.I4)]
        public int bottom;
    }
}
