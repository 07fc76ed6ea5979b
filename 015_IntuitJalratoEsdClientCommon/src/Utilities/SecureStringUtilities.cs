using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
    /// <summary>
    /// Extension methods providing easy conversions between <see cref="SecureString"/> and <see cref="string"/>.
    /// </summary>
    public static class SecureStringUtilities
    {
        /// <summary>
        /// Converts secure text to an insecure string.
        /// </summary>
        /// <param name="secureText">The secure text.</param>
        /// <returns>
        /// An insecure representation of <paramref name="secureText"/>.
        /// </returns>
        public static string ToUnsecureString(this SecureString secureText)
        {
            
            var pUnsecured = IntPtr.Zero;
            try
            {
                // The unmanaged copy is zeroed and freed in finally even if conversion fails. The
                // returned managed string, however, cannot be wiped.
                pUnsecured = Marshal.SecureStringToGlobalAllocUnicode(secureText);

                return Marshal.PtrToStringUni(pUnsecured);
            }
            finally
            {
                // ZeroFreeGlobalAllocUnicode accepts IntPtr.Zero, so the cleanup is harmless when
                // allocation throws first.
                Marshal.ZeroFreeGlobalAllocUnicode(pUnsecured);
            }
        }

        /// <summary>
        /// Converts insecure text to secure text.
        /// </summary>
        /// <param name="unsecureText">The insecure text.</param>
        /// <returns>
        /// A secure representation of <paramref name="unsecureText"/>.
        /// </returns>
        public static unsafe SecureString ToSecureString(this string unsecureText)
        {
            // Pinning gives SecureString a raw pointer to copy from. A null string yields a null
            // pointer, and its Length then throws NullReferenceException.
            fixed (char* pUnsecured = unsecureText)
            {
                var secureString = new SecureString(pUnsecured, unsecureText.Length);
                // Read-only prevents callers from changing the secure copy after it is created.
                secureString.MakeReadOnly();
                return secureString;
            }
        }
    }
}
