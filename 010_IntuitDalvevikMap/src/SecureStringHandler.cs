/*
 * Converts between SecureString and plain string. The BSTR copy made for reading is freed in
 * finally, even when reading throws. The reverse direction builds a new SecureString one character
 * at a time.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Intuit.Dalvevik.Map
{
    public static class SecureStringHandler
    {
        public static string ConvertSecureStringToString(SecureString securedStr)
        {
            IntPtr ptrUnsecure = Marshal.SecureStringToBSTR(securedStr);

            try
            {
                return Marshal.PtrToStringBSTR(ptrUnsecure);
            }
            finally
            {
                Marshal.FreeBSTR(ptrUnsecure);
            }
        }

        public static SecureString ConvertStringToSecureString(string str)
        {
            SecureString securedString = new SecureString();

            // A null str throws NullReferenceException here; an empty string yields an empty
            // SecureString.
            foreach (char s in str)
            {
                securedString.AppendChar(s);
            }

            return securedString;
        }
    }
}
