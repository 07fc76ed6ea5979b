using System;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Fuego.Interfaces.Model;
using Intuit.Dalvevik.ServiceBusWindows;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.Exceptions;
using Intuit.Dalvevik.Wte.Service.Api.Contract;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Intuit.Dalvevik.Wte.Service.Fuego.Services
{
    public class HostedUXJobServiceProxy : IInterviewService
    {
        /// <summary>
        /// The my server URL
        /// </summary>
        private string myServerUrl;

        /// <summary>
        /// The my job service URL
        /// </summary>
        private string myJobServiceUrl = "http://interview-host.example/uxjob/consumertax/user/1234/interview/topic/{0}?seedData={1}";

        /// <summary>
        /// The my job service URL
        /// </summary>
        private string myJobServiceProfileUrl = "http://interview-host.example/uxjob/consumertax/users";

        /// <summary>
        /// The URL resource path
        /// </summary>
        private string myJobServiceUrlResource = "/consumertax/user/1/interview/topic/{0}";

        /// <summary>
        /// The back URL resource path
        /// </summary>
        private string myJobServiceBackURLResource = "/screens/{0}";

        /// <summary>
        /// Initializes a new instance of the <see cref="HostedUXJobServiceProxy"/> class.
        /// </summary>
        public HostedUXJobServiceProxy()
        {
        }


        /// <summary>
        /// Initializes the specified <paramref name="serverUrl"/>.
        /// </summary>
        /// <param name="serverUrl">Server URL</param>
        /// <returns>
        /// True if successful, otherwise false
        /// </returns>
        public bool Init(string serverUrl)
        {
            myServerUrl = serverUrl;
            // All three URL fields are overwritten with the same server URL. GetFlowDefinition
            // never reads them, since it builds only relative resource paths.
            myJobServiceUrl = serverUrl;
            myJobServiceProfileUrl = serverUrl;
            return true;
        }

        /// <summary>
        /// Gets the flow definition.
        /// </summary>
        /// <param name="request">Request</param>
        /// <returns>
        /// Flow definition
        /// </returns>
        public string GetFlowDefinition(FlowRequest request, string screenID)
        {
            Logger.Instance().Info("HostedUXJobServiceProxy.GetFlowDefinition: Enter");

            //
            // 11261 - back-end resiliency, validate service health before calling REST APIs.
            //
            if (!FuegoServicesManager.Instance.IsServiceHealthGood())
            {
                Logger.Instance().Error("HostedUXJobServiceProxy.GetFlowDefinition: Fuego Services are down");
                return String.Empty;
            }

            // url starts here
            string url;
            // With no ScreenID, the topic path is used. When ScreenID is set, the screens path is
            // built from the screenID argument, not from request.ScreenID.
            if (String.IsNullOrEmpty(request.ScreenID))
            {
                url = String.Format(this.myJobServiceUrlResource, request.Topic);
            }
            else
            {
                url = String.Format(this.myJobServiceBackURLResource, screenID);
            }

            // form querystring 
            Dictionary<string, string> urlDictionary = new Dictionary<string, string>();
            urlDictionary["path"] = url;

            if (!String.IsNullOrEmpty(request.OutCome))
            {
                urlDictionary["outcome"] = request.OutCome;
            }
            

            // The bus takes the path and the optional outcome as one JSON object, for example
            // {"path":"/screens/abc","outcome":"next"}.
            url = JsonConvert.SerializeObject(urlDictionary);

            string entityKeyID = $"\"Entity_key\" : \"{this.GetEntityKeyID()}\"";

            // Add entityKeyId to dataJson, form dataJson
            string dataJson = "{" + request.ContextJson + "," + request.DataJson + "," + entityKeyID + "}";

            Dictionary<string, string> postBodyDictionary = new Dictionary<string, string>();
            postBodyDictionary["Accept"]            = "application/json, text/plain, */*";
            postBodyDictionary["Content-Type"]      = "application/json;charset=UTF-8";

            var postBody = JsonConvert.SerializeObject(postBodyDictionary);

            string content = null;

            // A fresh GUID ties this request to its response handler on the shared bus.
            string requestId = Guid.NewGuid().ToString();

            using (var responseHandler = new AsyncResponseHandler(requestId))
            {
                // The handler is registered before the post so that a fast reply cannot arrive
                // with no one listening.
                ServiceBus.RegisterResponseHandler(requestId, responseHandler);
                var success = ServiceBus.AsyncPost("flow-service.example", postBody, url, dataJson, requestId);
                if (!success)
                {
                    return null;
                }

                // Blocks the calling thread until the bus delivers the response for this
                // requestId.
                content = ServiceBusAsyncCallProcessor.WaitForAsyncCallToComplete(responseHandler);
            }

            // A null content from the wait returns null before it reaches this deserialize.
            if (content == null)
            {
                return null;
            }

            var httpResponse = JsonConvert.DeserializeObject<HttpResponse>(content);

            // throw exception if there is an error from UX-Job
            if (httpResponse.Code != "200")
            {
                Logger.Instance().Error("HostedUXJobServiceProxy.GetFlowDefinition: UXJob returned error code" + httpResponse.Code);
                if (httpResponse.Content != null)
                {
                    Logger.Instance().Error("Content Message=" + httpResponse.Content.Message);
                    Logger.Instance().Error("Content StackTrace=" + (string.IsNullOrEmpty(httpResponse.Content.StackTrace) ? "No StackTrace" : httpResponse.Content.StackTrace));
                }
                //error message with more details
                string errorMessage = string.Format("Topic={0}, Message={1}, StackTrace={2}", request.Topic, 
                    httpResponse.Content != null? httpResponse.Content.Message : "Unknown Message", httpResponse.Content != null? httpResponse.Content.StackTrace : "Unknown StackTrace");
                FuegoServiceOperationException exception = FuegoServiceOperationException.BuildFuegoServiceOperationException(80004,
                                     errorMessage, "HostedUxJobServiceProxy", "GetFlowDefinition", this.GetType().ToString());
        
                throw exception;
            }

            if (content == null)
            {
                return null;
            }

            var json = JObject.Parse(content);

            if (json == null)
            {
                return null;
            }

            // Only the "content" node of the response envelope is returned to the player.
            var responseNode = json["content"];

            if (responseNode == null)
            {
                return null;
            }

            var response = responseNode.ToString();

            Logger.Instance().Info("HostedUXJobServiceProxy.GetFlowDefinition: Success Exit");

            //Invoke CompleteCalculations to update MVV which will cause the refund monitor to update with latest information. (0050416)
            ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
            if (taxDataModelService != null)
            {
                taxDataModelService.CompleteCalculations();
                Logger.Instance().Info("HostedUXJobServiceProxy.GetFlowDefinition: Called CompleteCalculations to refresh refund monitor");
            }

            return response;
        }

        /// <summary>
        /// Gets the active tax return ID.
        /// </summary>
        /// <returns>
        /// The tax return ID
        /// </returns>
        public string GetEntityKeyID()
        {
            ITaxDataModelService taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
            string taxReturnID = "xxxxxxxx";
            if (taxDataModelService != null)
            {
                // remove "{" and "}" and entityKeyId to dataJson, "Entity_key":Entity.TaxReturn.ProjectId
                taxReturnID = taxDataModelService.ActiveTaxReturnProject.Id;
                taxReturnID = taxReturnID.Replace("{", "");
                taxReturnID = taxReturnID.Replace("}", "");
            }
           
            return taxReturnID;
        }

        /// <summary>
        /// Gets the user profiles.
        /// </summary>
        /// <returns>
        /// Collection of profiles
        /// </returns>
        public IList<UserProfile> GetUserProfiles()
        {
            return new List<UserProfile>();
        }
    }
}
