using System;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    /// <summary>
    /// Sends the user's feedback, with the engine's context, as JSON to the feedback endpoint of the
    /// product URL configuration ("Endpoint.Feedback"); feedback is supported when that endpoint is set.
    /// </summary>
    public class FeedbackService : IFeedbackService
    {
        private const string FeedbackEndpointKey = "Endpoint.Feedback";
        private const string SupportFeedbackUrlKey = "SupportFeedbackUrl";
        private static IFeedbackService myInstance;

        public static IFeedbackService Instance
        {
            get { return myInstance = myInstance ?? new FeedbackService(); }
            internal set { myInstance = value; }
        }

        /// <summary>
        /// Posts on a worker thread; the callback gets whether the endpoint answered.
        /// </summary>
        public void Submit(SubmitResultHandler callback, FeedbackUserData UserData, FeedbackEngineData EngineData)
        {
            Task.Run(() =>
            {
                bool success = false;
                try
                {
                    Endpoint endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, FeedbackEndpointKey);
                    IWebResponse webResponse = Ioc.TryResolve<IWebResponse>() ?? new WebResponse();
                    string body = JsonConvert.SerializeObject(new { User = UserData, Engine = EngineData });
                    success = endpoint != null && webResponse.GetPostResponse(endpoint, body, Encoding.UTF8) != null;
                }
                catch (Exception e)
                {
                    Logger.Instance().Error("FeedbackService.Submit failed: " + e.Message);
                }

                if (callback != null)
                {
                    callback(success);
                }
            });
        }

        public string SupportFeedbackURL()
        {
            return ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, SupportFeedbackUrlKey, string.Empty);
        }

        public bool FeedbackSupported()
        {
            return !string.IsNullOrEmpty(ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, FeedbackEndpointKey, string.Empty));
        }
    }

    /// <summary>
    /// Collects the engine's side of a feedback: the product edition and version, and the help
    /// screen the feedback was started from.
    /// </summary>
    public class FeedbackEngineService
    {
        public FeedbackEngineData CollectEngineServiceData(HelpContext helpContext)
        {
            var data = new FeedbackEngineData();
            data.EngineSku = ConfigManager.GetString(ConfigConst.ProductEntitlementAttributes, "Edition", string.Empty);
            data.EngineVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            if (helpContext != null)
            {
                data.ScreenId = helpContext.ScreenId ?? string.Empty;
                data.ScreenType = helpContext.ScreenType ?? string.Empty;
                data.ScreenTitle = helpContext.ScreenTitle ?? string.Empty;
                data.SearchString = helpContext.SearchString ?? string.Empty;
            }

            return data;
        }
    }
}
