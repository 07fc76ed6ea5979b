/*
 * Window message record passed by reference to IOleObject.DoVerb.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    using System;
    using System.Runtime.InteropServices;
    /// <summary>
    /// Without StructLayout, a C# struct is still laid out sequentially in declared order.
    /// </summary>
    [ComVisible(true)]
    public struct MSG
    {
        public IntPtr hwnd;
        public uint message;
        public IntPtr wParam;
        public IntPtr lParam;
        public uint time;
        public POINT pt;
    }
}
