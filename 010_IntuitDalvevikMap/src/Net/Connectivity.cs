/*
 * Checks whether an HTTP endpoint answers with status 200, and finds the machine's first IPv4
 * address. IsConnected starts an asynchronous request and blocks on a ManualResetEvent held in a
 * ConnectivityCheckRequestState. The response callback stores the response and sets that event in
 * a finally block. A one-shot thread-pool wait aborts the request once its Timeout elapses, which
 * makes the response callback run and release the caller. Failures at any step are logged and
 * reported as false rather than thrown.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.ComponentModel;

namespace Intuit.Dalvevik.Map.Net
{
    public class Connectivity
    {
        /// <summary>
        /// Default IP Address, If unable to get IP Address << 127.0.0.1 >>
        /// </summary>
        [Localizable(false)]
        private static string DEFAULT_IP_ADDRESS = "127.0.0.1";

        /// <summary>
        /// Connectivity check
        /// </summary>
        /// <returns>true if connected otherwise false</returns>
        public static bool IsConnected(Endpoint endpoint)
        {
            // This state object is what IsConnected and both callbacks share: the response
            // callback fills its response field and sets its event, and the timeout callback reads
            // its request.
            ConnectivityCheckRequestState connectivityCheckRequestState = new ConnectivityCheckRequestState();
            bool connectivityAvailable = false;
            try
            {
                // An endpoint the validator rejects returns false before any request exists, so
                // there is nothing to close.
                if (!WebResponse.ValidateEndpoint(endpoint))
                {
                    return false;
                }

                HttpWebRequest httpRequest = (HttpWebRequest)System.Net.WebRequest.Create(endpoint.Address);
                // The request is stored before BeginGetResponse so the response callback can call
                // EndGetResponse on it and the timeout callback can abort it.
                connectivityCheckRequestState.request = httpRequest;
                if (!WebResponse.InitializeWebRequest(httpRequest, endpoint, string.Empty))
                {
                    return false;
                }

                IAsyncResult asyncResult =
                    httpRequest.BeginGetResponse(
                        ConnectivityCheckGetResponseCallback,
                        connectivityCheckRequestState);
                // The wait fires once, either when the operation completes or after
                // request.Timeout milliseconds. Only the timed-out case aborts the request, which
                // ends the pending operation with an exception the response callback catches, so
                // allDone is still set and the wait below cannot hang.
                ThreadPool.RegisterWaitForSingleObject(
                    asyncResult.AsyncWaitHandle,
                    ConnectivityCheckTimeoutCallback,
                    connectivityCheckRequestState,
                    connectivityCheckRequestState.request.Timeout,
                    true);

                // wait for response
                connectivityCheckRequestState.allDone.WaitOne();

                // The response stays null when EndGetResponse threw, for example after an abort or
                // an error status, so those cases remain false.
                if (connectivityCheckRequestState.response != null)
                {
                    // Only status 200 counts as connected; any other status that still yields a
                    // response gives false.
                    connectivityAvailable =
                        connectivityCheckRequestState.response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (Exception ex)
            {
                // An exception thrown while creating or starting the request is logged and leaves
                // the result false.
                Logger.Instance().Error("Error checking connectivity", ex);
            }
            finally
            {
                // The response is closed here on every path, including when its status was not OK.
                if ((connectivityCheckRequestState != null) && (connectivityCheckRequestState.response != null))
                {
                    connectivityCheckRequestState.response.Close();
                }
            }

            return connectivityAvailable;
        }

        /// <summary>
        /// Gets the IP Address of the local system
        /// </summary>
        /// <returns>IP Address</returns>
        public static string GetIPAddress()
        {
            // Returns the first IPv4 entry in the order DNS lists the addresses; IPv6 entries are
            // skipped.
            try
            {
                string hostName = Dns.GetHostName();
                if (!string.IsNullOrEmpty(hostName))
                {
                    IPHostEntry entry = Dns.GetHostEntry(hostName);
                    if (entry != null)
                    {
                        IPAddress[] address = entry.AddressList;
                        if (address != null)
                        {
                            foreach (IPAddress ipAddress in address)
                            {
                                if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    return ipAddress.ToString();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Failed  to get the IP Address" + ex);
            }

            // Reached when the host name is empty, resolves to no IPv4 address, or lookup threw.
            return DEFAULT_IP_ADDRESS;
        }

        /// <summary>
        /// Contains the information about the HTTP request and response for connectivity check.
        /// </summary>
        private class ConnectivityCheckRequestState
        {
            /// <summary>
            /// Signaling event
            /// </summary>
            public ManualResetEvent allDone = new ManualResetEvent(false);

            /// <summary>
            /// Performs the webrequest on the specified URI.
            /// </summary>
            public HttpWebRequest request;

            /// <summary>
            /// Represents webrequest's http response.
            /// </summary>
            public HttpWebResponse response;
        }

        /// <summary>
        /// Callback for connectivity check's response
        /// </summary>
        /// <param name="ar">Asynchronous state</param>
        private static void ConnectivityCheckGetResponseCallback(
            IAsyncResult ar)
        {
            ConnectivityCheckRequestState request =
                ar.AsyncState as ConnectivityCheckRequestState;
            if (request != null)
            {
                try
                {
                    HttpWebRequest httpWebRequest = request.request;
                    // EndGetResponse throws on abort, network errors and error status codes, so
                    // response stays null in those cases.
                    request.response = httpWebRequest.EndGetResponse(ar) as HttpWebResponse;
                }
                catch (Exception ex)
                {
                    // A WebException may carry the server's error response; it is closed so its
                    // connection is released even though the result is discarded.
                    WebException webException = ex as WebException;
                    if ((webException != null) && (webException.Response != null))
                    {
                        webException.Response.Close();
                    }

                    Logger.Instance().Error("Error checking connectivity", ex);
                }
                finally
                {
                    // Setting the event in finally is what lets IsConnected wake up whether the
                    // call succeeded or failed.
                    if (request.allDone != null)
                    {
                        request.allDone.Set();
                    }
                }
            }
            else
            {
                Logger.Instance().Error("Error checking asynchronous connectivity");
            }
        }

        /// <summary>
        /// Aborts the request
        /// </summary>
        /// <param name="state">state</param>
        /// <param name="timedOut">timeout flag</param>
        private static void ConnectivityCheckTimeoutCallback(
            object state,
            bool timedOut)
        {
            // When the operation completes before the timeout, timedOut is false and nothing is
            // done.
            if (timedOut)
            {
                ConnectivityCheckRequestState request = state as ConnectivityCheckRequestState;
                if ((request != null) && (request.request != null))
                {
                    request.request.Abort();
                }
            }
        }
    }
}
