/*
 * Posts an already generated gateway request body to a URL and hands back the raw response bytes,
 * so the transaction classes build and parse the XML while this class only moves bytes, always
 * labelled with the content type from GetRequestContentType.
 */
using Intuit.Jalrato.Map.Features.EntitlementClient.WinInet;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
    [ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class GatewayTransactionHelper
	{
		public static byte[] SendRequest(byte[] request, IntPtr parentWindowHandle, string gatewayUrl, out bool userCancelled)
		{
			HttpClient httpClient = null;

            // A zero handle picks the constructor without a parent window; any other handle is
            // passed on to the client.
            if (parentWindowHandle.Equals( IntPtr.Zero ) ) 
            {
                httpClient = new HttpClient();
            }
            else
            {
                httpClient = new HttpClient( parentWindowHandle);
            }
			httpClient.Url = gatewayUrl;
			httpClient.UploadContent = request;
			httpClient.ContentType = GetRequestContentType();
			httpClient.MethodType = HttpClient.HttpMethod.Post;

			// The cancel flag comes straight from Send, and ResponseContent is read from the
			// client only after Send returns.
			httpClient.Send(out userCancelled);
			
			return httpClient.ResponseContent;
		}

		public static string GetRequestContentType()
		{
			return "text/xml";
		}
	}
}
