/*
 * Declares a palette header with 2-byte packing, as passed to IOleObject.SetColorScheme.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    using System;
    using System.Runtime.InteropServices;
    [StructLayout(LayoutKind.Sequential, Pack=2)]
    public struct LOGPALETTE
    {
        public ushort palVersion;
        public ushort palNumEntries;
        /// <summary>
        /// With Pack=2 the pointer sits at offset 4, giving a size of 12 bytes on 64-bit and 8 on
        /// 32-bit.
        /// </summary>
        public IntPtr palPalEntry;
    }
}
