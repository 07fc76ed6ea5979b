/*
 * Synchronous HTTP client in which each public transfer call resets shared per-request fields,
 * starts TransferData on a new thread and joins it at once, so the caller blocks until the
 * transfer ends. TransferData builds the request, sends a POST body when one is set, copies the
 * response in small chunks into the stream the public method prepared (memory or file), and raises
 * progress events whose handlers may cancel. Results come back through instance fields: mCanceled
 * is checked first, then mError is rethrown on the caller's thread, then headers and data are
 * returned. CanConnect is separate and runs on the calling thread.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

using Intuit.Dalvevik.Map.Net;
using Intuit.Jalrato.Map.Core.Tracing;

namespace Intuit.Jalrato.Map.Core.Net
{
	public class HttpClient : HttpClientBase
	{
		public HttpClient(String userAgent)
		{
			UserAgent = userAgent;
		}
		
		/// <summary>
		/// Raised on the transfer thread, not the caller's, once per received chunk and again after
		/// a complete download.
		/// </summary>
		public override event EventHandler<CancelableDownloadProgressChangedEventArgs> CancelableDownloadProgressChanged;

		/// <summary>Rate of the latest transfer in bytes per second; null until a transfer has received data.</summary>
		public static float? DownloadRateInBytesPerSecond { get; private set; }
		
		#region Method-Local instance

		// These variables are in the instance scope because all of them are
		// accessed in TransferData, which will run in a separate thread.
		// I don't want to implement a change lock mutex for access to these.
		private Uri mUri;
		private String mUploadContentType;
		private byte[] mUploadContent;
		private Thread mTransferDataThread;
		private HttpWebRequest mHttpWebRequest;
		private Stream mDownloadedContentStream;
		private WebHeaderCollection mResponseHeaders;
		/// <summary>
		/// Set from the progress handler's Cancel flag; the public methods test it before mError.
		/// </summary>
		private bool mCanceled;
		/// <summary>
		/// Any exception caught in TransferData lands here and is rethrown by the calling method
		/// after Join.
		/// </summary>
		private Exception mError;
		
		#endregion
		
		/// <summary>
		/// Called at the start of every transfer method; because all calls share these fields, an
		/// instance carries one request at a time.
		/// </summary>
		private void ResetRequest()
		{
			mUri = null;
			mUploadContentType = null;
			mUploadContent = null;
			mTransferDataThread = null;
			mHttpWebRequest = null;
			mDownloadedContentStream = null;
			mResponseHeaders = null;
			mCanceled = false;
			mError = null;
		}

		/// <summary>
		/// Throws ApplicationException when UserAgent is null; TransferData calls it before
		/// building the request.
		/// </summary>
		private void CheckUserAgent()
		{
			if (UserAgent == null)
				throw new ApplicationException("UserAgent not set.");
		}
		
		/// <summary>
		/// Connects to the specified URI and checks whether the server responds.
		/// If no response is received (no network, unreachable server), false is returned.
		/// An HTTP error response still counts as a successful connection.
		/// </summary>
		/// <returns>True or False based on connectivity to the URI</returns>
		public override bool CanConnect(Uri uri, int timeoutInMilliseconds)
		{
			bool canConnect = false;

            Stopwatch stopwatch = Stopwatch.StartNew();
			try
			{
				WebRequest request = WebRequest.Create(uri);
				request.Timeout = timeoutInMilliseconds;
				request.UseDefaultCredentials = true;
			    // Any response proves the server is reachable; the using block closes it at once.
			    using (request.GetResponse())
			    {
			        canConnect = true;
			    }
			}
			catch (WebException webException)
			{
			    // Closing the error response frees its connection.
			    if (webException.Response != null)
			        webException.Response.Close();
			    // ProtocolError means the server answered with an HTTP error status such as 404,
			    // which still proves it is reachable; other statuses, such as timeouts or name
			    // failures, count as no connection.
			    if (webException.Status == WebExceptionStatus.ProtocolError)
			    {
			        canConnect = true;
			    }
			    else
			    {
                    CoreTraceSource.Instance.Info("Unable to connect to server '" + uri.ToString() + "' Exception: '" + webException.ToString() + "'");
			    }
			}
			CoreTraceSource.Instance.Info("CanConnect=" + canConnect.ToString() + ", elapsed=" + stopwatch.ElapsedMilliseconds.ToString(NumberFormatInfo.InvariantInfo) + "ms" );

			return canConnect;
		}

		/// <summary>
        /// Downloads the content at the specified URI into a string.
		/// </summary>
		public override String DownloadXml(Uri uri, out bool canceled, out WebHeaderCollection responseHeaders)
		{
			// Clears state left by the previous call before any field is set for this one.
			ResetRequest();
			canceled = false;
			responseHeaders = null;

			mUri = uri;
			mDownloadedContentStream = new MemoryStream();
			// The using block disposes the buffer on every exit path, including cancel and
			// rethrow.
			using( mDownloadedContentStream )
			{
				mTransferDataThread = new Thread(TransferData);
				mTransferDataThread.Start();
				// Join makes the call synchronous; by this point TransferData has finished writing
				// every field read below.
				mTransferDataThread.Join();

				// Cancellation wins over any recorded error and returns null with canceled true,
				// leaving responseHeaders null.
				if (mCanceled)
				{
					canceled = true;
					return null;
				}

				if (mError != null)
					throw mError;

				if (mResponseHeaders != null)
					responseHeaders = mResponseHeaders;

				// MemoryStream.ToArray still works after Close, so the bytes remain available.
				mDownloadedContentStream.Close();
				byte[] downloadedContent = ((MemoryStream)mDownloadedContentStream).ToArray();
				// Decoding keeps a leading byte order mark as one character; the check below looks
				// for <?xml within the first 6 characters, so a BOM followed by <?xml passes, two
				// leading spaces fail, and content shorter than 6 characters throws
				// UnexpectedContentException.
				string xmlData = Encoding.UTF8.GetString(downloadedContent);
				// make sure content starts with an xml header
				if (xmlData.Length < 6 || !xmlData.Substring(0, 6).Contains("<?xml"))
					throw new UnexpectedContentException(uri);

				return xmlData;
			}
		}

		public override byte[] DownloadData(Uri uri, out bool canceled, out WebHeaderCollection responseHeaders)
		{
			// Same thread-and-join pattern as DownloadXml, returning the raw bytes without any
			// content check.
			ResetRequest();
			canceled = false;
			responseHeaders = null;

			mUri = uri;
			mDownloadedContentStream = new MemoryStream();
			using( mDownloadedContentStream )
			{
				mTransferDataThread = new Thread(TransferData);
				mTransferDataThread.Start();
				mTransferDataThread.Join();

				if (mCanceled)
				{
					canceled = true;
					return null;
				}

				if (mError != null)
					throw mError;

				if (mResponseHeaders != null)
					responseHeaders = mResponseHeaders;

				mDownloadedContentStream.Close();
				byte[] downloadedContent = ((MemoryStream)mDownloadedContentStream).ToArray();

                return downloadedContent;
			}

		}

		public override void DownloadFile(Uri uri, String fileName, out bool canceled)
		{
			ResetRequest();
			canceled = false;

			mUri = uri;
			// Creates the target folder when it is missing; File.Create then truncates any
			// existing file of that name.
			string directory = new FileInfo(fileName).DirectoryName;
			if (!Directory.Exists(directory))
				Directory.CreateDirectory(directory);
			mDownloadedContentStream = File.Create(fileName);
			// On cancel or error the using block closes the file, leaving on disk whatever bytes
			// arrived.
			using( mDownloadedContentStream )
			{
				mTransferDataThread = new Thread(TransferData);
				mTransferDataThread.Start();
				mTransferDataThread.Join();

				if (mCanceled)
				{
					canceled = true;
					return;
				}

				if (mError != null)
					throw mError;
			}
		}

		/// <summary>
		/// Post essential information in the request
		/// </summary>
		public override byte[] PostData(Uri uri, string contentType, byte[] data, out bool canceled, out WebHeaderCollection responseHeaders)
		{
			ResetRequest();
			canceled = false;
			responseHeaders = null;

			mUri = uri;
			mUploadContentType = contentType;
			// A non-null mUploadContent is what makes TransferData send a POST; an empty array
			// still posts with Content-Length 0.
			mUploadContent = data;

			mDownloadedContentStream = new MemoryStream();
			using( mDownloadedContentStream )
			{
				mTransferDataThread = new Thread(TransferData);
				mTransferDataThread.Start();
				mTransferDataThread.Join();

				if (mCanceled)
				{
					canceled = true;
					return null;
				}

				if (mError != null)
					throw mError;

				if (mResponseHeaders != null)
					responseHeaders = mResponseHeaders;

				mDownloadedContentStream.Close();
				byte[] downloadedContent = ((MemoryStream)mDownloadedContentStream).ToArray();

				return downloadedContent;
			}
		}

		private void TransferData()
		{
            CheckUserAgent();

            HttpWebResponse httpWebResponse = null;
			Stream responseStream = null;
			// Failures inside this try are stored in mError rather than thrown, since the caller
			// is waiting in Join on another thread.
			try
			{
                mHttpWebRequest = (HttpWebRequest)WebRequest.Create(mUri);
				mHttpWebRequest.UserAgent = UserAgent;

                if( Proxy != null )
                    mHttpWebRequest.Proxy = Proxy;

				// Credentials go onto mHttpWebRequest.Proxy, which is the request's default proxy
				// when no Proxy was assigned above.
				NetworkCredential proxyCredentials = ProxyCredentials.NetworkCredential;
				if( proxyCredentials != null )
				{
					CoreTraceSource.Instance.Info("Setting proxy credentials");
					mHttpWebRequest.Proxy.Credentials = proxyCredentials;
				}

				if (Headers != null)
					mHttpWebRequest.Headers.Add(Headers);
				// Timeout of 240000 ms (4 minutes) covers GetResponse and GetRequestStream;
				// ReadWriteTimeout of 200000 ms applies to each stream read and write.
				mHttpWebRequest.Timeout = 240000;
				mHttpWebRequest.ReadWriteTimeout = 200000;

			    if (EnableAkamaiDebugLogging)
			    {
			        mHttpWebRequest.Headers.Add(HttpRequestHeader.Pragma, "akamai-x-cache-on, akamai-x-cache-remote-on, akamai-x-check-cacheable, akamai-x-get-cache-key, akamai-x-get-extracted-values, akamai-x-get-nonces, akamai-x-get-ssl-client-session-id, akamai-x-get-true-cache-key, akamai-x-serial-no");
			    }

				if (mUploadContent != null)
				{
					mHttpWebRequest.Method = "POST";
					mHttpWebRequest.ContentType = mUploadContentType;
					mHttpWebRequest.ContentLength = mUploadContent.Length;
					using (Stream postStream = mHttpWebRequest.GetRequestStream())
					{
						postStream.Write(mUploadContent, 0, mUploadContent.Length);
					}
				}

				httpWebResponse = (HttpWebResponse)mHttpWebRequest.GetResponse();

			    if (LogResponseHeaders)
			    {
                    CoreTraceSource.Instance.Info("Response headers: '" + httpWebResponse.Headers + "'");
			    }

				mResponseHeaders = httpWebResponse.Headers;
				responseStream = httpWebResponse.GetResponseStream();
				Stopwatch transferStopwatch = Stopwatch.StartNew();

                // ContentLength is -1 when the server sends none, and the loop then reads 256-byte
                // chunks until Read returns 0. With a known length it reads at most what remains:
                // 600 bytes arrive as 256, 256 and 88, after which a remaining count of 0 ends the
                // loop without another Read.
                do
                {
					long bytesRemainingToReceive = httpWebResponse.ContentLength - mDownloadedContentStream.Length;
    	            if (httpWebResponse.ContentLength >= 0 && bytesRemainingToReceive <= 0)
        	        	break;

                    const int receiveLimitPerRead = 256;
    	            int bytesToRead = httpWebResponse.ContentLength >= 0 ? (int)Math.Min(receiveLimitPerRead, bytesRemainingToReceive) : receiveLimitPerRead;
                    byte[] bytes = new byte[bytesToRead];
					int bytesReceived = responseStream.Read(bytes, 0, bytes.Length);
					if (bytesReceived == 0)
						break;

					mDownloadedContentStream.Write(bytes, 0, bytesReceived);
					// The rate is total bytes over elapsed time: 5120 bytes after 40 ms gives
					// 128000 bytes per second; at 0 ms the update is skipped so no infinite rate
					// is stored.
					if (transferStopwatch.ElapsedMilliseconds > 0)
						DownloadRateInBytesPerSecond = mDownloadedContentStream.Length * 1000f / transferStopwatch.ElapsedMilliseconds;
					// A handler that sets Cancel ends the loop after this chunk.
					RaiseDownloadProgressChangedEvent(mDownloadedContentStream.Length, httpWebResponse.ContentLength, null, out mCanceled);
				} while (!mCanceled);

				if (mCanceled)
				{
					CoreTraceSource.Instance.Info("Download canceled");
					return;
				}

				// Checked only when the length is known: a body that ends early, say 400 of 600
				// bytes, raises ContentLengthMismatchException, which the generic catch stores in
				// mError.
				if (httpWebResponse.ContentLength >= 0 && mDownloadedContentStream.Length != httpWebResponse.ContentLength)
					throw new ContentLengthMismatchException(mUri, httpWebResponse.ContentLength, mDownloadedContentStream.Length);

				// The final event reports the completed total; its Cancel flag is also copied into
				// mCanceled, which the calling method checks before returning data.
				RaiseDownloadProgressChangedEvent(mDownloadedContentStream.Length, httpWebResponse.ContentLength, null, out mCanceled);
			}
			catch (WebException webEx)
			{
			    CoreTraceSource.Instance.Error(webEx);
			    // Wraps the failure with the URI and the proxy in use; the calling method rethrows
			    // it after Join.
			    mError = new HttpException(webEx.Message, webEx, mUri, mHttpWebRequest.Proxy);
			
			    if (webEx.Response != null && webEx.Response.Headers != null)
			    {
                    CoreTraceSource.Instance.Info("Response headers: '" + webEx.Response.Headers + "'");
			        mResponseHeaders = webEx.Response.Headers;
			    }
			    // Closing the error response releases its connection.
			    if (webEx.Response != null)
			        webEx.Response.Close();
			}
			catch (Exception ex)
			{
			    CoreTraceSource.Instance.Error(ex);
			    mError = ex;
			}
			finally
			{
			    // Closes the response and its stream on every path, including cancel.
			    if (httpWebResponse != null)
			    {
			        httpWebResponse.Close();
			        httpWebResponse = null;
			    }
			
			    if (responseStream != null)
			    {
			        responseStream.Close();
			        responseStream = null;
			    }
			}
		}

		private void RaiseDownloadProgressChangedEvent(long bytesDownloaded, long totalBytesToDownload, object userState, out bool canceled)
		{
		    // canceled starts false, so with no subscribers a transfer is never canceled.
		    canceled = false;
			if (CancelableDownloadProgressChanged == null)
				return;
			var args = new CancelableDownloadProgressChangedEventArgs(bytesDownloaded, totalBytesToDownload, userState);
			// Handlers run synchronously on the transfer thread; the last value written to
			// args.Cancel decides the result.
			CancelableDownloadProgressChanged(this, args);
			canceled = args.Cancel;
		}
	}
}
