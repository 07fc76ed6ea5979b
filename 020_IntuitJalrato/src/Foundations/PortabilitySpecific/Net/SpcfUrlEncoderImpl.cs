/*
 * URL-encodes text through HttpUtility as UTF-8, rejecting any other encoding with
 * SpcfUnsupportedEncodingException.
 */
using Intuit.Jalrato.Foundations.Portability.Net;
using Intuit.Jalrato.Foundations.Portability.Text;
using System.Web;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Net
{
	/// <summary>
	/// ASP .NET implementation of URL encoder
	/// </summary>
	internal class SpcfUrlEncoderImpl : SpcfUrlEncoder
	{
		protected override string DoEncode(string text, SpcfEncoding encoding)
		{
			if (encoding != SpcfEncoding.Utf8)
			{
				throw new SpcfUnsupportedEncodingException();
			}

			// Null input stays null rather than reaching HttpUtility; for example, "a b" encodes
			// to "a+b".
			return text != null ? System.Web.HttpUtility.UrlEncode(text, System.Text.Encoding.UTF8) : null;
		}
	}
}
