/*
 * Imports GetDiskFreeSpaceEx. It returns false on failure, and SetLastError keeps the Win32 error
 * for Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Map.Core.Native
{
	internal static class Kernel32NativeMethods
	{
		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);
	}
}
