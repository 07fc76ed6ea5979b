/*
 * Verb record with 4-byte packing.
 */
namespace Intuit.Dalvevik.Map.Interop
{
    using System;
    using System.Runtime.InteropServices;
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct OLEVERB
    {
        public int Verb;
        /// <summary>
        /// The string field makes the struct non-blittable, so the marshaler copies it on every
        /// crossing.
        /// </summary>
        public string VerbName;
        public uint Flags;
        public uint Attributes;
    }
}
