/*
 * Holds IWebResponseHandler instances by string key; SendRequest uses the key to choose a handler.
 */
namespace Intuit.Dalvevik.Map.Net
{
    using Intuit.Dalvevik.Map;
	using Intuit.Dalvevik.Map.Logging;

    public interface IWebResponseManager
    {
        void AddHandler(string key, IWebResponseHandler handler);
        void ClearHandlers();
        void RemoveHandler(string key);
        string SendRequest(string key, Endpoint endPoint, string request);
    }
}
