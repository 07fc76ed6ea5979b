/*
 * Imports GDI's GetDeviceCaps, with just the two logical pixels-per-inch capability indexes.
 */
using System;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Map.Core.Native
{
	internal static class Gdi32NativeMethods
	{
		internal enum IndexOfDeviceCapabilities
		{
			LOGPIXELSX = 88,
			LOGPIXELSY = 90
		}

		[DllImport("gdi32.dll")]
		internal static extern int GetDeviceCaps(IntPtr hdc, IndexOfDeviceCapabilities nIndex);
	}
}
