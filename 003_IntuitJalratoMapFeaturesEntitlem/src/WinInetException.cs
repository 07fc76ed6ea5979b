/*
 * Wraps a WinInet error code in an exception whose message carries both the numeric code and the
 * system text for it. The constructor looks up that text once, using FormatMessage against the
 * already-loaded WinInet module, and stores it. Message then appends the code and text to the
 * caller's message. Lookup failures produce a fallback string rather than throwing, so building
 * the exception never fails on the lookup.
 */
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.WinInet
{
	///<summary>
	/// Exceptions thrown on WinInet errors
	///</summary>
	public sealed class WinInetException : ApplicationException
	{
		private readonly uint mErrorCode;
		private string mErrorDescription;

		#region Win32 Interop

		/// <summary>
		/// These FormatMessage flags skip insert expansion, read the given module's message table
		/// and let the system allocate the output buffer.
		/// </summary>
		private const int FORMAT_MESSAGE_IGNORE_INSERTS = 512;
		private const int FORMAT_MESSAGE_FROM_HMODULE = 2048;
		private const int FORMAT_MESSAGE_ALLOCATE_BUFFER = 256;

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		private static extern IntPtr GetModuleHandle(string libraryName);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		private static extern uint FormatMessage(
			uint dwFlags, 
			IntPtr lpSource, 
			uint dwMessageId, 
			uint dwLanguageId, 
			out IntPtr lpBuffer, 
			uint nSize, 
			string[] Arguments);
		#endregion

		///<summary>
		/// Constructor
		///</summary>
		///<param name="errorCode">Win32 error code</param>
		///<param name="message">Error description</param>
		public WinInetException(uint errorCode, string message) : base(message)
		{
			mErrorCode = errorCode;
			mErrorDescription = ExtractErrorDescription(errorCode);
		}

		///<summary>
		/// Description
		///</summary>
		public override string Message
		{
			// For example, code 12002 with message "Download failed" yields "Download failed,
			// WinInet error: 12002, " followed by the looked-up text.
			get { return base.Message + ", WinInet error: " + mErrorCode + ", " + mErrorDescription; }
		}

		///<summary>
		/// The Error Code
		///</summary>
		public uint ErrorCode
		{
			get { return mErrorCode; }
		}

		///<summary>
		/// The Error Description
		///</summary>
		public string ErrorDescription
		{
			get { return mErrorDescription; }
		}

		private string ExtractErrorDescription(uint error)
		{
			string errorMsg = "";

			try
			{
				// GetModuleHandle only finds a module already loaded in the process and does not
				// load it, hence the early return below.
				IntPtr hModule = GetModuleHandle("WinInet.dll");

				if (hModule == IntPtr.Zero)
				{
					return "Unable to retrieve error description from WinInet.dll. Library not loaded.";
				}

				const int flags = FORMAT_MESSAGE_ALLOCATE_BUFFER | FORMAT_MESSAGE_FROM_HMODULE | FORMAT_MESSAGE_IGNORE_INSERTS;

				IntPtr lpMsgBuf;
				// The returned length is ignored; a null buffer is the failure signal checked
				// next.
				FormatMessage(flags, hModule, error, 0, out lpMsgBuf, 0, null);

				if (lpMsgBuf == IntPtr.Zero)
				{
					return "Error description not found.";
				}

				errorMsg = Marshal.PtrToStringAuto(lpMsgBuf);
				// The system allocated this buffer because of the allocate flag, so it is released
				// once copied into a managed string.
				Marshal.FreeHGlobal(lpMsgBuf);
			}
			catch (Exception e)
			{
				// Any interop exception is logged and replaced by this fixed text.
				errorMsg = "Could not extract error description from wininet.dll";
				var logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
				logger.Error(errorMsg, e);
			}

			return errorMsg;
		}
	}
}
