/*
 * Turns a failed HTTP status into an exception. HttpClient.ReadResponse throws it for any status
 * code below 200 or above 399, including a 401 or 407 whose credential dialog was neither retried
 * nor cancelled. The constructor stores the numeric code and the server's reason text, looks up a
 * fixed description for the code, and derives HResult from the code. Message then joins all three
 * each time it is read. Callers can catch this one type and still branch on StatusCode.
 */
using System;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.WinInet
{
	/// <summary>
	/// Http error exception
	/// </summary>
	public sealed class HttpException : ApplicationException
	{
		/// <summary>
		/// These fields are assigned only in the constructor, and the class exposes getters only.
		/// An instance therefore keeps the values it was created with.
		/// </summary>
		private uint mStatusCode;
		private string mStatusResponseMessage;
		private string mStatusDescription;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="statusCode">The 400 or 500 status code</param>
		/// <param name="statusResponseMessage">The trailing text returned by the server in the HTTP response's status line</param>
		internal HttpException(uint statusCode, string statusResponseMessage)
		{
			HResult = CustomException.MakeHResult(
													1,	// severity: error
													7,	// facility
													(int)statusCode);

			mStatusCode = statusCode;
			// The description comes from the fixed table in MapStatusCodeToDescription and not
			// from the server. The same code always gives the same description, whatever reason
			// text the server sent.
			mStatusDescription = MapStatusCodeToDescription(statusCode);
			// This can be an empty string. HttpClient passes its ResponseStatusMessage, and
			// HttpQueryStringInfo returns an empty string when the status text query does not
			// succeed.
			mStatusResponseMessage = statusResponseMessage;
		}

		/// <summary>
		/// Gets the status code returned by the Web server
		/// </summary>
		public uint StatusCode
		{
			get { return mStatusCode; }
		}

		/// <summary>
		/// Gets the text sent following the HTTP response status line
		/// </summary>
		public string StatusResponseMessage
		{
			get { return mStatusResponseMessage; }
		}

		/// <summary>
		/// Gets the status code description
		/// </summary>
		public string StatusDescription
		{
			get { return mStatusDescription; }
		}

		/// <summary>
		/// Gets the exception message
		/// </summary>
		public override string Message
		{
			get
			{
				// The message is rebuilt on every read. For status 404 with reason text Not Found
				// it reads: HTTP status code: '404'. Description: 'The server has not found
				// anything matching the requested URI (Uniform Resource Identifier)'. Status
				// Response: 'Not Found'.
				string message = "HTTP status code: '" + StatusCode + "'. Description: '" + StatusDescription + "'."; 
				// The trailing Status Response part is left out when the reason text is null or
				// empty. A response with no reason phrase therefore ends after the description.
				if (StatusResponseMessage != null && StatusResponseMessage.Length > 0)
				{
					message += " Status Response: '" + StatusResponseMessage + "'.";
				}
				return message;
			}
		}
		/// <summary>
		/// Has cases for informational, success, redirect, client-error and server-error codes,
		/// plus 449. Codes without a case fall to the default and produce text naming the raw
		/// number. For example, 306 or 418 gives Unknown HTTP status code '306' or '418'. The table
		/// includes 1xx to 3xx entries, so it also returns text for codes that are not errors.
		/// </summary>
		private static string MapStatusCodeToDescription(uint statusCode)
		{
			switch (statusCode)
			{
				case 100: return "The request can be continued";
				case 101: return "The server has switched protocols in an upgrade header";

				case 200: return "The request completed successfully";
				case 201: return "The request has been fulfilled and resulted in the creation of a new resource";
				case 202: return "The request has been accepted for processing, but the processing has not been completed";
				case 203: return "The returned meta information in the entity-header is not the definitive set available from the origin server";
				case 204: return "The server has fulfilled the request, but there is no new information to send back";
				case 205: return "The request has been completed, and the client program should reset the document view that caused the request to be sent to allow the user to easily initiate another input action";
				case 206: return "The server has fulfilled the partial GET request for the resource";

				case 300: return "The server couldn't decide what to return";
				case 301: return "The requested resource has been assigned to a new permanent URI (Uniform Resource Identifier), and any future references to this resource should be done using one of the returned URI";
				case 302: return "The requested resource resides temporarily under a different URI (Uniform Resource Identifier)";
				case 303: return "The response to the request can be found under a different URI (Uniform Resource Identifier) and should be retrieved using a GET HTTP verb on that resource";
				case 304: return "The requested resource has not been modified.";
				case 305: return "The requested resource must be accessed through the proxy given by the location field";
				case 307: return "The redirected request keeps the same HTTP verb. HTTP/1.1 behavior";

				case 400: return "The request could not be processed by the server due to invalid syntax/format";
				case 401: return "The requested resource requires user authentication";
				case 402: return "Not currently implemented in the HTTP protocol";
				case 403: return "The server understood the request, but is refusing to fulfill it";
				case 404: return "The server has not found anything matching the requested URI (Uniform Resource Identifier)";
				case 405: return "The HTTP verb used is not allowed";
				case 406: return "No responses acceptable to the client were found";
				case 407: return "Proxy authentication required";
				case 408: return "The server timed out waiting for the request";
				case 409: return "The request could not be completed due to a conflict with the current state of the resource. The user should resubmit with more information";
				case 410: return "The requested resource is no longer available at the server, and no forwarding address is known";
				case 411: return "The server refuses to accept the request without a defined content length";
				case 412: return "The precondition given in one or more of the request header fields evaluated to false when it was tested on the server";
				case 413: return "The server is refusing to process a request because the request entity is larger than the server is willing or able to process";
				case 414: return "The server is refusing to service the request because the request URI (Uniform Resource Identifier) is longer than the server is willing to interpret";
				case 415: return "The server is refusing to service the request because the entity of the request is in a format not supported by the requested resource for the requested method";
				case 449: return "The request should be retried after doing the appropriate action";

				case 500: return "The server encountered an unexpected condition that prevented it from fulfilling the request";
				case 501: return "The server does not support the functionality required to fulfill the request";
				case 502: return "The server, while acting as a gateway or proxy, received an invalid response from the upstream server it accessed in attempting to fulfill the request";
				case 503: return "The service is temporarily overloaded";
				case 504: return "The request was timed out waiting for a gateway";
				case 505: return "The server does not support, or refuses to support, the HTTP protocol version that was used in the request message";

				default: return "Unknown HTTP status code '" + statusCode.ToString() + "'";
			}
		}
	}
}
