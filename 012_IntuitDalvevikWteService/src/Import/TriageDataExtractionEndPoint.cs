/*
 * Uploads a PDF file to a configured extraction endpoint and returns either FormML XML or the
 * service's JSON error. It reads the endpoint from the URL config, where an experiment fallback
 * URL can replace the address, and reads the API key from WNTA config. It then adds tracing and
 * auth headers and posts the file through the resolved IWebResponse. A response that parses as XML
 * is stored as FormML; anything else is deserialized as JSON into the Error field. Null is
 * returned for a blank path, a missing endpoint or key, no web response, or an empty body.
 */
using System;
using System.Xml.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel.Config;
using System.Xml;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.URLFallback;

using Newtonsoft.Json;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    public static class TriageDataExtractionEndPoint
    {
        /// <summary>
        /// Name of the triage data extraction endpoint.
        /// </summary>
        ///
        private const string POST_EXTRACT_DATA_FROM_PDF_TO_FORMML_ENDPOINT = "Endpoint.ExtractDataFromPDFToFormML";

        /// <summary>
        /// TriageDataExtractionName of the auth key.
        /// </summary>
        ///
        private const string TRIAGE_DATA_EXTRACTION_AUTH_KEY = "TriageDataExtraction.AuthKey";


        private static Endpoint GetTriageDataExtractionEndPointFromConfig(string configString)
        {
            ILogger logger = Logger.Instance();
            logger.Info("TriageDataExtractionEndPoint::GetTriageDataExtractionEndPointFromConfig - Get TriageDataExtraction endpoint");
            string fallbackUrl=string.Empty;
            // A fallback URL replaces the configured address only when the experiment returns
            // something other than an empty string and the endpoint was found; a missing endpoint
            // is logged and returned as null.
            var endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, configString);
            // Get url from experiment
            fallbackUrl = URLFallbackExperiment.GetFallbackURL("ExtractDataFromPDFToFormML");
            if (fallbackUrl!=string.Empty && endpoint != null)
            {
                endpoint.Address = fallbackUrl;
            }
            if (endpoint == null)
            {
                logger.Error("TriageDataExtractionEndPoint::GetTriageDataExtractionEndPointFromConfig - Could not find TriageDataExtraction endpoint in UrlConfig ");
            }
            return endpoint;
        }

        private static string GetTriageDataExtractionFromWntaConfig(string configString)
        {
            ILogger logger = Logger.Instance();
            logger.Info("TriageDataExtractionEndPoint::GetTriageDataExtractionFromWntaConfig - Get TriageDataExtraction configuration");

            // The key is always read from TRIAGE_DATA_EXTRACTION_AUTH_KEY with an empty-string
            // default, so a missing key reaches the caller as empty, where the IsNullOrWhiteSpace
            // check stops the request.
            string triageDataExtractionAuthkey = ConfigManager.GetString(ConfigConst.WntaConfiguration, TRIAGE_DATA_EXTRACTION_AUTH_KEY,
            string.Empty);

            if (triageDataExtractionAuthkey == null)
            {
                logger.Error("TriageDataExtractionEndPoint::GetTriageDataExtractionFromWntaConfig - Could not find TriageDataExtraction configuration in WntaConfig ");
            }

            return triageDataExtractionAuthkey;
        }


        /// <summary>
        /// This method calls to FormML endpoint to extract PDF data 
        /// </summary>
        /// It also passes other request headers in request.
        /// <returns></returns>
        public static TriageDataExtractionResponse PostExtractDataFromPDFToFormML(string filePath)
        {
            TriageDataExtractionResponse triageDataExtractionResponse = null;
            IBaseImmutableConfiguration wnta = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
            // Read before the path check and later sent as the intuit_offeringid header.
            string offeringID = wnta.GetString(DataStoreConstants.OfferingIDKey);
            ILogger logger = Logger.Instance();
            logger.Info("TriageDataExtractionEndPoint::PostExtractDataFromPDFToFormML - Extract PDF data to FormML");

            if (string.IsNullOrWhiteSpace(filePath))
            {
                return null;
            }
                // get end point from urlConfig.
                var endpoint = GetTriageDataExtractionEndPointFromConfig(POST_EXTRACT_DATA_FROM_PDF_TO_FORMML_ENDPOINT);

                if (endpoint == null)
                {
                    return null;
                }

                // get end point authKey from wntaConfig.
                var triageDataExtractionAuthkey = GetTriageDataExtractionFromWntaConfig(TRIAGE_DATA_EXTRACTION_AUTH_KEY);

                if (string.IsNullOrWhiteSpace(triageDataExtractionAuthkey))
                {
                    return null;
                }

                // prepare custom headers to pass in request to FormAPI service.
                endpoint.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders()
                {
                    ContentType = "application/pdf"
                };
                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_country:US");
                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_locale:en_US");
                // The transaction id and request id get separate new GUIDs on each call.
                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_tid:" + Guid.NewGuid().ToString());
                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_requestid:" + Guid.NewGuid().ToString());
                // The service authenticates with the WNTA-configured API key instead of a bearer
                // token.
                endpoint.BasicHttpBinding.CustomHeadersList.Add("Authorization:Intuit_APIKey intuit_apikey=" + triageDataExtractionAuthkey);
                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_offeringid:" + offeringID);

                // get web response for request
                var webResponse = Ioc.Resolve<IWebResponse>();

                if (webResponse != null)
                {
                    var response = webResponse.GetFileResponse(endpoint, filePath, true, true);
                   
                    if (!String.IsNullOrEmpty(response))
                    {
                        try
                        {
                            // Parsing only tests that the body is well-formed XML; the raw string,
                            // not the parsed tree, is kept as FormML.
                            XElement root = XElement.Parse(response);
                            triageDataExtractionResponse = new TriageDataExtractionResponse();
                            triageDataExtractionResponse.FormML = response;
                            Logger.Instance().Info("TriageDataExtractionEndPoint::PostExtractDataFromPDFToFormML - Success");
                        }
                        catch (XmlException)
                        {
                            // A body that is not XML is read as a JSON error object; a service
                            // error message is logged at info level, and the response is returned
                            // with Error set.
                            triageDataExtractionResponse = JsonConvert.DeserializeObject<TriageDataExtractionResponse>(response);
                            if (triageDataExtractionResponse!=null && triageDataExtractionResponse.Error != null)
                            {
                                logger.Info("TriageDataExtractionEndPoint::PostExtractDataFromPDFToFormML - Error on PDF Extraction from Service" + triageDataExtractionResponse.Error.message);
                            }
                        }
                    }
                }
            return triageDataExtractionResponse;
        }
    }
     /// <summary>
     /// Error details that the extraction service returns as JSON under "error".
     /// </summary>
     public class Error
    {
       [JsonProperty("code")]
        public string code { get; set; }
        [JsonProperty("type")]
        public string type { get; set; }
        [JsonProperty("message")]
        public string message { get; set; }
    }
     /// <summary>
     /// Holds either FormML, which is set only when the XML path succeeds, or Error, which is
     /// filled from a JSON error body.
     /// </summary>
     public class TriageDataExtractionResponse
    {
        [JsonProperty("error")]
        public Error Error { get; set; }
        public string FormML { get; set; }
    }
}
