/*
 * Holds named unsigned constants for the HTTP 4xx and 5xx status codes. They are typed as uint so
 * they compare directly with the status code that HttpClient reads back from the request handle as
 * a number.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.WinInet
{
	/// <summary>
	/// Http constants associated with error responses
	/// </summary>
	public sealed class HttpErrors
	{
		public const uint HTTP_STATUS_BAD_REQUEST = 400;
		/// <summary>
		/// HttpClient.ReadResponse checks this code and HTTP_STATUS_PROXY_AUTH_REQ. For either one
		/// it shows the credential dialog and retries the request instead of failing at once.
		/// </summary>
		public const uint HTTP_STATUS_DENIED = 401;
		public const uint HTTP_STATUS_PAYMENT_REQ = 402;
		public const uint HTTP_STATUS_FORBIDDEN = 403;
		public const uint HTTP_STATUS_NOT_FOUND = 404;
		public const uint HTTP_STATUS_BAD_METHOD = 405;
		public const uint HTTP_STATUS_NONE_ACCEPTABLE = 406;
		public const uint HTTP_STATUS_PROXY_AUTH_REQ = 407;
		public const uint HTTP_STATUS_REQUEST_TIMEOUT = 408;
		public const uint HTTP_STATUS_CONFLICT = 409;
		public const uint HTTP_STATUS_GONE = 410;
		public const uint HTTP_STATUS_LENGTH_REQUIRED = 411;
		public const uint HTTP_STATUS_PRECOND_FAILED = 412;
		public const uint HTTP_STATUS_REQUEST_TOO_LARGE = 413;
		public const uint HTTP_STATUS_URI_TOO_LONG = 414;
		public const uint HTTP_STATUS_UNSUPPORTED_MEDIA = 415;
		public const uint HTTP_STATUS_SERVER_ERROR = 500;
		public const uint HTTP_STATUS_NOT_SUPPORTED = 501;
		public const uint HTTP_STATUS_BAD_GATEWAY = 502;
		public const uint HTTP_STATUS_SERVICE_UNAVAIL = 503;
		public const uint HTTP_STATUS_GATEWAY_TIMEOUT = 504;
		public const uint HTTP_STATUS_VERSION_NOT_SUP = 505;
	}
}
