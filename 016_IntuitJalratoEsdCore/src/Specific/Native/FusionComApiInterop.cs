using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Intuit.Jalrato.Esd.Core.Specific.Native
{
	/// <summary>
	/// The Global Assembly Cache's enumeration API (fusion.dll).
	/// </summary>
	public static class FusionComApiInterop
	{
		/// <summary>ASM_DISPLAYF_VERSION | CULTURE | PUBLIC_KEY_TOKEN | RETARGET | PROCESSORARCHITECTURE.</summary>
		private const uint ASM_DISPLAYF_FULL = 0xA7;

		[DllImport("fusion.dll")]
		public static extern int CreateAssemblyEnum(out IAssemblyEnum ppEnum, IntPtr pUnkReserved, IntPtr pName, uint dwFlags, IntPtr pvReserved);

		/// <summary>Display name of the assembly, e.g. "log4net, Version=2.0.12.0, Culture=neutral, PublicKeyToken=...".</summary>
		public static string GetAssemblyFullName(IAssemblyName assemblyName)
		{
			var length = 0;
			// This first call has no buffer and only fills in length, in characters; its result
			// code is not checked.
			assemblyName.GetDisplayName(null, ref length, ASM_DISPLAYF_FULL);
			var buffer = new StringBuilder(length);
			// The second call fills the buffer; a failure code becomes an exception.
			Marshal.ThrowExceptionForHR(assemblyName.GetDisplayName(buffer, ref length, ASM_DISPLAYF_FULL));
			return buffer.ToString();
		}
	}

	/// <summary>
	/// Member order must match the native vtable; reordering, removing or inserting methods makes
	/// calls land on the wrong slot.
	/// </summary>
	[ComImport, Guid("21B8916C-F28E-11D2-A473-00C04F8EF448"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAssemblyEnum
	{
		/// <summary>
		/// PreserveSig hands back the HRESULT instead of throwing, so the caller has to check it.
		/// </summary>
		[PreserveSig]
		int GetNextAssembly(IntPtr pvReserved, out IAssemblyName ppName, uint dwFlags);

		[PreserveSig]
		int Reset();

		[PreserveSig]
		int Clone(out IAssemblyEnum ppEnum);
	}

	[ComImport, Guid("CD193BC0-B4BC-11D2-9833-00C04FC31D2E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAssemblyName
	{
		[PreserveSig]
		int SetProperty(uint propertyId, IntPtr pvProperty, uint cbProperty);

		[PreserveSig]
		int GetProperty(uint propertyId, IntPtr pvProperty, ref uint pcbProperty);

		[PreserveSig]
		int Finalize();

		[PreserveSig]
		int GetDisplayName([MarshalAs(UnmanagedType.LPWStr)] StringBuilder szDisplayName, ref int pccDisplayName, uint dwDisplayFlags);

		/// <summary>
		/// Kept so that the methods after it sit in their vtable slots.
		/// </summary>
		[PreserveSig]
		int Reserved(ref Guid refIid, IntPtr pUnkReserved1, IntPtr pUnkReserved2, [MarshalAs(UnmanagedType.LPWStr)] string szReserved,
			long llReserved, IntPtr pvReserved, uint cbReserved, out IntPtr ppReserved);

		/// <summary>Simple name into a caller's buffer of pccBuffer characters (an IntPtr to co-task memory).</summary>
		[PreserveSig]
		int GetName(ref int pccBuffer, IntPtr pwzName);

		[PreserveSig]
		int GetVersion(out uint pdwVersionHi, out uint pdwVersionLow);

		[PreserveSig]
		int IsEqual(IAssemblyName pName, uint dwCmpFlags);

		[PreserveSig]
		int Clone(out IAssemblyName pName);
	}
}
