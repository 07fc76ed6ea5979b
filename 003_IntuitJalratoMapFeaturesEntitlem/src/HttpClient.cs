using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.WinInet
{
	/// <summary>
	/// Http client implementation based on Win32 APIs
	/// </summary>
	public sealed class HttpClient
	{
		#region public members
		/// <summary>
		/// Http method type
		/// </summary>
		public enum HttpMethod
		{
			kHttpGet,
			kHttpPost,
			Post = kHttpPost
		};

		private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Gets or sets the default user agent string
		/// </summary>
		public String UserAgent
		{
			get { return mUserAgent; }
			set { mUserAgent = value; }
		}

		/// <summary>
		/// Specifies whether cookies should be sent with the request.
		/// Default is false
		/// </summary>
		public bool SendCookies
		{
			get { return mSendCookies; }
			set { mSendCookies = value; }
		}

		/// <summary>
		/// Send, receive timeout in seconds.  Default is 90
		/// </summary>
		public ushort TimeoutInSeconds
		{
			get { return mTimeoutInSeconds; }
			set { mTimeoutInSeconds = value; }
		}


		/// <summary>
		/// If using SSL, specifies whether we should accept a server 
		/// SSL certificate in which the certificate name does not match
		/// the server name.  Default is false;
		/// </summary>
		/// <remarks>
		/// This should probably be false for prod clients (to avoid man-in-the-middle attacks)
		/// but true for accessing dev machines since you may often be accessing SSL sites using their
		/// IP address rather than full host names (in which case you'd have cert name mismatch)
		/// </remarks>
		public bool IgnoreSslCertificateNameMismatch
		{
			get { return mIgnoreSslCertificateNameMismatch; }
			set { mIgnoreSslCertificateNameMismatch = value; }
		}

		/// <summary>
		/// If using SSL, specifies whether we should accept a server 
		/// SSL certificate with an invalid certification date.  Default is false
		/// </summary>
		/// <remarks>
		/// This should be false for production use (to make sure the cert is still valid),
		/// but true for dev testing
		/// </remarks>
		public bool IgnoreSslCertificateInvalidDate
		{
			get { return mIgnoreSslCertificateInvalidDate; }
			set { mIgnoreSslCertificateInvalidDate = value; }
		}

		/// <summary>
		/// Optional content to upload with request. If this value is set, the HTTP method will be POST
		/// </summary>
		public byte[] UploadContent
		{
			get { return mUploadContent; }
			set
			{
				mUploadContent = value;
				mHttpMethodType = HttpMethod.kHttpPost;
			}
		}

		/// <summary>
		/// Gets or sets the HTTP method type.  Default if kHttpGet
		/// </summary>
		public HttpMethod MethodType
		{
			get { return mHttpMethodType; }
			set { mHttpMethodType = value; }
		}

		/// <summary>
		/// Returns the HTTP method in string form
		/// </summary>
		private string HttpMethodType
		{
			get
			{
				switch (mHttpMethodType)
				{
					case HttpMethod.kHttpGet:
						return "GET";
					case HttpMethod.kHttpPost:
						return "POST";
					default:
						throw new ApplicationException("Unsupported HTTP method type");
				}
			}
		}

		/// <summary>
		/// Gets the server response as a byte array
		/// </summary>
		public byte[] ResponseContent
		{
			get { return mResponseContent; }
		}

		/// <summary>
		/// Gets the status reason text returned by the server 
		/// (i.e. the descriptive ASCII string that trails the 3-digit status code - for example, "Not Found"
		/// returned in the response of "404 Not Found"
		/// </summary>
		/// <remarks>
		/// This is only available after calling the Send method.  Value will be "" if 
		/// this is an SSL client or the server response status line did not include a response message.
		/// </remarks>
		public String ResponseStatusMessage
		{
			get { return mResponseStatusMessage; }
		}

		/// <summary>
		/// Gets or sets the URL.  If this client is communicating with an
		/// SSL endpoint, gets or sets the relative URI of the destination endpoint.
		/// </summary>
		public String Url
		{
			get
			{
				if (mUrlObject == null)
					return "";

				return mUrlObject.ToString();
			}
			set
			{
				mUrlObject = new Uri(value);

				if (false == Uri.CheckSchemeName(mUrlObject.Scheme) ||
					(false == String.Equals(mUrlObject.Scheme.ToLower(), "http") &&
					false == String.Equals(mUrlObject.Scheme.ToLower(), "https")))
				{
					throw new ApplicationException("Invalid URL scheme name: " + mUrlObject.Scheme);
				}

				if (Uri.CheckHostName(mUrlObject.Host) == UriHostNameType.Unknown)
				{
					throw new ApplicationException("Invalid URL host name: " + mUrlObject.Host);
				}
			}
		}

		/// <summary>
		/// Gets or sets the content-type HTTP request header value
		/// </summary>
		public String ContentType
		{
			get
			{
				return mRequestHeaders["Content-Type"];
			}
			set
			{
				AddRequestHeader("Content-Type", value);
			}
		}

		/// <summary>
		/// Percent complete
		/// </summary>
		public float PercentComplete
		{
			get { return mPercentComplete; }
		}

		/// <summary>
		/// Bytes received so far
		/// </summary>
		public long ResponseBytesReceived
		{
			get { return mResponseBytesReceived; }
		}

		/// <summary>
		/// The response content length
		/// </summary>
		public long ResponseContentLength
		{
			get { return mResponseContentLength; }
		}

		/// <summary>
		/// Status update event handler
		/// </summary>
		public event StatusUpdateEventHandler OnStatusUpdateEvent;

		#endregion public members

		#region all else

		private string mUserAgent;
		private ushort mTimeoutInSeconds = 90;
		private bool mSendCookies = false;
		private bool mIgnoreSslCertificateNameMismatch = false;
		private bool mIgnoreSslCertificateInvalidDate = false;
		private string mResponseStatusMessage = "";
		private byte[] mUploadContent;
		private HttpMethod mHttpMethodType = HttpMethod.kHttpGet;
		private byte[] mResponseContent;
		private Uri mUrlObject = null;
		private float mPercentComplete = 0;
		private long mResponseBytesReceived = 0;
		private long mResponseContentLength = -1; 
		private ManualResetEvent mCancelCalledEvent = new ManualResetEvent(false);
		private NameValueCollection mRequestHeaders = new NameValueCollection();
		private NameValueCollection mResponseHeaders = new NameValueCollection();
		private IntPtr mInternetSessionHandle = IntPtr.Zero;
		private uint mContextID = 1;
		private WindowWrapper mParentWindow;

		/// <summary>
		/// Constructor
		/// </summary>
		public HttpClient()
		{
			InitializeUserAgent();

			IntPtr desktopWindow = WinInet.GetDesktopWindow();
			mParentWindow = new WindowWrapper(desktopWindow);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="parentWindow">Parent window for any UI to be displayed by the client</param>
		public HttpClient(IntPtr parentWindow)
		{
			InitializeUserAgent();

			if (parentWindow == IntPtr.Zero)
			{
				mParentWindow = new WindowWrapper(WinInet.GetDesktopWindow());
			}
			else
			{
				mParentWindow = new WindowWrapper(parentWindow);
			}
		}

		private void InitializeUserAgent()
		{
			FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

			mUserAgent = "Intuit.WinInetClient/" + fileVersionInfo.FileVersion;
		}

		/// <summary>
		/// Attempts connection
		/// </summary>
		/// <remarks>
		/// If internet connection is not currently ON, this results in a connection being sought after.  If
		/// there are multiple connections, it presents a dialog for the user to choose one.
		/// </remarks>
		public static bool AttemptConnect()
		{
			bool result = false;

			// this will ensure we are connected to the internet.
			uint dwReserved = 0;
			uint attemptConnectResult = WinInet.InternetAttemptConnect(dwReserved);

			if (attemptConnectResult != (uint)WinInetErrors.kInternetErrorOK)
			{
				try
				{
					// hmm - apparently it seems InternetAttemptConnect will sometimes fail even though you
					// are already connected.  Perhaps it fails to see that this is a DHCP or fixed connection
					WinInet.ThrowSystemException((int)attemptConnectResult, "InternetAttemptConnect failed.");
				}
				catch (Exception ex)
				{
					mLog.Error(ex);
				}
			}
			else
			{
				result = true;
			}

			// determine if we're connected or not currently
			uint flags = 0;
			StringBuilder connectionName = new StringBuilder(255);
			bool isConnected = WinInet.InternetGetConnectedStateEx(
									ref flags,
									connectionName,
									(uint)connectionName.Capacity,
									0);
			
			// log results
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("InternetGetConnectedStateEx returned connected = {0}, flags = {1}, connection name = {2} ", isConnected, flags, connectionName);

			if ((flags & (uint)NetworkConnectionStatus.INTERNET_CONNECTION_CONFIGURED) != 0)
				sb.Append("| INTERNET_CONNECTION_CONFIGURED ");

			if ((flags & (uint)NetworkConnectionStatus.INTERNET_CONNECTION_LAN) != 0)
				sb.Append("| INTERNET_CONNECTION_LAN ");

			if ((flags & (uint)NetworkConnectionStatus.INTERNET_CONNECTION_MODEM) != 0)
				sb.Append("| INTERNET_CONNECTION_MODEM ");

			if ((flags & (uint)NetworkConnectionStatus.INTERNET_CONNECTION_MODEM_BUSY) != 0)
				sb.Append("| INTERNET_CONNECTION_MODEM_BUSY ");

			if ((flags & (uint)NetworkConnectionStatus.INTERNET_CONNECTION_OFFLINE) != 0)
				sb.Append("| INTERNET_CONNECTION_OFFLINE ");

			if ((flags & (uint)NetworkConnectionStatus.INTERNET_CONNECTION_PROXY) != 0)
				sb.Append("| INTERNET_CONNECTION_PROXY ");

			if ((flags & (uint)NetworkConnectionStatus.INTERNET_RAS_INSTALLED) != 0)
				sb.Append("| INTERNET_RAS_INSTALLED");

			mLog.Debug(sb.ToString());
			
			return result;
		}


		/// <summary>
		/// Adds an HTTP request header
		/// </summary>
		/// <param name="name">Header name</param>
		/// <param name="headerValue">Header value</param>
		public void AddRequestHeader(String name, String headerValue)
		{
			mRequestHeaders.Set(name.ToLower(), headerValue);
		}

		/// <summary>
		/// Gets an HTTP response header
		/// </summary>
		/// <param name="name">Header name</param>
		/// <returns>Response header value</returns>
		public String GetResponseHeader(String name)
		{
			return mResponseHeaders[name.ToLower()];
		}

		/// <summary>
		/// Sends an http request and reads the response
		/// </summary>
		/// <param name="userCancelled">True if the request was cancelled by the user</param>
		public void Send(out bool userCancelled)
		{
			if (mUrlObject == null)
				throw new NullReferenceException("Url must be set");

			userCancelled = false;
			// Cancel reads and clears this field under lock from the status callback, so it is
			// cleared here and only closed under the same lock below.
			mInternetSessionHandle = IntPtr.Zero;

			IntPtr internetConnectionHandle = IntPtr.Zero;
			IntPtr httpOpenRequestHandle = IntPtr.Zero;

			#region initialize variables

			mResponseStatusMessage = "";
			mPercentComplete = 0;
			mResponseBytesReceived = 0;
			mResponseContentLength = -1;
			mResponseHeaders.Clear();
			// The cancel event is reset for each call; otherwise a cancel from an earlier Send
			// would make this call's errors look like a cancellation.
			mCancelCalledEvent.Reset();

			#endregion initialize variables

			WinInet.InternetStatusCallback statusCallback = new WinInet.InternetStatusCallback(OnStatusCallback);

			// keep the callback delegate alive while WinInet may call it
			GCHandle gchInternetStatusCallback = GCHandle.Alloc(statusCallback);
			try
			{
				mLog.Debug("Attempt Internet connection");

				// Check Internet connection
				AttemptConnect();

				#region open internet session handle

				mLog.Debug("Getting session");

				// This function must be called before any other WinInet functions.
				mInternetSessionHandle = WinInet.InternetOpen(
														mUserAgent,		// agent
														0,				// access
														null,			// proxy
														null,			// proxy bypass
														0);				// flags

				if (mInternetSessionHandle == IntPtr.Zero)
				{
					WinInet.ThrowSystemException("Failed to get internet session handle.");
				}

				// set the callback the WinInet should use for async operations (apparently this is ignored by
				// HttpSendRequest but may be needed by other win32 methods
				mLog.Debug("Setting callback");
				WinInet.InternetSetStatusCallback(
						mInternetSessionHandle,
						statusCallback);

				#endregion open internet session handle

				#region open internet connection

				mLog.Debug("Get connection");

				uint internetFlags = GetInternetFlags();

				internetConnectionHandle = WinInet.InternetConnect(
					mInternetSessionHandle,	// session handle
					mUrlObject.Host,		// server name
					(ushort)mUrlObject.Port,// port
					"",						// user name
					null,					// password
					(uint)WinInetConstants.INTERNET_SERVICE_HTTP,	// service
					internetFlags,									// flags
					mContextID);									// context id

				#endregion open internet connection

				#region open http request handle

				mLog.Debug("Create http request");

				// create the http request handle
				httpOpenRequestHandle = CreateHttpRequest(internetConnectionHandle, internetFlags);
			
				LogContents();

				#endregion open http request handle

				// Each dialog answer that asks for a retry resends on the same request handle; the
				// sixth pass throws, so a user can be asked at most five times.
				int retryAttempt = 0;					

				while (true)
				{
					++retryAttempt;
					if (retryAttempt > 5)
					{
						// assume something is wrong and bail
						throw new RetryLimitReachedException("Unable to connect to server");
					}

					bool retry;
				
					// Send the request
					SendRequest(httpOpenRequestHandle, out retry, out userCancelled);
					if (retry)
					{
						mLog.Debug("Retrying after send request");
						continue;
					}

					if (userCancelled)
					{
						string msg = "Request cancelled";
						mLog.Info(msg);	
						FireStatusUpdateEvent((ushort)mPercentComplete, mResponseBytesReceived, mResponseContentLength, msg);
						return;
					}

					// Read the response
					ReadResponse(httpOpenRequestHandle, out retry, out userCancelled);
					if (retry)
					{
						mLog.Debug("Retrying after read response");
						continue;
					}

					// if we got here, we're done
					break;
				} // while (true)

				if (userCancelled)
				{
					string msg = "Request cancelled";
					mLog.Info(msg);	
					FireStatusUpdateEvent((ushort)mPercentComplete, mResponseBytesReceived, mResponseContentLength, msg);
					return;
				}

				mPercentComplete = 100;
				FireStatusUpdateEvent((ushort)mPercentComplete, mResponseBytesReceived, mResponseContentLength, "Server returned: " + mResponseStatusMessage);
			}
			catch
			{
				// Sometimes, if you are trying to cancel the request, the closing of the handle can
				// sometimes cause the InternetReadFile to throw an error.  Technically, this is what is supposed to happen
				// if a handle is closed while another thread is blocked in the middle of using it, but
				// it's a bit confusing to get an error, so in this case, we swallow the error and pretend to the caller
				// that the call was succesfully cancelled
				if (mCancelCalledEvent.WaitOne(0, true))
				{
					userCancelled = true;
					string msg = "Request cancelled";
					mLog.Info(msg);	
					FireStatusUpdateEvent((ushort)mPercentComplete, mResponseBytesReceived, mResponseContentLength, msg);
				}
				else
				{
					throw;
				}					
			}
			finally
			{
				#region close http handle

				if (httpOpenRequestHandle != IntPtr.Zero)
				{
					mLog.Debug("Closing http handle");

					if (false == WinInet.InternetCloseHandle(httpOpenRequestHandle))
					{
						mLog.Error("InternetCloseHandle returned " + Marshal.GetLastWin32Error() + " on httpOpenRequestHandle");
					}
				}

				#endregion close http handle

				#region close internet connection handle

				if (internetConnectionHandle != IntPtr.Zero)
				{
					mLog.Debug("Closing internet connection handle");
					if (false == WinInet.InternetCloseHandle(internetConnectionHandle))
					{
						mLog.Error("InternetCloseHandle returned " + Marshal.GetLastWin32Error() + " on internetConnectionHandle");
					}
				}

				#endregion close internet connection handle

				// The session handle is closed under the lock shared with Cancel, so it is closed
				// once and then zeroed, whichever runs first.
				lock (this)
				{
					#region close internet session handle

					if (mInternetSessionHandle != IntPtr.Zero)
					{
						mLog.Debug("Closing internet session handle");
						if (false == WinInet.InternetCloseHandle(mInternetSessionHandle))
						{
							mLog.Error("InternetCloseHandle returned " + Marshal.GetLastWin32Error() + " on mInternetSessionHandle");
						}

						mInternetSessionHandle = IntPtr.Zero;
					}

					#endregion close internet session handle
				}

				// once handles are closed, we can release the GC handle to the status callback
                gchInternetStatusCallback.Free();
			}
		}

		/// <summary>
		/// Creates the HTTP request
		/// </summary>
		/// <param name="internetConnectionHandle">The internet connection handle</param>
		/// <param name="dwFlags">Win32 flag associated with connection</param>
		/// <returns>The HTTP request handle</returns>
		private IntPtr CreateHttpRequest(IntPtr internetConnectionHandle, uint dwFlags)
		{
			// Uses PathAndQuery only; the host and port were already given to InternetConnect, and
			// any fragment is not sent.
			IntPtr httpOpenRequestHandle = WinInet.HttpOpenRequest(
												internetConnectionHandle,	// connection handle
												HttpMethodType,				// verb
												mUrlObject.PathAndQuery,	// object name
												null,						// version
												null,						// referer
												null,						// accept types
												dwFlags,					// flags
												mContextID);				// context

			if (httpOpenRequestHandle == IntPtr.Zero)
			{
				WinInet.ThrowSystemException("Failed to open HTTP request");
			}

			// If any option or header fails, the request handle is closed here because the caller
			// never receives it to close.
			try
			{
				// This setting ensures that the WinInet client works regardless of whether or not
				// Windows thinks we are connected to the network.  (Because of custom networking software in use
				// by Intuit, Windows will often think the machine is not connected to the network)
				if (false == WinInet.InternetSetOption(
					httpOpenRequestHandle,
					(uint)WinInetConstants.INTERNET_OPTION_IGNORE_OFFLINE,
					null,
					0))
				{
					WinInet.ThrowSystemException("Failed to set INTERNET_OPTION_IGNORE_OFFLINE");
				}

				// Set various timeout values
				uint timeoutMilliseconds = (uint)mTimeoutInSeconds * 1000;

				// CONNECT
				if (false == WinInet.InternetSetOptionNumber(
								httpOpenRequestHandle,
								(uint)WinInet.InternetOption.kOptionConnectTimeout,
								ref timeoutMilliseconds,
								(uint)Marshal.SizeOf(timeoutMilliseconds)))
								
				{
					WinInet.ThrowSystemException("Failed to set INTERNET_OPTION_CONNECT_TIMEOUT");
				}

				// SEND
				if (false == WinInet.InternetSetOptionNumber(
								httpOpenRequestHandle,
								(uint)WinInet.InternetOption.kOptionSendTimeout,
								ref timeoutMilliseconds,
								(uint)Marshal.SizeOf(timeoutMilliseconds)))
				{
					WinInet.ThrowSystemException("Failed to set INTERNET_OPTION_SEND_TIMEOUT");
				}

				// RECV
				if (false == WinInet.InternetSetOptionNumber(
								httpOpenRequestHandle,
								(uint)WinInet.InternetOption.kOptionReceiveTimeout,
								ref timeoutMilliseconds,
								(uint)Marshal.SizeOf(timeoutMilliseconds)))
				{
					WinInet.ThrowSystemException("Failed to set INTERNET_OPTION_RECEIVE_TIMEOUT");
				}

				AddRequestHeaders(httpOpenRequestHandle);
			}
			catch
			{
				WinInet.InternetCloseHandle(httpOpenRequestHandle);
				throw;
			}

			return httpOpenRequestHandle;
		}

		/// <summary>
		/// Gets WinInet flags
		/// </summary>
		/// <returns>The WinInet flags</returns>
		private uint GetInternetFlags()
		{
			uint internetFlags = (uint)(
						  WinInetConstants.INTERNET_FLAG_RELOAD |             // retrieve the original item
							  WinInetConstants.INTERNET_FLAG_NO_CACHE_WRITE |     // Do not add the returned entity to the cache
							  WinInetConstants.INTERNET_FLAG_PRAGMA_NOCACHE |     // Forces the request to be resolved by the origin server, even if a cached copy exists on the proxy
							  WinInetConstants.INTERNET_FLAG_KEEP_CONNECTION |    // Allows subsequent request objects to use the same connection
							  WinInetConstants.INTERNET_FLAG_IGNORE_REDIRECT_TO_HTTPS); // allow redirects from http to https

			// if we're using SSL, declare so
			if (string.Equals(mUrlObject.Scheme.ToLower(), "https"))
			{
				// The scheme was checked to be http or https when Url was set, so only https adds
				// the secure flag.
				internetFlags |= (uint)WinInetConstants.INTERNET_FLAG_SECURE;
			}

			// the default is to transmit cookies - if we don't want that, then add the flag that prevents it
			if (!mSendCookies)
			{
				internetFlags |= (uint)WinInetConstants.INTERNET_FLAG_NO_COOKIES;
			}

			if (mIgnoreSslCertificateNameMismatch)
			{
				internetFlags |= (uint)WinInetConstants.INTERNET_FLAG_IGNORE_CERT_CN_INVALID;
			}

			if (mIgnoreSslCertificateInvalidDate)
			{
				internetFlags |= (uint)WinInetConstants.INTERNET_FLAG_IGNORE_CERT_DATE_INVALID;
			}

			return internetFlags;
		}

		/// <summary>
		/// Adds request headers
		/// </summary>
		/// <param name="httpOpenRequestHandle">The HTTP request handle</param>
		private void AddRequestHeaders(IntPtr httpOpenRequestHandle)
		{
			foreach (string headerName in mRequestHeaders.Keys)
			{
				// Header names here are the lower-cased keys from AddRequestHeader, e.g.
				// "content-type: text/xml".
				string headerValue = headerName + ": " + mRequestHeaders[headerName];

				bool result = WinInet.HttpAddRequestHeaders(
					httpOpenRequestHandle,
					headerValue,
					(uint)headerValue.Length,
					(uint)WinInetRequestHeaderFlags.HTTP_ADDREQ_FLAG_ADD);

				if (false == result)
				{
					WinInet.ThrowSystemException("Failed to add request header " + headerValue);
				}
			}
		}

		/// <summary>
		/// Writes request info to log
		/// </summary>
		private void LogContents()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("UserAgent = {0} |", UserAgent);
			sb.AppendFormat(" MethodType = {0} |", HttpMethodType);
			sb.AppendFormat(" SendCookies = {0} |", SendCookies);
			sb.AppendFormat(" IgnoreSslCertificateNameMismatch = {0} |", IgnoreSslCertificateNameMismatch);
			sb.AppendFormat(" IgnoreSslCertificateInvalidDate = {0} |", IgnoreSslCertificateInvalidDate);
			sb.AppendFormat(" Timeout = {0} |", TimeoutInSeconds);

			if (mUploadContent != null)
				sb.AppendFormat(" Upload content length = {0} |", mUploadContent.Length);

			sb.AppendFormat(" Url = {0} |", Url);

			foreach (string headerName in mRequestHeaders)
			{
				sb.AppendFormat(" Request Header = {0} |",mRequestHeaders[headerName]);
			}


			mLog.Debug(sb.ToString());
		}

		/// <summary>
		/// Sends the request
		/// </summary>
		/// <param name="httpOpenRequestHandle">The request handle</param>
		/// <param name="retry">True if the caller should retry connection attempt</param>
		private void SendRequest(IntPtr httpOpenRequestHandle, out bool retry, out bool userCancelled)
		{
			try
			{
				retry = false;
				userCancelled = false;

				bool result = true;
				// A method that is neither GET nor POST sends nothing and leaves result true, so
				// no exception follows.
				if (mHttpMethodType == HttpMethod.kHttpGet)
				{
					result = WinInet.HttpSendRequest(
											httpOpenRequestHandle,
											null,		// headers
											0,			// headers length
											null,		// upload content
											0);			// upload content length
				}
				else if (mHttpMethodType == HttpMethod.kHttpPost)
				{
					// MethodType can be set to POST without UploadContent, in which case
					// mUploadContent is null here.
					result = WinInet.HttpSendRequest(
										httpOpenRequestHandle,
										null,			// headers
										0,				// headers length
										mUploadContent,	// upload content
										mUploadContent == null ? 0 : (uint)mUploadContent.Length);   // upload content length
				}

				if (false == result)
				{
					WinInet.ThrowSystemException("Failed to send request");
				}
			}
			catch (WinInetException wie)
			{
				// Once cancel is set, errors are rethrown without a dialog so Send's catch can
				// turn them into a cancellation.
				if (mCancelCalledEvent.WaitOne(0, true))
				{
					// don't bother asking the user if we're trying to cancel
					throw;	
				}

				// for certificate and redirect security errors, let the user decide whether to continue
				// if they do, set retry to true so the caller will retry the connection

				switch (wie.ErrorCode)
				{
					case 12037:	// ERROR_INTERNET_SEC_CERT_DATE_INVALID
					case 12038:	// ERROR_INTERNET_SEC_CERT_CN_INVALID
					case 12039:	// ERROR_INTERNET_HTTP_TO_HTTPS_ON_REDIR
					case 12040:	// ERROR_INTERNET_HTTPS_TO_HTTP_ON_REDIR
					case 12043:	// ERROR_INTERNET_POST_IS_NON_SECURE
					case 12044:	// ERROR_INTERNET_CLIENT_AUTH_CERT_NEEDED
					case 12045:	// ERROR_INTERNET_INVALID_CA
					{
						mLog.Warning(String.Format("Caught exception in SendRequest - seeing if user wants to continue anyway. Error = {0}", wie.ErrorCode));
						if (DisplayInternetErrorDialog(httpOpenRequestHandle, wie.ErrorCode, out userCancelled))
						{
							mLog.Debug("User says it's OK to retry request");

							// retry send and read
							retry = true;
						}
						else
						{
							// The dialog declined without a cancel, so the original WinInet error
							// is rethrown.
							if (userCancelled)
							{
								retry = false;
							}
							else
							{
								throw;
							}
						}

						break;
					}
					default:
					{
						throw;
					}
				}
			}
		}
		
		/// <summary>
		/// Reads the HTTP response
		/// </summary>
		/// <param name="httpOpenRequestHandle">The HTTP request handle</param>
		/// <param name="retry">True if the caller should retry connection attempt</param>
		private void ReadResponse(IntPtr httpOpenRequestHandle, out bool retry, out bool userCancelled)
		{
			retry = false;
			userCancelled = false;

			// Check the status code

			uint statusCode = 0;

			if (false == GetHttpQueryInfo(
				httpOpenRequestHandle,
				(uint)WinInetConstants.HTTP_QUERY_STATUS_CODE, ref statusCode))
			{
				WinInet.ThrowSystemException("Failed to get HTTP_QUERY_STATUS_CODE");
			}
			else if (statusCode == HttpErrors.HTTP_STATUS_DENIED ||
					 statusCode == HttpErrors.HTTP_STATUS_PROXY_AUTH_REQ)
			{
				mLog.Debug(String.Format("Http status code = {0}", statusCode));

				if (DisplayInternetErrorDialog(httpOpenRequestHandle, (uint)WinInetErrors.kInternetInCorrectPassword, out userCancelled))
				{
					// retry			
					retry = true;
					return;
				}
				else if (userCancelled)
				{
					return;
				}
			}
			else
			{
				mLog.Debug(String.Format("Http status code = {0}", statusCode));
			}

			// Get HTTP status message

			mResponseStatusMessage = HttpQueryStringInfo(
										httpOpenRequestHandle,
										(uint)WinInetConstants.HTTP_QUERY_STATUS_TEXT);
			mLog.Debug("Response status message = " + mResponseStatusMessage);

			// Statuses from 300 to 399 are only logged, and their body is still read as the
			// response.
			if (statusCode < 200 ||
				statusCode > 299)
			{
				if (statusCode >= 300 &&
					statusCode <= 399)
				{
					// simply a redirect, so do not throw an exception in this case

					StringBuilder sb = new StringBuilder();
					sb.Append("HTTP server returned an informational status code: ");
					sb.Append((short)statusCode);
					sb.Append(" Status text: ");
					sb.Append(mResponseStatusMessage);

					string msg = sb.ToString();
					mLog.Info(msg);
				}
				else
				{
					throw new HttpException(statusCode, mResponseStatusMessage);
				}
			}

			// get the content length
			uint res = 0;
			if (false == GetHttpQueryInfo(
								httpOpenRequestHandle,
								(uint)WinInetConstants.HTTP_QUERY_CONTENT_LENGTH,
								ref res))
			{
				// this isn't necessariliy a fatal error and may happen if there is no response body, which can happen
				// for status codes such as 204 - No content
				mResponseContentLength = -1;
			}
			else
			{
				mResponseContentLength = res;
			}

			// extract the response headers
			ParseResponseHeaders(httpOpenRequestHandle);

			// get the response data
			RetrieveResponseData(httpOpenRequestHandle);
		}

		/// <summary>
		/// Parses the response headers
		/// </summary>
		/// <param name="httpOpenRequestHandle">The HTTP request handle</param>
		private void ParseResponseHeaders(IntPtr httpOpenRequestHandle)
		{
			using (StringReader sr = new StringReader(HttpQueryStringInfo(httpOpenRequestHandle, (uint)WinInetConstants.HTTP_QUERY_RAW_HEADERS_CRLF)))
			{
				for (string line = sr.ReadLine(); line != null; line = sr.ReadLine())
				{
					// Only the first colon splits the line, so a value such as "Date: Mon, 10:00"
					// keeps its later colons; lines without a colon, like the status line, are
					// skipped.
					int i = line.IndexOf(":");
					if (i != -1)
					{
						if (i != line.Length)
						{
							string headerName = line.Substring(0, i);
							string headerValue = line.Substring(i+1, line.Length - (i+1));
							headerValue = headerValue.TrimStart(null);
							headerValue = headerValue.TrimEnd(null);
							mLog.Debug(headerName + "=" + headerValue);
							// Repeated response headers overwrite one another, so only the last
							// value of a name is kept.
							mResponseHeaders.Set(headerName.ToLower(), headerValue);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets HTTP header info
		/// </summary>
		/// <param name="httpOpenRequestHandle">The Http request handle</param>
		/// <param name="infoLevel">Info level</param>
		/// <param name="returnValue">Info level value</param>
		/// <returns>True if successfull</returns>
		private bool GetHttpQueryInfo(
							IntPtr httpOpenRequestHandle,
							uint infoLevel,
							ref uint returnValue)
		{
			// The number flag makes WinInet return the field as a 32-bit integer rather than as
			// text.
			infoLevel |= (uint)WinInetConstants.HTTP_QUERY_FLAG_NUMBER;

			uint bufferLength = (uint)Marshal.SizeOf(returnValue);
			uint bufferOut = 0;

			bool result = WinInet.HttpQueryInfoNumber(
							httpOpenRequestHandle,
							infoLevel,
							ref returnValue,
							ref bufferLength,
							ref bufferOut);

			// a response without the requested field is not an error
			if (!result)
			{
				int win32err = Marshal.GetLastWin32Error();

				// A missing field returns false without throwing, so callers can treat it as
				// absent; any other error throws.
				if (!(win32err == 12150 ||	// ERROR_HTTP_HEADER_NOT_FOUND
					win32err == 12028))		// ERROR_INTERNET_ITEM_NOT_FOUND
				{
					WinInet.ThrowSystemException(win32err, String.Format("Failed to query info for {0}", infoLevel));
				}
			}

			return result;
		}

		/// <summary>
		/// Retrieves HTTP response data
		/// </summary>
		/// <param name="httpOpenRequestHandle">The HTTP request handle</param>
		private void RetrieveResponseData(IntPtr httpOpenRequestHandle)
		{
			// download in chunks due to content length not always being available in responses (i.e. if you are proxying
			// a content-generating servlet from a web server

			byte[] bufferHolder = new byte[4096];

			using (MemoryStream memoryStream = new MemoryStream())
			{
				uint readBytes;

				do
				{
					// clear the temp buffer so that only what is read is written to memory in case it is less than
					// the buffer size used (0x1000)
					Array.Clear((Array)bufferHolder, 0, bufferHolder.Length);

					readBytes = (uint)bufferHolder.Length;
					bool readResult = WinInet.InternetReadFile(
						httpOpenRequestHandle,	// file handle
						bufferHolder,			// buffer
						(uint)bufferHolder.Length,		// bytes to read
						ref readBytes);			// bytes actually read

					if (false == readResult)
					{
						WinInet.ThrowSystemException("Failed to read internet file");
					}

					memoryStream.Write(bufferHolder, 0, (int)readBytes);

					mResponseBytesReceived += readBytes;
				}
				while (readBytes != 0);

				mResponseContent = memoryStream.ToArray();
			}

			// sanity - verify we got the same amount of data as was reported to be coming
			if (mResponseContentLength != -1 && mResponseContent.Length != mResponseContentLength)
			{
				throw new ContentLengthMismatchException("Content-Length Mismatch. 'Content-Length' header value: '" + mResponseContentLength + "' Actual bytes received: '" + mResponseContent.Length + "'");
			}
		}

		/// <summary>
		/// Displays the Internet error dialog
		/// </summary>
		/// <param name="httpOpenRequestHandle"></param>
		/// <param name="errorCode"></param>
		/// <param name="userCancelled"></param>
		/// <returns>True if the client should retry the connection attempt</returns>
		private bool DisplayInternetErrorDialog(
						IntPtr httpOpenRequestHandle,
						uint errorCode,
						out bool userCancelled)
		{
			mLog.Debug("Displaying InternetErrorDlg");

			uint dlgResult = WinInet.InternetErrorDlg(
									mParentWindow.Handle,
									httpOpenRequestHandle,
									errorCode,
									(uint)(WinInetFlags.FLAGS_ERROR_UI_FILTER_FOR_ERRORS |
											WinInetFlags.FLAGS_ERROR_UI_FLAGS_GENERATE_DATA |
											WinInetFlags.FLAGS_ERROR_UI_FLAGS_CHANGE_OPTIONS),
									IntPtr.Zero);
			
			// if user clicked "Retry" then retry connection
			// if user clicked "Cancel" then cancel connection

			userCancelled = false;

			switch (dlgResult)
			{
				case 0: // success
					mLog.Info("InternetErrorDlg result = ERROR_SUCCESS");

					// it returns 0 (i.e. Success) when we pass "No" to adjust security settings
					// for the 12014 error.  It doesn't return a distinct response
					// for this "No" answer, so if this is the 12014 error and we get this Success response,
					// assume we got a request of "No" and treat it as if the user Cancelled
					if (errorCode == 12014)
					{
						userCancelled = true;
						return false;
					}

					return true;
				case 1223:	// ERROR_CANCELLED
					mLog.Info("InternetErrorDlg result = ERROR_CANCELLED");
					userCancelled = true;
					return false;
				case 12032:	// retry (ERROR_INTERNET_FORCE_RETRY)
					mLog.Info("InternetErrorDlg result = ERROR_INTERNET_FORCE_RETRY");
					return true;
				case 6:	// ERROR_INVALID_HANDLE
					mLog.Info("InternetErrorDlg result = ERROR_INVALID_HANDLE");
					WinInet.ThrowSystemException(6, "InternetErrorDlg returned ERROR_INVALID_HANDLE");
					// Not reached at run time, since the call above throws; it is there because
					// the compiler needs every path to return.
					return false;
				default:
					mLog.Info("InternetErrorDlg result = " + dlgResult);
					return false;
			}
		}

		/// <summary>
		/// Queries for HTTP info
		/// </summary>
		/// <param name="httpOpenRequestHandle">The request handle</param>
		/// <param name="dwInfoLevel">The info level</param>
		/// <returns>The info level value</returns>
		private string HttpQueryStringInfo(IntPtr httpOpenRequestHandle, uint dwInfoLevel)
		{
			uint bufferLength = 0;
			// The first query uses a zero-length buffer only to learn the needed size through
			// bufferLength.
			byte[] lpBuffer = new byte[bufferLength];
			uint lpdwBufferLength = 0;
			if (false == WinInet.HttpQueryInfo(httpOpenRequestHandle, dwInfoLevel, lpBuffer, ref bufferLength, ref lpdwBufferLength))
			{
				// the first call reports the required buffer size with ERROR_INSUFFICIENT_BUFFER,
				// so allocate a buffer of that size and query again
				// http://support.microsoft.com/?scid=kb%3Ben-us%3B145588&x=15&y=18

				if (Marshal.GetLastWin32Error() == (int)SystemErrors.ERROR_INSUFFICIENT_BUFFER)
				{
					lpBuffer = new byte[bufferLength];

					if (WinInet.HttpQueryInfo(
									httpOpenRequestHandle,
									dwInfoLevel,
									lpBuffer,
									ref bufferLength,
									ref lpdwBufferLength))
					{
						string retVal;

						// On NT platforms the buffer holds UTF-16 text, two bytes per character;
						// elsewhere one byte per character.
						if (Environment.OSVersion.Platform == PlatformID.Win32NT)
						{
							retVal = Encoding.Unicode.GetString(lpBuffer);
						}
						else
						{
							retVal = Encoding.ASCII.GetString(lpBuffer);
						}

						// Only one trailing null character is removed from the text.
						if (retVal.EndsWith("\0"))
							retVal = retVal.Substring(0, retVal.Length-1);
						
						return retVal;
					}
				}
			}

			return "";
		}

		/// <summary>
		/// Called by WinInet when connection status changes.  See WinInet documentation for details on the parameters
		/// </summary>
		private void OnStatusCallback(
						IntPtr hInternet,
						IntPtr dwContext,
						uint dwInternetStatus,
						IntPtr lpvStatusInformation,
						uint dwStatusInformationLength)
		{
			string msg = "In progress";

			// get a copy of the running totals
			long bytesReceived = mResponseBytesReceived;
			long contentLength = mResponseContentLength;
			float percentComplete = (float)mPercentComplete;

			// calculate a % complete value
			float newPercentComplete = (float)mPercentComplete;

			// With a known length, 2048 of 4096 bytes gives 50%; without one, each callback adds
			// 0.3% up to a cap of 70%.
			if (contentLength > 0 && bytesReceived != 0)
			{
				// most widely applicable formula - calculate based on how many bytes have been written 
				// relative to how many to expect
				newPercentComplete = ((float)bytesReceived / (float)contentLength)*100;
			}
			else
			{
				// some requests won't return content-length in the headers - in this case, we just advance the progress
				// bar by .3% each time this method is called - without this, the user would see no change in
				// the progress bar until the file is downloaded.
				percentComplete += (float).3;

				if (percentComplete >= 70.0)
				{
					// progress bar should never reach 100% until we know we've got all the data
					percentComplete = (float)70.0;
				}
			}

			// Math.Max keeps the value from moving backwards between the two methods of
			// estimating.
			mPercentComplete = Math.Max(newPercentComplete, percentComplete);

			// safety - we can't exceed 100%!
			if (mPercentComplete > 100)
				mPercentComplete = 100;

			// this code logs the status

			StringBuilder sb = new StringBuilder();
			sb.Append(Url);
			sb.Append(" -- ");
			
			String keyText = "";
			InternetStatusHelper.ConvertStatus(dwInternetStatus, ref keyText, ref msg);

			sb.Append(keyText);
			mLog.Debug(sb.ToString());

			// fire a status event to subscribers
			bool cancel = false;
			FireStatusUpdateEvent(
				(ushort)mPercentComplete,
				bytesReceived,
				contentLength, 
				msg,
                out cancel);

			if (cancel)
			{
				// A subscriber's cancel request closes the session handle, which makes the blocked
				// WinInet call fail.
				Cancel();
			}
		}

		/// <summary>
		/// Private method for firing event and ignoring cancel flag
		/// </summary>
		/// <param name="percentComplete">Percent complete</param>
		/// <param name="bytesReceived">Bytes received</param>
		/// <param name="bytesExpected">Content length of response</param>
		/// <param name="statusMessage">Status message</param>
		private void FireStatusUpdateEvent(
							ushort percentComplete,
							long bytesReceived,
							long bytesExpected,
							string statusMessage)
		{
			bool cancel;
			FireStatusUpdateEvent(percentComplete, bytesReceived, bytesExpected, statusMessage, out cancel);
		}

		/// <summary>
		/// Fires the status update event to subscribers
		/// </summary>
		/// <param name="percentComplete">Percent complete</param>
		/// <param name="bytesReceived">Bytes received</param>
		/// <param name="bytesExpected">Content length of response</param>
		/// <param name="statusMessage">Status message</param>
		/// <param name="cancel">True if the subscribers have requested that the request is terminated</param>
		private void FireStatusUpdateEvent(
							ushort percentComplete,
							long bytesReceived,
							long bytesExpected,
							string statusMessage,
							out bool cancel)
		{
			if (OnStatusUpdateEvent != null)
			{
				OnStatusUpdateEvent(percentComplete, bytesReceived, bytesExpected, statusMessage, out cancel);
			} 
			else
			{
				cancel = false;
			}
		}

		/// <summary>
		/// Called by the callback method during WinInet calls.  Invoke this method if any abnormal condition occurs -
		/// such as user cancel, failure to write to a stream, etc.
		/// </summary>
		private void Cancel()
		{
			// if already cancelled, don't bother with this logic
			if (mCancelCalledEvent.WaitOne(0, true))
			{
				return;
			}
			
			// specify that cancel has been called
			mCancelCalledEvent.Set();

			// this next call will cause the blocked network call to issue an error (at whatever the
			// current point of execution is
			try
			{
				lock (this)
				{
					if (mInternetSessionHandle != IntPtr.Zero)
					{
						if (false == WinInet.InternetCloseHandle(mInternetSessionHandle))
						{
							WinInet.ThrowSystemException("Failed to close handle in cancel");
						}

						mInternetSessionHandle = IntPtr.Zero;
					}
				}
			}
			catch (Exception e)
			{
				// cancelling a request isn't neccessarily an error, so we don't bother reporting back to the caller
				mLog.Warning("Failed to cancel request", e);
			}
		}

		#endregion all else
	}
}
