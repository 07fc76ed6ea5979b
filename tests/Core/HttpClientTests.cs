/*
 * Checks the HTTP client from HttpClientFactory against EchoServer. Downloads report progress and
 * return the whole body, and posts come back echoed. A progress handler can cancel a download, an
 * error status becomes an HttpException, and DownloadXml rejects content that is not XML. xUnit
 * makes a new instance for each test, so each test gets its own server and client, and Dispose
 * stops the server.
 */
using System;
using System.Net;
using System.Text;
using Intuit.Jalrato.Map.Core.Net;
using LocalServers;
using Xunit;

namespace Tests.Core
{
    /// <summary>
    /// Downloads and posts through the client that HttpClientFactory hands out, against a local server.
    /// </summary>
    public class HttpClientTests : IDisposable
    {
        /// <summary>
        /// Echoes a POST body; answers GET with an XML document for *.xml, else with 4096 bytes.
        /// </summary>
        private class EchoServer : LocalHttpServer
        {
            protected override string Handle(HttpListenerRequest request, string body, out int status, out string contentType)
            {
                status = 200;
                contentType = "application/octet-stream";
                if (request.HttpMethod == "POST")
                    return body;
                // Any path ending in .xml gets a small XML document, and any other GET gets 4096 x
                // characters.
                return request.Url.AbsolutePath.EndsWith(".xml") ? "<?xml version=\"1.0\"?><a/>" : new string('x', 4096);
            }
        }

        private readonly EchoServer mServer = new EchoServer();
        /// <summary>
        /// A client per instance means handlers added to its progress event in one test do not
        /// carry into another.
        /// </summary>
        private readonly HttpClientBase mClient = new HttpClientFactory().CreateHttpClient("tests");

        public void Dispose()
        {
            mServer.Dispose();
        }

        [Fact]
        public void DownloadAndPostReturnTheWholeBody()
        {
            bool canceled;
            WebHeaderCollection headers;
            long lastReported = 0;
            // Keeps only the latest count, so 4096 shows the last report covered the whole body.
            mClient.CancelableDownloadProgressChanged += (s, e) => lastReported = e.BytesDownloaded;

            byte[] data = mClient.DownloadData(new Uri(mServer.BaseUrl + "file.bin"), out canceled, out headers);
            Assert.False(canceled);
            Assert.Equal(4096, data.Length);
            Assert.Equal(4096, lastReported);

            byte[] echoed = mClient.PostData(new Uri(mServer.BaseUrl + "post"), "text/plain", Encoding.UTF8.GetBytes("hello"), out canceled, out headers);
            Assert.Equal("hello", Encoding.UTF8.GetString(echoed));
        }

        [Fact]
        public void AHandlerCancelsTheDownloadAfterTheFirstChunk()
        {
            int events = 0;
            // Cancels in the first progress event; the download then stops, returns null and
            // raises no further events.
            mClient.CancelableDownloadProgressChanged += (s, e) => { events++; e.Cancel = true; };
            bool canceled;
            WebHeaderCollection headers;

            byte[] data = mClient.DownloadData(new Uri(mServer.BaseUrl + "file.bin"), out canceled, out headers);

            Assert.True(canceled);
            Assert.Null(data);
            Assert.Equal(1, events);
        }

        [Fact]
        public void AnErrorStatusBecomesAnHttpExceptionWithTheStatus()
        {
            // The server answers every request with 404, which the client turns into an
            // HttpException with NotFound and ProtocolError.
            mServer.FailWithStatus = 404;
            bool canceled;
            WebHeaderCollection headers;

            HttpException error = Assert.Throws<HttpException>(() => mClient.DownloadData(new Uri(mServer.BaseUrl + "missing"), out canceled, out headers));

            Assert.Equal(HttpStatusCode.NotFound, error.HttpStatusCode);
            Assert.Equal(WebExceptionStatus.ProtocolError, error.WebExceptionStatus);
        }

        [Fact]
        public void DownloadXmlRefusesContentThatIsNoXml()
        {
            bool canceled;
            WebHeaderCollection headers;

            Assert.Contains("<a/>", mClient.DownloadXml(new Uri(mServer.BaseUrl + "doc.xml"), out canceled, out headers));
            // The 4096 x characters are not XML, so DownloadXml throws UnexpectedContentException.
            Assert.Throws<UnexpectedContentException>(() => mClient.DownloadXml(new Uri(mServer.BaseUrl + "file.bin"), out canceled, out headers));
        }
    }
}
