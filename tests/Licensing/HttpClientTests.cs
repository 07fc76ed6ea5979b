/*
 * Tests the HttpClient from the WinInet namespace against a local GatewayServer. NewClient
 * prepares a client with a URL, a text/xml content type and a small XML body. Send posts that body
 * and fills ResponseContent and the response headers. Failures are reported in two ways: an HTTP
 * error status becomes an HttpException that carries the status, and a failed connection becomes a
 * WinInetException that carries its error code.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Intuit.Jalrato.Map.Features.EntitlementClient.WinInet;
using LicensingServers;
using Xunit;

namespace Tests.Licensing
{
    public class HttpClientTests
    {
        private static HttpClient NewClient(string url)
        {
            HttpClient client = new HttpClient(IntPtr.Zero);
            client.Url = url;
            client.ContentType = "text/xml";
            client.UploadContent = Encoding.UTF8.GetBytes("<GatewayRequest xmlns=\"urn:gateway\"><CheckEnablementRequest/></GatewayRequest>");
            return client;
        }

        [Fact]
        public void PostsTheRequestAndReadsTheAnswer()
        {
            using (GatewayServer server = new GatewayServer())
            {
                HttpClient client = NewClient(server.BaseUrl);
                bool cancelled;
                client.Send(out cancelled);

                Assert.False(cancelled);
                Assert.Contains("CheckEnablementRequest", server.LastRequest);
                Assert.Contains("<CheckEnablementResponse", Encoding.UTF8.GetString(client.ResponseContent));
                Assert.Equal("text/xml", client.GetResponseHeader("Content-Type"));
            }
        }

        [Fact]
        public void ServerErrorsAndUnreachableServersAreReported()
        {
            using (GatewayServer server = new GatewayServer())
            {
                // The server answers 503; StatusCode is unsigned, hence the 503u in the assertion.
                server.FailWithStatus = 503;
                bool cancelled;
                HttpException error = Assert.Throws<HttpException>(() => NewClient(server.BaseUrl).Send(out cancelled));
                Assert.Equal(503u, error.StatusCode);
            }

            // Binding to port 0 lets the OS pick a free port, and stopping the listener at once
            // leaves that port with nothing listening, so the connection attempt below fails.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int closedPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            WinInetException unreachable = Assert.Throws<WinInetException>(() =>
            {
                bool cancelled;
                NewClient("http://127.0.0.1:" + closedPort + "/gateway").Send(out cancelled);
            });
            Assert.Equal(12029u, unreachable.ErrorCode);
        }
    }
}
