/*
 * Starts a loopback HttpListener on a free port and checks that WebResponse posts to an endpoint
 * read from a freshly written settings file. The listener echoes each request's method, X-Client
 * header and body. A background thread serves requests until Dispose closes the listener, and a
 * request to /fail gets status 500. Each test writes its own urls.xml, so Dispose resets the
 * configuration singleton and deletes the temp folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Net;
using WebResponse = Intuit.Dalvevik.Map.Net.WebResponse;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// An endpoint read from configuration, and requests through WebResponse to a local listener
    /// that answers with what it received.
    /// </summary>
    public class WebResponseTests : IDisposable
    {
        private readonly string myDir = Path.Combine(Path.GetTempPath(), "map-net-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener myListener = new HttpListener();
        private readonly string myBaseUrl;

        public WebResponseTests()
        {
            // Binding to port 0 lets the system choose a free port. The probe is stopped so that
            // HttpListener can take that same port under its prefix.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            myBaseUrl = "http://127.0.0.1:" + port + "/";
            myListener.Prefixes.Add(myBaseUrl);
            myListener.Start();
            // As a background thread, the server blocked in GetContext does not keep the test
            // process alive.
            new Thread(Serve) { IsBackground = true }.Start();
            Directory.CreateDirectory(myDir);
        }

        public void Dispose()
        {
            myListener.Close();
            // Resets the configuration singleton so the next test reads its own settings files and
            // not these.
            BaseConfigurationManager.TestOnlyResetInstance();
            Directory.Delete(myDir, true);
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    // GetContext blocks until a request arrives. Once Dispose closes the listener,
                    // it throws and the catch below ends the thread.
                    HttpListenerContext context = myListener.GetContext();
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    context.Response.StatusCode = context.Request.Url.AbsolutePath == "/fail" ? 500 : 200;
                    // For example, a POST with header X-Client: map-tests and body "ping" is
                    // answered "POST map-tests ping", which is the value the first test expects.
                    byte[] answer = Encoding.UTF8.GetBytes(context.Request.HttpMethod + " " + context.Request.Headers["X-Client"] + " " + body);
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was closed.
            }
        }

        private Endpoint EndpointFromConfig(string path)
        {
            File.WriteAllText(Path.Combine(myDir, "urls.xml"),
                "<Urls><entry key='Svc'><Endpoint xmlns='http://Intuit.Dalvevik.Map.Net/Endpoint.xsd'><Address>" + myBaseUrl + path + "</Address>"
                + "<BasicHttpBinding><Method>POST</Method><CustomHeaders><Header>X-Client:map-tests</Header></CustomHeaders></BasicHttpBinding></Endpoint></entry></Urls>");
            // Points configuration at the temp folder with urls.xml loaded under the name Urls,
            // which EndpointFromConfig then searches for the entry keyed Svc.
            ConfigurationTests.UseMetaConfiguration(myDir, ConfigurationTests.XmlModule("Urls", "urls.xml"));
            return EndpointBuilder.EndpointFromConfig("Urls", "Svc");
        }

        [Fact]
        public void PostReachesTheConfiguredEndpointWithItsHeaders()
        {
            Endpoint endpoint = EndpointFromConfig("echo");

            Assert.Equal("POST map-tests ping", new WebResponse().GetPostResponse(endpoint, "ping", Encoding.UTF8));
        }

        [Fact]
        public void FailedRequestReportsItsStatus()
        {
            Endpoint endpoint = EndpointFromConfig("fail");

            WebResult result = new WebResponse().GetPostResponseWithStatus(endpoint, "ping", Encoding.UTF8);

            // The /fail path gets 500 from the listener, so the result reports failure and carries
            // that status.
            Assert.False(result.Success);
            Assert.Equal(HttpStatusCode.InternalServerError, result.Status);
            // GetPostResponse gives null for the same failing request and does not throw.
            Assert.Null(new WebResponse().GetPostResponse(endpoint, "ping", Encoding.UTF8));
            // An address the settings do not give leaves only the caller's query: it fails the same way.
            endpoint.Address = "?ein=123456789";
            // With only a query left as the address, the request still fails and again yields
            // null.
            Assert.Null(new WebResponse().GetPostResponse(endpoint, "ping", Encoding.UTF8));
        }
    }
}
