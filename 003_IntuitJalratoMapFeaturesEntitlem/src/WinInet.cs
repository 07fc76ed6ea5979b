/*
 * Static wrappers pass each WinInet call to WinInetDll with its arguments as given, except that
 * uint context values become IntPtr and the status callback becomes WinInetDll's delegate type.
 * The enums below hold the flags, options and codes passed to these calls, and a helper names
 * status-callback codes. A caller follows the usual WinInet order: InternetOpen gives a session
 * handle, InternetConnect opens a connection on it and HttpOpenRequest opens a request on that.
 * Headers and options are set before HttpSendRequest, then HttpQueryInfo and InternetReadFile read
 * the response, and InternetCloseHandle frees each handle. Failures show up as false or zero
 * returns, and ThrowSystemException turns the last Win32 error into a WinInetException.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using WinInetStandIn;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.WinInet
{
	/// <summary>
	/// The WinInet calls that HttpClient makes. They reach the wininet library through
	/// WinInetDll; a failing call leaves its error as the last Win32 error.
	/// </summary>
	public sealed class WinInet
	{
		/// <summary>
		/// Private, so the class is used only through its static members.
		/// </summary>
		private WinInet()
		{
		}

		/// <summary>
		/// Called with the progress of a session's requests.
		/// </summary>
		public delegate void InternetStatusCallback(
			IntPtr hInternet,
			IntPtr dwContext,
			uint dwInternetStatus,
			IntPtr lpvStatusInformation,
			uint dwStatusInformationLength);

		/// <summary>
		/// Options set with InternetSetOptionNumber.
		/// </summary>
		public enum InternetOption : uint
		{
			/// <summary>
			/// WinInet takes the timeout values set with these options in milliseconds, so 30000
			/// means thirty seconds.
			/// </summary>
			kOptionConnectTimeout = 2,
			kOptionSendTimeout = 5,
			kOptionReceiveTimeout = 6
		}

		public static void ThrowSystemException(string message)
		{
			// Reads the last Win32 error, so this must run directly after the failing WinInet
			// call, before any other call that sets the error can overwrite it.
			ThrowSystemException(Marshal.GetLastWin32Error(), message);
		}

		public static void ThrowSystemException(int errorCode, string message)
		{
			// The int error is reinterpreted as uint: 12014 stays 12014, while -1 would become
			// 4294967295.
			throw new WinInetException((uint)errorCode, message);
		}

		public static IntPtr GetDesktopWindow()
		{
			return WinInetDll.GetDesktopWindow();
		}

		public static uint InternetAttemptConnect(uint dwReserved)
		{
			return WinInetDll.InternetAttemptConnect(dwReserved);
		}

		public static bool InternetGetConnectedStateEx(ref uint lpdwFlags, StringBuilder lpszConnectionName, uint dwNameLen, uint dwReserved)
		{
			return WinInetDll.InternetGetConnectedStateEx(ref lpdwFlags, lpszConnectionName, dwNameLen, dwReserved);
		}

		public static IntPtr InternetOpen(string lpszAgent, uint dwAccessType, string lpszProxyName, string lpszProxyBypass, uint dwFlags)
		{
			return WinInetDll.InternetOpen(lpszAgent, dwAccessType, lpszProxyName, lpszProxyBypass, dwFlags);
		}

		public static IntPtr InternetSetStatusCallback(IntPtr hInternet, InternetStatusCallback lpfnInternetCallback)
		{
			// The caller's delegate is wrapped in a new delegate of the WinInetStandIn
			// InternetStatusCallback type that WinInetDll takes, and WinInetDll's return value is
			// passed straight back.
			return WinInetDll.InternetSetStatusCallback(hInternet, new WinInetStandIn.InternetStatusCallback(lpfnInternetCallback));
		}

		public static IntPtr InternetConnect(IntPtr hInternet, string lpszServerName, ushort nServerPort, string lpszUserName,
			string lpszPassword, uint dwService, uint dwFlags, uint dwContext)
		{
			// dwContext is widened to a pointer-sized value, so a context of 5 reaches WinInetDll
			// as IntPtr 5; WinInet hands it back to the status callback as its dwContext.
			return WinInetDll.InternetConnect(hInternet, lpszServerName, nServerPort, lpszUserName, lpszPassword, dwService, dwFlags, new IntPtr(dwContext));
		}

		public static IntPtr HttpOpenRequest(IntPtr hConnect, string lpszVerb, string lpszObjectName, string lpszVersion,
			string lpszReferer, string[] lplpszAcceptTypes, uint dwFlags, uint dwContext)
		{
			return WinInetDll.HttpOpenRequest(hConnect, lpszVerb, lpszObjectName, lpszVersion, lpszReferer, lplpszAcceptTypes, dwFlags, new IntPtr(dwContext));
		}

		public static bool InternetSetOption(IntPtr hInternet, uint dwOption, byte[] lpBuffer, uint dwBufferLength)
		{
			return WinInetDll.InternetSetOption(hInternet, dwOption, lpBuffer, dwBufferLength);
		}

		public static bool InternetSetOptionNumber(IntPtr hInternet, uint dwOption, ref uint lpBuffer, uint dwBufferLength)
		{
			// The ref uint lets a single number be set without building a byte array, which is the
			// form the InternetOption timeouts take.
			return WinInetDll.InternetSetOptionNumber(hInternet, dwOption, ref lpBuffer, dwBufferLength);
		}

		public static bool HttpAddRequestHeaders(IntPtr hRequest, string lpszHeaders, uint dwHeadersLength, uint dwModifiers)
		{
			return WinInetDll.HttpAddRequestHeaders(hRequest, lpszHeaders, dwHeadersLength, dwModifiers);
		}

		public static bool HttpSendRequest(IntPtr hRequest, string lpszHeaders, uint dwHeadersLength, byte[] lpOptional, uint dwOptionalLength)
		{
			return WinInetDll.HttpSendRequest(hRequest, lpszHeaders, dwHeadersLength, lpOptional, dwOptionalLength);
		}

		public static bool HttpQueryInfo(IntPtr hRequest, uint dwInfoLevel, byte[] lpBuffer, ref uint lpdwBufferLength, ref uint lpdwIndex)
		{
			// When lpBuffer is too small, the call fails with ERROR_INSUFFICIENT_BUFFER (see
			// SystemErrors) and lpdwBufferLength then holds the size needed, so the caller can
			// allocate that much and query again. lpdwIndex selects among repeated headers.
			return WinInetDll.HttpQueryInfo(hRequest, dwInfoLevel, lpBuffer, ref lpdwBufferLength, ref lpdwIndex);
		}

		public static bool HttpQueryInfoNumber(IntPtr hRequest, uint dwInfoLevel, ref uint lpBuffer, ref uint lpdwBufferLength, ref uint lpdwIndex)
		{
			// With HTTP_QUERY_FLAG_NUMBER OR-ed into dwInfoLevel, the answer arrives as a uint
			// rather than text. For example, HTTP_QUERY_STATUS_CODE | HTTP_QUERY_FLAG_NUMBER is
			// 0x20000013 and yields the status code as a number.
			return WinInetDll.HttpQueryInfoNumber(hRequest, dwInfoLevel, ref lpBuffer, ref lpdwBufferLength, ref lpdwIndex);
		}

		public static bool InternetReadFile(IntPtr hFile, byte[] lpBuffer, uint dwNumberOfBytesToRead, ref uint lpdwNumberOfBytesRead)
		{
			// A true return with lpdwNumberOfBytesRead of 0 marks the end of the response body, so
			// a read loop stops there.
			return WinInetDll.InternetReadFile(hFile, lpBuffer, dwNumberOfBytesToRead, ref lpdwNumberOfBytesRead);
		}

		public static uint InternetErrorDlg(IntPtr hWnd, IntPtr hRequest, uint dwError, uint dwFlags, IntPtr lppvData)
		{
			// dwFlags takes WinInetFlags bits, and the returned uint is a WinInet error code that
			// can be compared with WinInetErrors.
			return WinInetDll.InternetErrorDlg(hWnd, hRequest, dwError, dwFlags, lppvData);
		}

		public static bool InternetCloseHandle(IntPtr hInternet)
		{
			// Session, connection and request handles are each closed separately.
			return WinInetDll.InternetCloseHandle(hInternet);
		}
	}

	/// <summary>
	/// Request flags, services, options and query levels of WinInet.
	/// </summary>
	public enum WinInetConstants : uint
	{
		INTERNET_SERVICE_HTTP = 3,
		INTERNET_OPTION_IGNORE_OFFLINE = 77,
		HTTP_QUERY_CONTENT_LENGTH = 5,
		HTTP_QUERY_STATUS_CODE = 19,
		HTTP_QUERY_STATUS_TEXT = 20,
		HTTP_QUERY_RAW_HEADERS_CRLF = 22,
		HTTP_QUERY_FLAG_NUMBER = 0x20000000,
		/// <summary>
		/// These values are bits that combine with |: INTERNET_FLAG_SECURE | INTERNET_FLAG_RELOAD
		/// is 0x80800000.
		/// </summary>
		INTERNET_FLAG_RELOAD = 0x80000000,
		INTERNET_FLAG_NO_CACHE_WRITE = 0x04000000,
		INTERNET_FLAG_SECURE = 0x00800000,
		INTERNET_FLAG_KEEP_CONNECTION = 0x00400000,
		INTERNET_FLAG_NO_COOKIES = 0x00080000,
		INTERNET_FLAG_IGNORE_REDIRECT_TO_HTTPS = 0x00004000,
		INTERNET_FLAG_IGNORE_CERT_DATE_INVALID = 0x00002000,
		INTERNET_FLAG_IGNORE_CERT_CN_INVALID = 0x00001000,
		INTERNET_FLAG_PRAGMA_NOCACHE = 0x00000100
	}

	public enum WinInetErrors : uint
	{
		kInternetErrorOK = 0,
		kInternetInCorrectPassword = 12014
	}

	public enum WinInetFlags : uint
	{
		FLAGS_ERROR_UI_FILTER_FOR_ERRORS = 0x01,
		FLAGS_ERROR_UI_FLAGS_CHANGE_OPTIONS = 0x02,
		FLAGS_ERROR_UI_FLAGS_GENERATE_DATA = 0x04
	}

	public enum WinInetRequestHeaderFlags : uint
	{
		/// <summary>
		/// Passed as dwModifiers to HttpAddRequestHeaders.
		/// </summary>
		HTTP_ADDREQ_FLAG_ADD = 0x20000000
	}

	/// <summary>
	/// The connection kinds InternetGetConnectedStateEx reports.
	/// </summary>
	public enum NetworkConnectionStatus : uint
	{
		/// <summary>
		/// These are bit flags, and InternetGetConnectedStateEx can report several at once: LAN
		/// through a proxy is 0x02 | 0x04 = 0x06. Test each flag with &amp;.
		/// </summary>
		INTERNET_CONNECTION_MODEM = 0x01,
		INTERNET_CONNECTION_LAN = 0x02,
		INTERNET_CONNECTION_PROXY = 0x04,
		INTERNET_CONNECTION_MODEM_BUSY = 0x08,
		INTERNET_RAS_INSTALLED = 0x10,
		INTERNET_CONNECTION_OFFLINE = 0x20,
		INTERNET_CONNECTION_CONFIGURED = 0x40
	}

	public enum SystemErrors
	{
		ERROR_INSUFFICIENT_BUFFER = 122
	}

	/// <summary>
	/// Names and user texts of the status codes a WinInet status callback receives.
	/// </summary>
	public sealed class InternetStatusHelper
	{
		private InternetStatusHelper()
		{
		}

		public static void ConvertStatus(uint status, ref string keyText, ref string message)
		{
			// keyText is always set, but message is set only in cases that have a user text. For
			// 60, 70 and unknown codes, the caller's earlier message is left unchanged.
			switch (status)
			{
				case 10: keyText = "INTERNET_STATUS_RESOLVING_NAME"; message = "Looking up the server"; break;
				case 11: keyText = "INTERNET_STATUS_NAME_RESOLVED"; message = "Server found"; break;
				case 20: keyText = "INTERNET_STATUS_CONNECTING_TO_SERVER"; message = "Connecting to the server"; break;
				case 21: keyText = "INTERNET_STATUS_CONNECTED_TO_SERVER"; message = "Connected to the server"; break;
				case 30: keyText = "INTERNET_STATUS_SENDING_REQUEST"; message = "Sending the request"; break;
				case 31: keyText = "INTERNET_STATUS_REQUEST_SENT"; message = "Request sent"; break;
				case 40: keyText = "INTERNET_STATUS_RECEIVING_RESPONSE"; message = "Receiving the response"; break;
				case 41: keyText = "INTERNET_STATUS_RESPONSE_RECEIVED"; message = "Response received"; break;
				case 50: keyText = "INTERNET_STATUS_CLOSING_CONNECTION"; message = "Closing the connection"; break;
				case 51: keyText = "INTERNET_STATUS_CONNECTION_CLOSED"; message = "Connection closed"; break;
				case 60: keyText = "INTERNET_STATUS_HANDLE_CREATED"; break;
				case 70: keyText = "INTERNET_STATUS_HANDLE_CLOSING"; break;
				case 100: keyText = "INTERNET_STATUS_REQUEST_COMPLETE"; message = "Request complete"; break;
				case 110: keyText = "INTERNET_STATUS_REDIRECT"; message = "Redirected"; break;
				// Unknown codes keep their number, e.g. 42 gives "INTERNET_STATUS 42".
				default: keyText = "INTERNET_STATUS " + status; break;
			}
		}
	}
}
