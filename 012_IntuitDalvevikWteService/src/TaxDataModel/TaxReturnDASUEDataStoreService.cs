namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    using System;
    using System.Xml.Linq;
    using System.Collections.Generic;
    using Map;
    using Map.Factory;
    using Map.Net;
    using Wte.Service.Authentication;
    using Wte.Service.CloudStore;
    using Wte.Service.Reporter;
    using Wte.Service.Fuego.Services.DAS;
    using System.Linq;

    /// <summary>
    /// Implements the methods that allows for DAS User Experience Cloud Service connection.
    /// </summary>
    internal class TaxReturnDASUEDataStoreService
    {
        /// <summary>
        /// Loads XML data representing a user experience section from tax return cloud using the data store API.
        /// </summary>
        /// <param name="taxReturnCloudID">Cloud tax return ID from IUserCredentials.</param>
        public void LoadData(string taxReturnCloudID)
        {
            // Every failure, including a failed request or resolve, is logged and reported in the
            // background rather than thrown, so callers never see an exception from this method.
            try
            {
                Logger.Instance().Info("Cloud.DASUEDataStoreService.LoadData.Start");
                var endpoint = DataStoreUtils.BuildRequestEndpointForUserExperience(ScopeType.Private, taxReturnCloudID, "GET");
                var response = Ioc.Resolve<IWebResponse>().GetResponse(endpoint);
                var responseXml = ParseLoadResponse(response);
                // The persisted data is always replaced, so an empty or unparseable response
                // clears it to an empty string rather than keeping the previous value.
                Wte.Service.Fuego.Services.DAS.DASUETaxReturnPersistentService.Instance.Data = responseXml;
                Logger.Instance().Info("Cloud.DASUEDataStoreService.LoadData.End");
                CloudStoreService.SendSimpleCloudMetrics("Cloud.UserExperience", "Load", this);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                this.SendProblemReporterInBackground(ex);
            }
        }
        
        /// <summary>
        /// Saves to cloud data from a tax return XML section.
        /// </summary>
        /// <param name="taxReturnCloudID">Cloud tax return ID from IUserCredentials.</param>
        public void SaveData(string taxReturnCloudID)
        {
            // Failures are swallowed here as in LoadData, so a failed save leaves no trace for the
            // caller beyond the log and background report.
            try
            {
                // No reason to save empty data to DAS and empty data might overwrite previous data, so check for empty.
                if (string.IsNullOrEmpty(Wte.Service.Fuego.Services.DAS.DASUETaxReturnPersistentService.Instance.Data))
                {
                    return;
                }

                Logger.Instance().Info("Cloud.DASUEDataStoreService.SaveData.Start");
                // The endpoint is built with the Public scope while LoadData and DeleteData use
                // Private; the request goes out with the persisted data as a UTF-8 body.
                var endpoint = DataStoreUtils.BuildRequestEndpointForUserExperience(ScopeType.Public, taxReturnCloudID, "PUT");
                var responseFromBudgetingService = Ioc.Resolve<IWebResponse>().GetPostResponse(endpoint, Wte.Service.Fuego.Services.DAS.DASUETaxReturnPersistentService.Instance.Data, System.Text.Encoding.UTF8);
                Logger.Instance().Info("Cloud.DASUEDataStoreService.SaveData.End");
                CloudStoreService.SendSimpleCloudMetrics("Cloud.UserExperience", "Save", this);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                this.SendProblemReporterInBackground(ex);
            }
        }

        /// <summary>
        /// Deletes tax return User Experience from the tax returns cloud service.
        /// </summary>
        /// <param name="taxReturnCloudID">Cloud tax return ID from IUserCredentials.</param>
        public void DeleteData(string taxReturnCloudID)
        {
            try
            {
                Logger.Instance().Info("Cloud.DASUEDataStoreService.DeleteData.Start");
                // The DELETE verb is passed to the endpoint builder, but the request itself is
                // sent through GetResponse, the same call LoadData uses.
                var endpoint = DataStoreUtils.BuildRequestEndpointForUserExperience(ScopeType.Private, taxReturnCloudID, "DELETE");
                var response = Ioc.Resolve<IWebResponse>().GetResponse(endpoint);
                Logger.Instance().Info("Cloud.DASUEDataStoreService.DeleteData.End");
                // The delete metric is sent only when the response yields a non-empty first child
                // under a "node" element.
                var responseXml = this.ParseLoadResponse(response);
                if (!string.IsNullOrEmpty(responseXml))
                {
                    CloudStoreService.SendSimpleCloudMetrics("Cloud.UserExperience", "Delete", this);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                this.SendProblemReporterInBackground(ex);
            }
        }

        /// <summary>
        /// Parses the load response.
        /// </summary>
        /// <param name="responseFromService">The response from the service.</param>
        /// <returns>Cloud user experience XML string.</returns>
        private string ParseLoadResponse(string responseFromService)
        {
            // Parse failures are caught inside this method, so callers get an empty string and
            // cannot tell a bad response from an empty one.
            var xmlCloudResponse = string.Empty;
            try
            {
                Logger.Instance().Info("Cloud.DASUEDataStoreService.ParseLoadResponse.Start");
                if (!string.IsNullOrEmpty(responseFromService))
                {
                    var xDoc = XDocument.Parse(responseFromService);

                    // Only the first child of the first "node" element is kept; for
                    // <r><node><ux/></node></r> the result is "<ux/>". A "node" with no children
                    // gives null and the empty result.
                    var xmlNode = (from item in xDoc.Descendants("node") select item.FirstNode).FirstOrDefault();
                    if (xmlNode != null)
                    {
                        xmlCloudResponse = xmlNode.ToString();
                    }
                }

                Logger.Instance().Info("Cloud.DASUEDataStoreService.ParseLoadResponse.End");
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                this.SendProblemReporterInBackground(ex);
            }
             
            return xmlCloudResponse;
        }

        /// <summary>
        /// Sends the problem reporter in background.
        /// </summary>
        /// <param name="ex">The exception from problem reporter.</param>
        private void SendProblemReporterInBackground(Exception ex)
        {
            // Each report is tagged as a background exception under the cloud problem-reporter
            // feature, and the same ID is also passed as the reporter ID.
            var decoration = new Dictionary<string, string> { { "BackgroundException", Boolean.TrueString }, { "Feature", DataStoreConstants.CloudProblemReporterID } };
            ProblemReporterService.Instance.SendReportInBackground(this, ex, DataStoreConstants.CloudProblemReporterID, decoration, false);
        }
    }
}
