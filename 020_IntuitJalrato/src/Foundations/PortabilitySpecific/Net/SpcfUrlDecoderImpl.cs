/*
 * Decodes URL-encoded text through HttpUtility, accepting only the UTF-8 encoding and passing null
 * through as null.
 */
using Intuit.Jalrato.Foundations.Portability.Net;
using Intuit.Jalrato.Foundations.Portability.Text;
using System.Web;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Net
{
	/// <summary>
	/// ASP .NET implementation of URL decoder
	/// </summary>
	internal class SpcfUrlDecoderImpl : SpcfUrlDecoder
	{
		protected override string DoDecode(string encodedText, SpcfEncoding encoding)
		{
			if (encoding != SpcfEncoding.Utf8)
			{
				throw new Foundations.Portability.Text.SpcfUnsupportedEncodingException();
			}

			// Null input stays null; otherwise UTF-8 decoding turns "a+b" or "a%20b" into "a b".
			return encodedText != null ? System.Web.HttpUtility.UrlDecode(encodedText, System.Text.Encoding.UTF8) : null;
		}
	}
}
