// Stand-in for the web player platform's service bus (an outside host): no service is reachable through it.
using Intuit.Dalvevik.ServiceBusWindows.Logging;

namespace Intuit.Dalvevik.ServiceBusWindows
{
    /// <summary>
    /// Routes requests to the platform's services by host name; none runs here, so a post is answered with
    /// status 503 and queued asynchronous requests never exist.
    /// </summary>
    public static class ServiceBus
    {
        private static ILogger sLogger;
        private static AsyncCallNotifierBase sNotifier;

        public static bool IsMultiThreadAllowed { get; set; }

        public static void SetLogger(ILogger logger)
        {
            sLogger = logger;
        }

        public static void RegisterAsyncCallNotifier(AsyncCallNotifierBase notifier)
        {
            sNotifier = notifier;
        }

        public static void UnregisterAsyncCallNotifier()
        {
            sNotifier = null;
        }

        /// <summary>
        /// Runs the next queued asynchronous request; false when none is left.
        /// </summary>
        public static bool ExecuteAsyncRequest()
        {
            return false;
        }

        /// <summary>
        /// Posts a request to the service at the host and returns its reply: code, headers and content as JSON.
        /// </summary>
        public static string SyncPost(string host, string headersJson, string requestJson, string body)
        {
            string message = "No service is reachable at " + host;
            if (sLogger != null)
            {
                sLogger.Error(message);
            }

            return "{\"code\":\"503\",\"headers\":{},\"content\":{\"status\":\"error\",\"message\":\"" + message + "\"}}";
        }
    }

    /// <summary>
    /// Told by the bus when an asynchronous request is waiting to be run.
    /// </summary>
    public abstract class AsyncCallNotifierBase
    {
        public abstract void notifyAsyncCallAvailable();
    }

    /// <summary>
    /// Waits for the reply to one asynchronous request.
    /// </summary>
    public class AsyncResponseHandler
    {
        private readonly System.Threading.ManualResetEvent myAnswered = new System.Threading.ManualResetEvent(false);

        public string AvailableResponse { get; private set; }

        /// <summary>
        /// Waits a moment for the reply; true once it is there.
        /// </summary>
        public bool WaitOne()
        {
            return myAnswered.WaitOne(100);
        }
    }

    /// <summary>
    /// Hands the experiments' state to the platform's services.
    /// </summary>
    public interface IABTestInfoProcessor
    {
    }

    /// <summary>
    /// The platform's processor of experiment information, one per process.
    /// </summary>
    public class FABTestInfoProcessor : IABTestInfoProcessor
    {
        private static readonly FABTestInfoProcessor sInstance = new FABTestInfoProcessor();

        public static FABTestInfoProcessor Instance()
        {
            return sInstance;
        }
    }
}

namespace Intuit.Dalvevik.ServiceBusWindows.Logging
{
    /// <summary>
    /// Where the bus writes its log.
    /// </summary>
    public interface ILogger
    {
        void Debug(object message);

        void Error(object message);

        void Fatal(object message);

        void Info(object message);

        void Trace(object message);

        void Warn(object message);
    }
}
