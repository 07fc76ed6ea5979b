/*
 * Internal structs mirroring the Win32 SECURITY_ATTRIBUTES and SECURITY_DESCRIPTOR layouts for
 * native interop.
 */
using System;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
    #region struct: SECURITY_ATTRIBUTES
    internal struct SECURITY_ATTRIBUTES
    {
        /// <summary>
        /// Win32 reads this as the structure's size in bytes.
        /// </summary>
        public int nLength;
        public IntPtr lpSecurityDescriptor;
        public bool bInheritHandle;
    }
    #endregion

    #region struct: SECURITY_DESCRIPTOR
    internal struct SECURITY_DESCRIPTOR
    {
        /// <summary>
        /// Field order follows the native layout; reordering breaks marshaling.
        /// </summary>
        private byte Revision;
        private byte Sbz1;
        private ushort Control;
        private IntPtr Owner;
        private IntPtr Group;
        private IntPtr Sacl;
        private IntPtr Dacl;
    }
    #endregion
}
