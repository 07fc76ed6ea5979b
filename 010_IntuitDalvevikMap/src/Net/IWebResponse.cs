/*
 * Request methods keyed by Endpoint: fetching, posting, file fetch and download, mostly in both
 * synchronous and Task-based forms, plus a connection check. Plain forms return the body string,
 * and WebResult forms return a richer result.
 */
namespace Intuit.Dalvevik.Map.Net
{
    using System.Text;
    using System.Threading.Tasks;

    public interface IWebResponse
    {
        /// <summary>
        /// Optional defaults are compiled into each call site and taken from the interface when
        /// called through it, so changing them requires rebuilding callers.
        /// </summary>
        string GetResponse(Endpoint endPoint, bool throwExceptions = false, string userAgent = "");

        Task<string> GetResponseAsync(Endpoint endPoint);

        Task<WebResult> GetDetailedResponseAsync(Endpoint endPoint);

        string GetPostResponse(Endpoint endpoint, string post, Encoding encoding);

        WebResult GetPostResponseWithStatus(Endpoint endpoint, string post, Encoding encoding);

        Task<string> GetPostResponseAsync(Endpoint endpoint, string post, Encoding encoding);

        string GetFileResponse(Endpoint endpoint, string fileName, bool throwExceptions = false, bool fileAtSharedLocation = false);

        Task<string> GetFileResponseAsync(Endpoint endpoint, string fileName);

        int? DownloadFile(Endpoint endpoint, string fileName);

        Task<int?> DownloadFileAsync(Endpoint endpoint, string fileName);

        bool IsConnected(Endpoint endpoint);

        string GetPostResponseForReg(Endpoint endpoint, string post, Encoding encoding);
    }
}
