// Stand-in for wininet.dll: session, connection and request handles over HttpWebRequest; errors go to the last Win32 error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace WinInetStandIn
{
    /// <summary>
    /// The status callback a session hands progress to (INTERNET_STATUS_CALLBACK).
    /// </summary>
    public delegate void InternetStatusCallback(IntPtr hInternet, IntPtr dwContext, uint dwInternetStatus,
        IntPtr lpvStatusInformation, uint dwStatusInformationLength);

    public static class WinInetDll
    {
        private const uint INTERNET_FLAG_SECURE = 0x00800000;
        private const uint HTTP_QUERY_FLAG_NUMBER = 0x20000000;
        private const uint HTTP_QUERY_CONTENT_LENGTH = 5;
        private const uint HTTP_QUERY_STATUS_CODE = 19;
        private const uint HTTP_QUERY_STATUS_TEXT = 20;
        private const uint HTTP_QUERY_RAW_HEADERS_CRLF = 22;
        private const uint INTERNET_OPTION_CONNECT_TIMEOUT = 2;
        private const uint INTERNET_OPTION_RECEIVE_TIMEOUT = 6;
        private const uint INTERNET_STATUS_SENDING_REQUEST = 30;
        private const uint INTERNET_STATUS_RESPONSE_RECEIVED = 41;
        private const int ERROR_INVALID_HANDLE = 6;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;
        private const int ERROR_CANCELLED = 1223;
        private const int ERROR_INTERNET_TIMEOUT = 12002;
        private const int ERROR_INTERNET_CANNOT_CONNECT = 12029;
        private const int ERROR_HTTP_HEADER_NOT_FOUND = 12150;

        private static readonly Dictionary<IntPtr, Handle> mHandles = new Dictionary<IntPtr, Handle>();
        private static int mNextHandle = 0x100;

        private class Handle
        {
            public Handle Parent;
            public string Agent;
            public InternetStatusCallback Callback;
            public string Host;
            public int Port;
            public string Verb;
            public string Path;
            public bool Secure;
            public IntPtr Context;
            public int TimeoutMilliseconds = 60000;
            public readonly List<string> Headers = new List<string>();
            public int StatusCode;
            public string StatusText;
            public string RawHeaders;
            public string ContentLength;
            public MemoryStream Body;
        }

        public static IntPtr GetDesktopWindow()
        {
            // User32's GetDesktopWindow gives the desktop's window handle; this stub always
            // returns IntPtr.Zero.
            return IntPtr.Zero;
        }

        public static uint InternetAttemptConnect(uint dwReserved)
        {
            // Always reports success (0) without trying to connect.
            return 0;
        }

        public static bool InternetGetConnectedStateEx(ref uint flags, StringBuilder connectionName, uint nameLength, uint reserved)
        {
            // Always reports a configured LAN connection, whatever the machine's real state;
            // nameLength is ignored.
            flags = 0x02 | 0x40; // INTERNET_CONNECTION_LAN | INTERNET_CONNECTION_CONFIGURED
            connectionName.Append("LAN");
            return true;
        }

        public static IntPtr InternetOpen(string agent, uint access, string proxy, string proxyBypass, uint flags)
        {
            // Access type, proxy settings and flags are ignored, and opening a session never
            // fails.
            return Add(new Handle { Agent = agent });
        }

        public static IntPtr InternetSetStatusCallback(IntPtr hInternet, InternetStatusCallback callback)
        {
            Handle session = Get(hInternet);
            if (session == null)
            {
                return IntPtr.Zero;
            }
            session.Callback = callback;
            // Wininet returns the previous callback on success and
            // INTERNET_INVALID_STATUS_CALLBACK on failure; this stub returns IntPtr.Zero either
            // way.
            return IntPtr.Zero;
        }

        public static IntPtr InternetConnect(IntPtr hSession, string serverName, ushort port, string userName,
            string password, uint service, uint flags, IntPtr context)
        {
            Handle session = Get(hSession);
            return session == null ? IntPtr.Zero : Add(new Handle { Parent = session, Host = serverName, Port = port, Context = context });
        }

        public static IntPtr HttpOpenRequest(IntPtr hConnect, string verb, string objectName, string version,
            string referer, string[] acceptTypes, uint flags, IntPtr context)
        {
            Handle connection = Get(hConnect);
            if (connection == null)
            {
                return IntPtr.Zero;
            }
            return Add(new Handle
            {
                Parent = connection, Verb = verb ?? "GET", Path = objectName, Context = context,
                Secure = (flags & INTERNET_FLAG_SECURE) != 0
            });
        }

        public static bool InternetSetOption(IntPtr hInternet, uint option, byte[] buffer, uint length)
        {
            // Any option on a valid handle is accepted and dropped.
            return Get(hInternet) != null;
        }

        public static bool InternetSetOptionNumber(IntPtr hInternet, uint option, ref uint value, uint length)
        {
            Handle handle = Get(hInternet);
            // Both timeouts set one value, and only on the handle given; HttpSendRequest reads it
            // from the request handle, so a timeout set on a session or connection handle has no
            // effect.
            if (handle != null && (option == INTERNET_OPTION_CONNECT_TIMEOUT || option == INTERNET_OPTION_RECEIVE_TIMEOUT) && value > 0)
            {
                handle.TimeoutMilliseconds = (int)Math.Min(value, int.MaxValue);
            }
            return handle != null;
        }

        public static bool HttpAddRequestHeaders(IntPtr hRequest, string headers, uint length, uint modifiers)
        {
            Handle request = Get(hRequest);
            if (request != null)
            {
                request.Headers.Add(headers);
            }
            return request != null;
        }

        public static bool HttpSendRequest(IntPtr hRequest, string headers, uint headersLength, byte[] optional, uint optionalLength)
        {
            Handle request = Get(hRequest);
            if (request == null)
            {
                return false;
            }
            Handle connection = request.Parent;
            Handle session = connection.Parent;
            // The headers argument is ignored, and the whole response is read before returning.
            Notify(session, request, INTERNET_STATUS_SENDING_REQUEST);
            try
            {
                UriBuilder uri = new UriBuilder(request.Secure ? "https" : "http", connection.Host, connection.Port);
                HttpWebRequest web = (HttpWebRequest)WebRequest.Create(uri.Uri.GetLeftPart(UriPartial.Authority) + request.Path);
                web.Method = request.Verb;
                web.UserAgent = session.Agent;
                web.Timeout = request.TimeoutMilliseconds;
                web.ReadWriteTimeout = request.TimeoutMilliseconds;
                web.AllowAutoRedirect = true;
                foreach (string header in request.Headers)
                {
                    int colon = header.IndexOf(':');
                    string name = header.Substring(0, colon).Trim();
                    string value = header.Substring(colon + 1).Trim();
                    if (string.Equals(name, "content-type", StringComparison.OrdinalIgnoreCase))
                    {
                        web.ContentType = value;
                    }
                    else
                    {
                        web.Headers[name] = value;
                    }
                }
                if (optional != null && optionalLength > 0)
                {
                    web.ContentLength = optionalLength;
                    using (Stream stream = web.GetRequestStream())
                    {
                        stream.Write(optional, 0, (int)optionalLength);
                    }
                }

                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)web.GetResponse();
                }
                catch (WebException e)
                {
                    // As in wininet, an HTTP error status still counts as a sent request; only a
                    // failure with no response returns false.
                    response = e.Response as HttpWebResponse;
                    if (response == null)
                    {
                        throw;
                    }
                }

                using (response)
                {
                    request.StatusCode = (int)response.StatusCode;
                    request.StatusText = response.StatusDescription;
                    request.ContentLength = response.Headers[HttpResponseHeader.ContentLength];
                    StringBuilder raw = new StringBuilder();
                    raw.AppendFormat("HTTP/{0} {1} {2}\r\n", response.ProtocolVersion, request.StatusCode, request.StatusText);
                    foreach (string name in response.Headers.AllKeys)
                    {
                        raw.AppendFormat("{0}: {1}\r\n", name, response.Headers[name]);
                    }
                    request.RawHeaders = raw.Append("\r\n").ToString();
                    request.Body = new MemoryStream();
                    using (Stream stream = response.GetResponseStream())
                    {
                        stream.CopyTo(request.Body);
                    }
                    request.Body.Position = 0;
                }
                Notify(session, request, INTERNET_STATUS_RESPONSE_RECEIVED);
                return true;
            }
            catch (WebException e)
            {
                // Any WebException other than a timeout is reported as
                // ERROR_INTERNET_CANNOT_CONNECT.
                SetLastError(e.Status == WebExceptionStatus.Timeout ? ERROR_INTERNET_TIMEOUT : ERROR_INTERNET_CANNOT_CONNECT);
                return false;
            }
        }

        public static bool HttpQueryInfo(IntPtr hRequest, uint infoLevel, byte[] buffer, ref uint bufferLength, ref uint index)
        {
            Handle request = Get(hRequest);
            if (request == null)
            {
                return false;
            }
            string text;
            switch (infoLevel)
            {
                case HTTP_QUERY_STATUS_TEXT: text = request.StatusText; break;
                case HTTP_QUERY_RAW_HEADERS_CRLF: text = request.RawHeaders; break;
                // Named headers and every other level fail with ERROR_HTTP_HEADER_NOT_FOUND, and
                // index is ignored.
                default: text = null; break;
            }
            if (text == null)
            {
                SetLastError(ERROR_HTTP_HEADER_NOT_FOUND);
                return false;
            }
            // Wide characters on NT, single bytes elsewhere, with a terminating null.
            Encoding encoding = Environment.OSVersion.Platform == PlatformID.Win32NT ? Encoding.Unicode : Encoding.ASCII;
            byte[] bytes = encoding.GetBytes(text + "\0");
            if (buffer == null || bufferLength < bytes.Length)
            {
                bufferLength = (uint)bytes.Length;
                SetLastError(ERROR_INSUFFICIENT_BUFFER);
                return false;
            }
            Array.Copy(bytes, buffer, bytes.Length);
            bufferLength = (uint)bytes.Length;
            return true;
        }

        public static bool HttpQueryInfoNumber(IntPtr hRequest, uint infoLevel, ref uint number, ref uint bufferLength, ref uint index)
        {
            Handle request = Get(hRequest);
            if (request == null)
            {
                return false;
            }
            uint value;
            // Only status code and content length are answered; bufferLength and index are
            // ignored.
            switch (infoLevel & ~HTTP_QUERY_FLAG_NUMBER)
            {
                case HTTP_QUERY_STATUS_CODE:
                    number = (uint)request.StatusCode;
                    return true;
                case HTTP_QUERY_CONTENT_LENGTH:
                    if (uint.TryParse(request.ContentLength, out value))
                    {
                        number = value;
                        return true;
                    }
                    break;
            }
            SetLastError(ERROR_HTTP_HEADER_NOT_FOUND);
            return false;
        }

        public static bool InternetReadFile(IntPtr hFile, byte[] buffer, uint numberOfBytesToRead, ref uint numberOfBytesRead)
        {
            Handle request = Get(hFile);
            if (request == null || request.Body == null)
            {
                return false;
            }
            // The body was buffered whole by HttpSendRequest, so reads never wait on the network.
            numberOfBytesRead = (uint)request.Body.Read(buffer, 0, (int)Math.Min(numberOfBytesToRead, (uint)buffer.Length));
            return true;
        }

        /// <summary>
        /// No dialog can be shown here: the user is taken to have cancelled it.
        /// </summary>
        public static uint InternetErrorDlg(IntPtr hWnd, IntPtr hRequest, uint error, uint flags, IntPtr data)
        {
            return Get(hRequest) == null ? (uint)ERROR_INVALID_HANDLE : (uint)ERROR_CANCELLED;
        }

        public static bool InternetCloseHandle(IntPtr hInternet)
        {
            lock (mHandles)
            {
                if (mHandles.Remove(hInternet))
                {
                    return true;
                }
            }
            SetLastError(ERROR_INVALID_HANDLE);
            return false;
        }

        private static IntPtr Add(Handle handle)
        {
            lock (mHandles)
            {
                IntPtr key = new IntPtr(mNextHandle++);
                mHandles[key] = handle;
                return key;
            }
        }

        private static Handle Get(IntPtr key)
        {
            lock (mHandles)
            {
                Handle handle;
                if (mHandles.TryGetValue(key, out handle))
                {
                    return handle;
                }
            }
            SetLastError(ERROR_INVALID_HANDLE);
            return null;
        }

        private static void Notify(Handle session, Handle request, uint status)
        {
            if (session.Callback != null && request.Context != IntPtr.Zero)
            {
                // Wininet passes the request's handle as hInternet; this stub passes IntPtr.Zero,
                // so requests can be told apart only by their context.
                session.Callback(IntPtr.Zero, request.Context, status, IntPtr.Zero, 0);
            }
        }

        /// <summary>
        /// Sets the error that Marshal.GetLastWin32Error returns next, as a failing wininet call does.
        /// </summary>
        private static void SetLastError(int error)
        {
            MethodInfo setter = typeof(Marshal).GetMethod("SetLastWin32Error", BindingFlags.NonPublic | BindingFlags.Static);
            if (setter != null)
            {
                setter.Invoke(null, new object[] { error });
            }
        }
    }
}
