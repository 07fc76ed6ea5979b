// Stand-in for the bridge to the web player platform's Java interview service (an outside host): the service is not here.
using Intuit.Dalvevik.Wte.Bridge.Interface;
using Intuit.Dalvevik.Wte.Bridge.Service;

namespace Intuit.Dalvevik.Wte.Bridge
{
    /// <summary>
    /// Settings of the bridge shared by every service it creates.
    /// </summary>
    public static class BridgeProperties
    {
        public static IBridgeLogger BridgeLogger { get; private set; }

        public static void SetBridgeLogger(IBridgeLogger logger)
        {
            BridgeLogger = logger;
        }
    }

    /// <summary>
    /// Creates the interview service over the Java runtime; with no runtime here the service it returns is
    /// never initialized.
    /// </summary>
    public class BridgeProviderFactory
    {
        public object GetServiceInstance(InterviewServiceProperties properties)
        {
            if (BridgeProperties.BridgeLogger != null)
            {
                BridgeProperties.BridgeLogger.Error("No Java runtime for the interview service");
            }

            return new InterviewServiceDesktop(properties);
        }
    }
}

namespace Intuit.Dalvevik.Wte.Bridge.Interface
{
    /// <summary>
    /// Where the bridge writes its log.
    /// </summary>
    public interface IBridgeLogger
    {
        void Debug(string message);

        void Error(string message);

        void Fatal(string message);

        void Info(string message);

        void Warn(string message);
    }
}

namespace Intuit.Dalvevik.Wte.Bridge.Service
{
    using com.intuit.sok.client.tke;

    /// <summary>
    /// What the interview service is started with: where its topics and log are, and the clients it calls
    /// back for calculations and saved interview data.
    /// </summary>
    public class InterviewServiceProperties
    {
        public string LocalTopicPath { get; private set; }

        public string LoggingLevel { get; private set; }

        public string LoggingPath { get; private set; }

        public bool SupportingDetailsFunctionalityEnabled { get; private set; }

        public bool TopicLazyLoadEnabled { get; private set; }

        public InterviewServiceTKEClient TKEClient { get; private set; }

        public InterviewServiceUeDataClient UeDataClient { get; private set; }

        public void SetLocalTopicPath(string path) { LocalTopicPath = path; }

        public void SetLoggingLevel(string level) { LoggingLevel = level; }

        public void SetLoggingPath(string path) { LoggingPath = path; }

        public void SetSupportingDetailsFunctionalityEnabled(bool enabled) { SupportingDetailsFunctionalityEnabled = enabled; }

        public void SetTopicLazyLoadEnabled(bool enabled) { TopicLazyLoadEnabled = enabled; }

        public void SetTKEClient(InterviewServiceTKEClient client) { TKEClient = client; }

        public void SetUeDataClient(InterviewServiceUeDataClient client) { UeDataClient = client; }
    }

    /// <summary>
    /// The Java interview service on the desktop; not initialized here, as there is no runtime to run it.
    /// </summary>
    public class InterviewServiceDesktop
    {
        public InterviewServiceDesktop(InterviewServiceProperties properties)
        {
            Properties = properties;
        }

        public InterviewServiceProperties Properties { get; private set; }

        public bool IsInitialized()
        {
            return false;
        }

        /// <summary>
        /// Answers a request of a topic's method; the service is not running, so with an error status.
        /// </summary>
        public string getJSONFromJava(string topic, string method, string requestJson)
        {
            return "{\"status\":\"error\",\"message\":\"The interview service is not initialized\"}";
        }
    }
}

namespace com.intuit.sok.client.tke
{
    /// <summary>
    /// One calculation request of the interview service to its host.
    /// </summary>
    public class TkeOrchestration
    {
        private readonly object myRequest;

        public TkeOrchestration(object request)
        {
            myRequest = request;
        }

        public object getRequest()
        {
            return myRequest;
        }
    }

    /// <summary>
    /// The host's side of the interview service's calculations.
    /// </summary>
    public abstract class InterviewServiceTKEClient
    {
        public abstract string doOrchestration(TkeOrchestration tkeOrchestration);
    }

    /// <summary>
    /// The host's side of the interview service's saved interview data.
    /// </summary>
    public abstract class InterviewServiceUeDataClient
    {
        public abstract string loadUeData();

        public abstract void saveUeData(string str);
    }
}
