using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Esd.Core.Specific.Native
{
	public static class Kernel32NativeMethods
	{
		/// <summary>
		/// Sizes are in bytes; the first is what the calling user may use, which quotas can make
		/// smaller than the total free bytes.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);

		/// <summary>
		/// A handle that LoadLibrary returns has to be released with FreeLibrary.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern System.IntPtr LoadLibrary(string lpFileName);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool FreeLibrary(System.IntPtr hModule);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetProcessWorkingSetSize(System.IntPtr hProcess, System.IntPtr dwMinimumWorkingSetSize, System.IntPtr dwMaximumWorkingSetSize);
	}
}
