using System;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.Constants;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    /// <summary>
    /// The signed-in user's donations from the online donation tracker, as the import parses
    /// them.
    /// </summary>
    public class ImportIDOData
    {
        private const string IDOImportEndpoint = "Endpoint.IDOImport";

        /// <summary>
        /// The tracker's answer for the user, or empty when it can't be had.
        /// </summary>
        public string ImportFromIDO()
        {
            try
            {
                Endpoint endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, IDOImportEndpoint);
                IWebResponse webResponse = Ioc.TryResolve<IWebResponse>();
                IAuthentication authentication = Ioc.TryResolve<IAuthentication>();
                if (endpoint == null || webResponse == null || authentication == null)
                {
                    return string.Empty;
                }

                endpoint.BasicHttpBinding.CustomHeadersList.Add("Authorization:" + authentication.GetAuthHeader(ScopeType.Tax));
                return webResponse.GetResponse(endpoint, false, string.Empty) ?? string.Empty;
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(IDOConstants.LOGGER_TAG, "ImportFromIDO: " + ex.Message);
                return string.Empty;
            }
        }
    }
}
