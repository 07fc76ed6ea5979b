/*
 * A named handler that sends a request string to an Endpoint and returns a string.
 */
namespace Intuit.Dalvevik.Map.Net
{
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Logging;
    using Intuit.Dalvevik.Map.Mediator;

    public interface IWebResponseHandler
    {
        string Name { get; }
        string SendRequest(Endpoint endPoint, string request);
    }
}
