/*
 * Imports the calls for the desktop window and its device context. Each DC from GetDC is paired
 * with ReleaseDC.
 */
using System;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Map.Core.Native
{
	internal static class User32NativeMethods
	{
		[DllImport("user32.dll")]
		internal static extern IntPtr GetDesktopWindow();

		[DllImport("user32.dll", SetLastError = true)]
		internal static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
	}
}
