/*
 * Wraps a failed HTTP transfer. The constructor records the URL, the proxy chosen for it and, from
 * an inner WebException, its status, the HTTP status code and the realm of a Proxy-Authenticate
 * challenge. GetObjectData and the serialization constructor write and read all five values under
 * the same names, so they survive binary serialization.
 */
using System;
using System.Net;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Intuit.Jalrato.Map.Core.ExceptionHandling;

namespace Intuit.Jalrato.Map.Core.Net
{
	/// <summary>
	/// An HTTP transfer failure, with the facts of the request and of the WebException behind it.
	/// </summary>
	[Serializable]
	public class HttpException : MapArchitectureException
	{
		private Uri mUrl;
		private Uri mProxyUri;
		private string mProxyAuthenticationRealm;
		private HttpStatusCode? mHttpStatusCode;
		private WebExceptionStatus? mWebExceptionStatus;

		public HttpException()
		{
		}

		public HttpException(string message, Exception innerException, Uri url, IWebProxy proxy)
			: base(message, innerException)
		{
			mUrl = url;
			// Recorded only when both a proxy and a URL are given and the proxy does not bypass
			// the URL. Otherwise ProxyUri stays null.
			if (proxy != null && url != null && !proxy.IsBypassed(url))
				mProxyUri = proxy.GetProxy(url);

			WebException webException = innerException as WebException;
			if (webException != null)
			{
				mWebExceptionStatus = webException.Status;
				HttpWebResponse response = webException.Response as HttpWebResponse;
				// Failures that got no HTTP response leave this null, so the status code and realm
				// stay null too.
				if (response != null)
				{
					mHttpStatusCode = response.StatusCode;
					string authenticate = response.Headers[HttpResponseHeader.ProxyAuthenticate];
					if (authenticate != null)
					{
						// Takes the first realm, quoted or not. For example, Basic realm="Files"
						// gives Files, and realm=abc, x gives abc.
						Match match = Regex.Match(authenticate, "realm=\"?([^\",]*)\"?", RegexOptions.IgnoreCase);
						if (match.Success)
							mProxyAuthenticationRealm = match.Groups[1].Value;
					}
				}
			}
		}

		protected HttpException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The names must match those in GetObjectData. Renaming a key on one side alone makes
			// GetValue throw while deserializing.
			mUrl = (Uri)info.GetValue("mUrl", typeof(Uri));
			mProxyUri = (Uri)info.GetValue("mProxyUri", typeof(Uri));
			mProxyAuthenticationRealm = info.GetString("mProxyAuthenticationRealm");
			mHttpStatusCode = (HttpStatusCode?)info.GetValue("mHttpStatusCode", typeof(HttpStatusCode?));
			mWebExceptionStatus = (WebExceptionStatus?)info.GetValue("mWebExceptionStatus", typeof(WebExceptionStatus?));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("mUrl", mUrl);
			info.AddValue("mProxyUri", mProxyUri);
			info.AddValue("mProxyAuthenticationRealm", mProxyAuthenticationRealm);
			// The explicit nullable type lets a null status round-trip and matches the type asked
			// for when reading.
			info.AddValue("mHttpStatusCode", mHttpStatusCode, typeof(HttpStatusCode?));
			info.AddValue("mWebExceptionStatus", mWebExceptionStatus, typeof(WebExceptionStatus?));
			base.GetObjectData(info, context);
		}

		public Uri Url
		{
			get { return mUrl; }
		}

		public Uri ProxyUri
		{
			get { return mProxyUri; }
		}

		public string ProxyAuthenticationRealm
		{
			get { return mProxyAuthenticationRealm; }
		}

		/// <summary>
		/// Null when no HTTP response was received.
		/// </summary>
		public HttpStatusCode? HttpStatusCode
		{
			get { return mHttpStatusCode; }
		}

		public WebExceptionStatus? WebExceptionStatus
		{
			get { return mWebExceptionStatus; }
		}
	}
}
