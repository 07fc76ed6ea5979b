/*
 * Sends HTTP requests built from Endpoint settings and returns the reply as text, a WebResult, an
 * HTTP status or a saved file. Nearly every public call goes through Send. Send validates the
 * endpoint, lets InitializeWebRequest apply the method, timeout, headers, user agent and proxy
 * credentials, writes an optional body and reads the reply. The Async variants run the synchronous
 * ones on the thread pool. DownloadFile builds its own request but uses the same
 * InitializeWebRequest.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Intuit.Dalvevik.Map.Net
{
    /// <summary>
    /// HTTP requests to configured endpoints: the endpoint's method, timeout, headers and custom
    /// "Name:Value" headers are applied, and the saved proxy credentials are offered to the
    /// proxy. Failures are logged and give null (or a WebResult with Success false) unless the
    /// caller asks for the exception.
    /// </summary>
    [System.ComponentModel.Localizable(false)]
    public class WebResponse : IWebResponse
    {
        /// <summary>
        /// Timeout in milliseconds when the endpoint gives none.
        /// </summary>
        public const int DefaultTimeout = 100000;

        /// <summary>
        /// Delegates to EndpointBuilder; Send also requires an absolute address.
        /// </summary>
        public static bool ValidateEndpoint(Endpoint endpoint)
        {
            return EndpointBuilder.ValidateEndpoint(endpoint);
        }

        /// <summary>
        /// Applies the endpoint's binding to the request; false when the endpoint has no HTTP
        /// binding.
        /// </summary>
        public static bool InitializeWebRequest(HttpWebRequest request, Endpoint endpoint, string userAgent)
        {
            BasicHttpBindingType binding = endpoint.BasicHttpBinding;
            if (binding == null)
            {
                return false;
            }

            request.Method = binding.Method;
            // Timeouts of zero or below fall back to DefaultTimeout, 100 seconds.
            request.Timeout = binding.Timeout > 0 ? binding.Timeout : DefaultTimeout;
            if (binding.Expect100ContinueSpecified)
            {
                request.ServicePoint.Expect100Continue = binding.Expect100Continue;
            }

            BasicHttpBindingTypeHeaders headers = binding.Headers;
            if (headers != null)
            {
                if (!string.IsNullOrEmpty(headers.Host)) request.Host = headers.Host;
                if (!string.IsNullOrEmpty(headers.Accept)) request.Accept = headers.Accept;
                if (!string.IsNullOrEmpty(headers.ContentType)) request.ContentType = headers.ContentType;
                // Send overwrites the ContentLength set here whenever it writes a body.
                if (headers.ContentLengthSpecified) request.ContentLength = headers.ContentLength;
                if (!string.IsNullOrEmpty(headers.Cookie)) request.Headers[HttpRequestHeader.Cookie] = headers.Cookie;
                if (!string.IsNullOrEmpty(headers.Expect)) request.Expect = headers.Expect;
                if (!string.IsNullOrEmpty(headers.UserAgent)) request.UserAgent = headers.UserAgent;
                if (!string.IsNullOrEmpty(headers.AcceptEncoding)) request.Headers[HttpRequestHeader.AcceptEncoding] = headers.AcceptEncoding;
            }

            if (binding.CustomHeadersList != null)
            {
                foreach (string header in binding.CustomHeadersList)
                {
                    // A header such as "X-Id: 7" gives name "X-Id" and value "7"; entries with no
                    // colon, or with the colon first, are skipped.
                    int colon = header.IndexOf(':');
                    if (colon > 0)
                    {
                        request.Headers[header.Substring(0, colon).Trim()] = header.Substring(colon + 1).Trim();
                    }
                }
            }

            // Applied after the endpoint headers, so a non-empty caller user agent wins over
            // headers.UserAgent.
            if (!string.IsNullOrEmpty(userAgent))
            {
                request.UserAgent = userAgent;
            }

            NetworkCredential proxyCredential = ProxyCredentials.NetworkCredential;
            // Credentials are attached only when the request has a proxy object.
            if (proxyCredential != null && request.Proxy != null)
            {
                request.Proxy.Credentials = proxyCredential;
            }

            return true;
        }

        public string GetResponse(Endpoint endPoint, bool throwExceptions = false, string userAgent = "")
        {
            // A failed request gives null here even when the server sent an error body; callers
            // that need the status use the WebResult methods.
            WebResult result = Send(endPoint, null, userAgent, throwExceptions);
            return result.Success ? result.Response : null;
        }

        public Task<string> GetResponseAsync(Endpoint endPoint)
        {
            // Always runs without rethrowing and with no user agent.
            return Task.Run(() => GetResponse(endPoint));
        }

        public Task<WebResult> GetDetailedResponseAsync(Endpoint endPoint)
        {
            // Returns the WebResult, so the status and error body survive a failure.
            return Task.Run(() => Send(endPoint, null, string.Empty, false));
        }

        public string GetPostResponse(Endpoint endpoint, string post, Encoding encoding)
        {
            WebResult result = GetPostResponseWithStatus(endpoint, post, encoding);
            return result.Success ? result.Response : null;
        }

        public WebResult GetPostResponseWithStatus(Endpoint endpoint, string post, Encoding encoding)
        {
            // A null encoding means UTF-8 and a null post means an empty body. Even an empty array
            // counts as a body, so Send still switches GET to POST and sends ContentLength 0.
            return Send(endpoint, (encoding ?? Encoding.UTF8).GetBytes(post ?? string.Empty), string.Empty, false);
        }

        public Task<string> GetPostResponseAsync(Endpoint endpoint, string post, Encoding encoding)
        {
            return Task.Run(() => GetPostResponse(endpoint, post, encoding));
        }

        public string GetPostResponseForReg(Endpoint endpoint, string post, Encoding encoding)
        {
            return GetPostResponse(endpoint, post, encoding);
        }

        /// <summary>
        /// Sends the file's bytes as the request body. A file at a shared location is read while
        /// other processes keep it open.
        /// </summary>
        public string GetFileResponse(Endpoint endpoint, string fileName, bool throwExceptions = false, bool fileAtSharedLocation = false)
        {
            byte[] body;
            try
            {
                // FileShare.ReadWrite lets the open succeed while other processes hold the file
                // open for writing; plain FileShare.Read fails in that case.
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, fileAtSharedLocation ? FileShare.ReadWrite : FileShare.Read))
                using (MemoryStream memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    body = memory.ToArray();
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error("WebResponse.GetFileResponse - cannot read " + fileName, e);
                if (throwExceptions)
                {
                    // throw; keeps the original exception and its stack trace.
                    throw;
                }

                return null;
            }

            WebResult result = Send(endpoint, body, string.Empty, throwExceptions);
            return result.Success ? result.Response : null;
        }

        public Task<string> GetFileResponseAsync(Endpoint endpoint, string fileName)
        {
            return Task.Run(() => GetFileResponse(endpoint, fileName));
        }

        /// <summary>
        /// Saves the response body to fileName; gives the HTTP status code, or null on failure.
        /// </summary>
        public int? DownloadFile(Endpoint endpoint, string fileName)
        {
            if (!ValidateEndpoint(endpoint))
            {
                return null;
            }

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(endpoint.Address);
                // An endpoint without an HTTP binding gives null before any network traffic.
                if (!InitializeWebRequest(request, endpoint, string.Empty))
                {
                    return null;
                }

                // GetResponse throws WebException for error statuses, so the file is created only
                // after a reply arrives, and the returned code is one it did not throw for.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream body = response.GetResponseStream())
                using (FileStream file = File.Create(fileName))
                {
                    // File.Create above has truncated any earlier file of this name, so the copy
                    // replaces it entirely.
                    body.CopyTo(file);
                    return (int)response.StatusCode;
                }
            }
            catch (Exception e)
            {
                // Every exception type is caught here, so unlike Send this method never rethrows.
                Logger.Instance().Error("WebResponse.DownloadFile - " + endpoint.Address, e);
                return null;
            }
        }

        public Task<int?> DownloadFileAsync(Endpoint endpoint, string fileName)
        {
            return Task.Run(() => DownloadFile(endpoint, fileName));
        }

        public bool IsConnected(Endpoint endpoint)
        {
            return Connectivity.IsConnected(endpoint);
        }

        private static WebResult Send(Endpoint endpoint, byte[] body, string userAgent, bool throwExceptions)
        {
            WebResult result = new WebResult();
            // The absolute-URI check means WebRequest.Create below gets an address it can parse.
            if (!ValidateEndpoint(endpoint) || !Uri.TryCreate(endpoint.Address, UriKind.Absolute, out _))
            {
                Logger.Instance().Error("WebResponse - invalid endpoint");
                if (throwExceptions)
                {
                    throw new ArgumentException("The endpoint is not valid.", "endpoint");
                }

                return result;
            }

            // Created outside the try so that the catch can pass request.Proxy to the
            // authentication check.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(endpoint.Address);
            try
            {
                // Only WebException is caught below. Exceptions of other types, such as an
                // ArgumentException from a rejected header value, reach the caller whatever
                // throwExceptions says.
                if (!InitializeWebRequest(request, endpoint, userAgent))
                {
                    return result;
                }

                if (body != null)
                {
                    // Only GET is switched, because a GET request cannot carry a body; other
                    // methods such as PUT keep their verb.
                    if (request.Method == "GET")
                    {
                        request.Method = "POST";
                    }

                    // ContentLength must be set before GetRequestStream is opened.
                    request.ContentLength = body.Length;
                    using (Stream requestStream = request.GetRequestStream())
                    {
                        requestStream.Write(body, 0, body.Length);
                    }
                }

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    result.Status = response.StatusCode;
                    result.Response = ReadBody(response);
                    result.Success = true;
                }
            }
            catch (WebException we)
            {
                // An HTTP error status arrives as a WebException whose Response carries the status
                // and body; timeouts and connection failures have none.
                HttpWebResponse response = we.Response as HttpWebResponse;
                if (response != null)
                {
                    result.Status = response.StatusCode;
                    result.Response = ReadBody(response);
                }

                // Success is not set on this path, so callers see the failure even when Status and
                // Response are filled.
                result.HasAuthError = result.ProxyData.IsAuthenticationRequired(we, request.Proxy, endpoint.Address);
                Logger.Instance().Error("WebResponse - request to " + endpoint.Address + " failed", we);
                if (throwExceptions)
                {
                    throw;
                }
            }

            return result;
        }

        private static string ReadBody(HttpWebResponse response)
        {
            // The body is always decoded as UTF-8, whatever charset the response declares.
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
