/*
 * Flattened message struct whose point is stored as two ints.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    using System;
    using System.Runtime.InteropServices;
    [ComVisible(true)]
    public struct tagMSG
    {
        /// <summary>
        /// Sequential layout gives 48 bytes on 64-bit and 28 on 32-bit, because wParam is aligned
        /// after message.
        /// </summary>
        public IntPtr hwnd;
        [MarshalAs(UnmanagedType.I4)]
        public int message;
        public IntPtr wParam;
        public IntPtr lParam;
        [MarshalAs(UnmanagedType.I4)]
        public int time;
        [MarshalAs(UnmanagedType.I4)]
        public int pt_x;
        [MarshalAs(UnmanagedType.I4)]
        public int pt_y;
    }
}
