using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Net;
using System;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Net
{
	/// <summary>
	/// <para>
	/// See SpcfUrl.
	/// </para>
	/// </summary>
	internal class SpcfUrlImpl : SpcfUrl
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SpcfUrlImpl() { }

		/// <summary>
		/// Cache URL to accelerate ToString() method. We need cache URL because always
		/// use string for parameter to constructors. Therefor, it will be the most
		/// efficent to cache the result passed to spec or constructor.
		/// </summary>
		private string mURL;

		/// <summary>
		/// Platform specific URL implementor.
		/// </summary>
		private UriBuilder mPlatformSpecific;

		/// <summary>
		/// <para>
		/// See SpcfUrl.
		/// </para>
		/// </summary>
		public string Spec
		{
			get
			{
				return ToString();
			}
			set
			{
				SpcfParamValidator.CheckIsNotNull(value, "spec");
				// && binds tighter than ||, so the length limit applies only to the "http"
				// comparison. "https" and "ftp" are rejected as a bare scheme at any length. All
				// comparisons ignore case.
				if (value.Length < 6 &&
					string.Compare(value, "http", true) == 0 ||
					string.Compare(value, "https", true) == 0 ||
					string.Compare(value, "ftp", true) == 0)
				{
					throw new SpcfMalformedUrlException();
				}

				try
				{
					// UriBuilder parses the text; a malformed value throws UriFormatException,
					// which is reported as SpcfMalformedUrlException.
					mPlatformSpecific = new UriBuilder(value);
					if (!IsProtocolSupported(mPlatformSpecific.Scheme))
					{
						throw new SpcfMalformedUrlException(mPlatformSpecific.Scheme + " is not supported.");
					}
					// The raw text is stored only after parsing and the scheme check pass, so
					// ToString returns exactly the text the caller gave.
					mURL = value;
				}
				catch (System.UriFormatException ex)
				{
					throw new SpcfMalformedUrlException(ex);
				}
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="spec">
		/// spec in string.
		/// </param>
		public SpcfUrlImpl(string spec)
		{
			// Runs the same validation as assigning Spec, so a bad string fails the constructor.
			Spec = spec;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="protocol">
		/// protocol of url.
		/// </param>
		/// <param name="host">
		/// host of url.
		/// </param>
		/// <param name="file">
		/// file of url.
		/// </param>
		public SpcfUrlImpl(string protocol, string host, string file) :
			this(protocol, host, -1, file)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="protocol">
		/// protocol of url.
		/// </param>
		/// <param name="host">
		/// host of url.
		/// </param>
		/// <param name="port">
		/// port of url.
		/// </param>
		/// <param name="file">
		/// file of url.
		/// </param>
		public SpcfUrlImpl(string protocol, string host, int port, string file)
		{
			try
			{
				SpcfParamValidator.CheckIsNotNullOrBlankString(protocol, "protocol");
				SpcfParamValidator.CheckIsNotNullOrBlankString(host, "host");
				SpcfParamValidator.CheckIsNotNull(file, "file");
			}
			catch (SpcfArgumentOutOfRangeException)
			{
				// A blank protocol or host is reported as a malformed URL and not as a range
				// error.
				throw new SpcfMalformedUrlException();
			}

			if (!IsProtocolSupported(protocol))
			{
				throw new SpcfMalformedUrlException(protocol + " is not supported.");
			}

			try
			{
				mPlatformSpecific = new UriBuilder(protocol, host, port, file);
				// The cached text here is UriBuilder's own rendering, which may differ in form
				// from the parts passed in.
				mURL = mPlatformSpecific.ToString();
			}
			catch (ArgumentOutOfRangeException ex)
			{
				throw new SpcfMalformedUrlException(ex);
			}
		}
		/// <summary>
		/// Uses the set of protocols we are supporting
		/// (currently limited to "http", "https", and "ftp")
		/// </summary>
		/// <param name="protocol"></param>
		/// <returns></returns>
		private bool IsProtocolSupported(string protocol)
		{
			bool retVal = false;
			if (protocol != null)
			{
				// The protocol is lower-cased first, so "HTTP" and "Ftp" are accepted.
				protocol = protocol.ToLower();
				if (protocol.CompareTo("http") == 0 ||
					protocol.CompareTo("https") == 0 ||
					protocol.CompareTo("ftp") == 0)
				{
					retVal = true;
				}
			}
			return retVal;
		}

		/// <summary>
		/// See SpcfUrl.
		/// </summary>
		public override string Query
		{
			get
			{
				AssertInit();
				String result = mPlatformSpecific.Query;

				// .Net returns "" instead of null when query does not exist
				// Also, query will include the leading '?' if it exists
				if (result != null)
				{
					if (result.Length == 0)
					{
						result = null;
					}
					else
					{
						// UriBuilder returns "" when there is no query and includes the leading
						// '?' when there is one. Empty becomes null and the '?' is stripped, so
						// "?a=1" gives "a=1".
						result = result.Substring(1); // strip leading '?'
					}
				}

				return SpcfUrlDecoder.Decode(result);
			}
		}

		/// <summary>
		/// See SpcfUrl.
		/// </summary>
		public override string Path
		{
			get
			{
				AssertInit();
				String result = mPlatformSpecific.Path;

				//FTP uses "/" to separate the filename from the directory path
				if (result != null && result.Length == 1 && result.Equals("/"))
				{
					result = "";
				}
				//FTP .NET has problems if you have a filename with a query "%3F"
				//This chops off the query if it contains it
				else if (mPlatformSpecific.Scheme == "ftp")
				{
					// The path is cut at an encoded '?' before decoding, so "/f%3Fx" gives "/f".
					int i = result.IndexOf("%3F");
					if (i >= 0)
					{
						result = result.Substring(0, i);
					}
				}
				return SpcfUrlDecoder.Decode(result);
			}
		}

		/// <summary>
		/// See SpcfUrl.
		/// </summary>
		public override string UserInfo
		{
			get
			{
				AssertInit();

				String result = mPlatformSpecific.Uri.UserInfo;

				// .Net returns "" instead of null if not exists
				if (result != null)
				{
					if (result.Length == 0)
					{
						result = null;
					}
				}

				return SpcfUrlDecoder.Decode(result);
			}
		}

		/// <summary>
		/// See SpcfUrl.
		/// </summary>
		public override string Authority
		{
			get
			{
				AssertInit();

				return SpcfUrlDecoder.Decode(mPlatformSpecific.Uri.Authority);
			}
		}

		/// <summary>
		/// See SpcfUrl.
		/// </summary>
		public override int Port
		{
			get
			{
				AssertInit();
				return mPlatformSpecific.Port;
			}
		}

		/// <summary>
		/// See SpcfUrl.
		/// </summary>
		public override int DefaultPort
		{
			get
			{
				int result = -1;
				// Protocol returns UriBuilder's scheme, which is compared case-sensitively here.
				// Any scheme other than these three gives -1.
				if (Protocol == "http")
				{
					result = 80;
				}
				else if (Protocol == "https")
				{
					result = 443;
				}
				else if (Protocol == "ftp")
				{
					result = 21;
				}
				return result;
			}
		}

		/// <summary>
		/// See SpcfUrl.
		/// </summary>
		public override string Protocol
		{
			get
			{
				AssertInit();
				return mPlatformSpecific.Scheme;
			}
		}

		/// <summary>
		/// See SpcfUrl.
		/// </summary>
		public override string Host
		{
			get
			{
				AssertInit();
				return SpcfUrlDecoder.Decode(mPlatformSpecific.Host);
			}
		}

		/// <summary>
		/// See SpcfUrl.
		/// </summary>
		public override string File
		{
			get
			{
				AssertInit();

				String result = mPlatformSpecific.Uri.PathAndQuery;
				//FTP uses "/" to separate the filename from the directory path
				if (result != null && result.Equals("/"))
				{
					result = "";
				}

				return SpcfUrlDecoder.Decode(result);
			}
		}

		/// <summary>
		/// See SpcfUrl.
		/// </summary>
		public override string Ref
		{
			get
			{
				AssertInit();

				String result = null;
				if (mPlatformSpecific.Fragment == null || mPlatformSpecific.Fragment.Length == 0)
				{
					result = null;
				}
				else
				{
					// The leading '#' is dropped; an empty or null fragment gives null.
					result = mPlatformSpecific.Fragment.Substring(1);
				}
				return SpcfUrlDecoder.Decode(result);
			}
		}

		/// <summary>
		/// Returns the Spec string for underlying platform specific object.
		/// </summary>
		/// <returns></returns>
		public string ToSpecific()
		{
			return mURL;
		}

		/// <summary>
		/// See SpcfUrl.
		/// </summary>
		public override String ToString()
		{
			return mURL;
		}

		/// <summary>
		/// Throws an illegal state exception if this URL has not been
		/// properly initialized.
		/// </summary>
		private void AssertInit()
		{
			// Only the parameterless constructor leaves this unset; any property needing the
			// parsed URL then throws SpcfIllegalStateException.
			if (mPlatformSpecific == null)
			{
				throw new SpcfIllegalStateException();
			}
		}
	}
}
