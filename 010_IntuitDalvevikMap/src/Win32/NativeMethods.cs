/*
 * Declares P/Invoke entry points into msi.dll, shell32.dll, kernel32.dll and user32.dll, for
 * installed-product properties, special folder paths, memory status and INI-file reads. The
 * window-long calls are private and sit behind two wrappers that choose the export matching the
 * process bitness, so callers use one signature on 32-bit and 64-bit.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Intuit.Dalvevik.Map.Win32.NativeDataType;
using Intuit.Dalvevik.Map.Win32.NativeTypes;

namespace Intuit.Dalvevik.Map.Win32
{
    /// <summary>
    /// The Win32 calls of the framework.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// len is passed both ways: on entry it is the capacity of valueBuf in characters, and on
        /// return it is the length of the value; the int result is a Win32 error code.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        internal static extern int MsiGetProductInfo(string product, string property, StringBuilder valueBuf, ref int len);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, StringBuilder lpszPath, ShellFolderId nFolder, bool fCreate);

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error give the failure reason; the Win32 function
        /// needs the structure's length field set to its size before the call.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GlobalMemoryStatusEx([In, Out] MEMORYSTATUSEX lpBuffer);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        internal static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, string lpReturnedString, int nSize, string lpFileName);

        /// <summary>
        /// EntryPoint binds this private name to the 32-bit export GetWindowLong; the 64-bit pair
        /// below binds GetWindowLongPtr the same way.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern IntPtr GetWindowLong32(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
        private static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern IntPtr SetWindowLong32(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        internal static IntPtr GetWindowLongPtr(IntPtr hWnd, int nIndex)
        {
            // IntPtr.Size is 8 only in a 64-bit process, which takes GetWindowLongPtr; a 4-byte
            // process takes GetWindowLong, because 32-bit user32 exports no GetWindowLongPtr.
            return IntPtr.Size == 8 ? GetWindowLongPtr64(hWnd, nIndex) : GetWindowLong32(hWnd, nIndex);
        }

        internal static IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            // Chooses the export by the same IntPtr.Size test as GetWindowLongPtr.
            return IntPtr.Size == 8 ? SetWindowLongPtr64(hWnd, nIndex, dwNewLong) : SetWindowLong32(hWnd, nIndex, dwNewLong);
        }
    }
}
