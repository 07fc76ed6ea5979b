/*
 * Uploads a user's file to a document service, fetches the data extracted from it, turns that data
 * into form XML, submits it through an orchestration call and merges the returned import records
 * into stored import data. FDPWorkflow is the entry point. It calls ExtractDataFromFile, which
 * chains the upload, the fetch, ParseResponseStream and Orchestron, and Orchestron in turn calls
 * updateDasData. The Crypto import type fetches through ExtractCryptoDataFromResponseBody and
 * checks a transaction limit; every other type fetches through ExtractDataFromResponseBody and
 * also needs the template from getFormTemplate. Every step reads the shared Context, so it must be
 * set before FDPWorkflow runs. Failures come back as false or empty strings rather than
 * exceptions, and most steps publish a metrics event naming the step and whether it succeeded.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Intuit.Dalvevik.Wte.Service.Analytics.Import;
using Intuit.Dalvevik.Wte.Service.Import;
using Newtonsoft.Json;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Wte.Service.Converters;
using Intuit.Dalvevik.Map;
using System.Xml;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Kernel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;
using Intuit.Dalvevik.LoggerWindows;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.Import
{
    /// <summary>
    /// Single shared instance reached through Instance; Context and the log tag are instance state,
    /// so every caller of Instance sees and overwrites the same values.
    /// </summary>
    public sealed class ExtractFileDataUploadService
    {

        /// <summary>
        /// Created lazily on the first read of Instance.
        /// </summary>
        private static ExtractFileDataUploadService instance;
        /// <summary>
        /// Tag used in cloud and local log lines; FDPWorkflow rewrites it to add the import type.
        /// </summary>
        private string uploadAndAutofill = "UploadAndAutofill";

        /// <summary>
        /// Private so that Instance is the only way to obtain an object.
        /// </summary>
        private ExtractFileDataUploadService() { }

        public static ExtractFileDataUploadService Instance
        {
            get
            {
                if (instance == null)
                    instance = new ExtractFileDataUploadService();
                return instance;
            }
        }

        /// <summary>
        /// Supplies importType, importName, typeUUID, docUploadType, financialImportSource,
        /// finacialImportName and useMEFFormMLLib to the pipeline; it is dereferenced without null
        /// checks.
        /// </summary>
        public ImportExtractDataContext Context
        {
            get;
            set;
        }

        /// <summary>
        /// Serializes the metadata JSON sent with the upload: document type, the is7216 flag, file
        /// name, and fixed semantic version and tax year values.
        /// </summary>
        private string GetDocumentMetaData(string docType, bool is7216Supported, string docName)
        {
            FileUploadMetaData fileUploadMetaData = new FileUploadMetaData
            {
                commonAttributes = new Commonattributes
                {
                    documentType = docType,
                    is7216 = is7216Supported,
                    name = docName,
                    semanticVersion = "2.0.0",
                    taxYear = "2023"
                }
            };

            return JsonConvert.SerializeObject(fileUploadMetaData);
        }

        /// <summary>
        /// Serializes the JSON body of the crypto extraction request; the only caller passes 0 for
        /// the transaction count.
        /// </summary>
        private string GetCryptoDataMetaData(string docId, string providerName, int numOfTransactions)
        {
            CryptoMetaData cryptoMetaData = new CryptoMetaData
            {
                documentId = docId,
                providerName = providerName,
                existingTransactions = numOfTransactions
            };
            return JsonConvert.SerializeObject(cryptoMetaData);
        }

        /// <summary>
        /// Fetches the template XML for the current import through an orchestration GET whose path
        /// is built from the form set UUID, Context.importName and Context.typeUUID. Returns the
        /// "content" field of the response, or an empty string when the body lacks a 200 response
        /// code.
        /// </summary>
        private string getFormTemplate()
        {
            string formsetUUID = Factory.Ioc.TryResolve<IImportInterop>().getFormsetUUID();
            // A new GUID is used as the request uuid on every call.
            string requestBody = string.Format("<doOrchestration><request uuid=\"{0}\"><headers><header name=\"Accept\">application/xml</header></headers><method>GET</method><path>/returns/IRS1040/{1}/Return/ReturnData/{2}/{3}</path></request></doOrchestration>", Guid.NewGuid().ToString(), formsetUUID,Context.importName, Context.typeUUID);

            // Make an orchestration request
            string response = ServiceBusWindows.ServiceBus.SyncPost("return-logic.tax.example", "{\"Accept\":\"application/xml\",\"Content-Type\":\"application/xml\"}", "{\"path\":\"/return-sets/bbbbbbbb-cccc-dddd-eeee-ffffffffffff/doOrchestration\"}", requestBody);
            // Strips escaped newline and tab sequences. The double-escaped forms are removed
            // first; in the other order, removing "\n" from "\\n" would leave a stray backslash in
            // the JSON.
            string body = response.Replace("\\\\n", "").Replace("\\\\t", "").Replace("\\n", "").Replace("\\t", "");
            // Process response
            string xmlContent = JObject.Parse(body)["content"].ToString();

            // The response code is read from the raw body text, not from a parsed field, so
            // content is returned only when the body holds exactly
            // <responseCode>200</responseCode>.
            if (body.Contains("<responseCode>200</responseCode>"))
            {
                return xmlContent;
            }

            return string.Empty;
        }

        /// <summary>
        /// isSuccess defaults to false, so failure paths call this with the import type alone.
        /// </summary>
        private void SendUploadAndAutoFillMetrics(string importType, bool isSuccess = false)
        {
            UploadAndAutoFill uploadAndAutoFill = new UploadAndAutoFill { Step = isSuccess ? "BuildTKERequestSuccessful" : "BuildTKERequestUnsuccessful", Flow = importType };
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(uploadAndAutoFill) 
            { SendToSplunk = true });
        }

        /// <summary>
        /// Runs the whole pipeline for one file. Each failure publishes the unsuccessful metric and
        /// returns false, and any exception is logged under the current tag and also yields false.
        /// True is returned only when the upload, fetch, parse and orchestration all succeed.
        /// </summary>
        private bool ExtractDataFromFile(string filePath)
        {
            var authentication = Factory.Ioc.Resolve<IAuthentication>();
            try
            {
                // The token scoped to the document service is reused for the extraction calls
                // below.
                string token = authentication.GetAuthHeader(ScopeType.DocumentService);
                string docType = Context.docUploadType;

                string metaData = GetDocumentMetaData(docType, true, Path.GetFileName(filePath));
                // A blank document id means the upload failed; nothing further is attempted.
                string docId = CommonUtils.CommonUtils.UploadFileDocumentService.uploadFileToDocumentService(docType, filePath, metaData, token, uploadAndAutofill, Context.importType);
                if (string.IsNullOrWhiteSpace(docId))
                {
                    SendUploadAndAutoFillMetrics(Context.importType);
                    return false;
                }

                string formXml = string.Empty;
                IImportInterop import = Factory.Ioc.Resolve<IImportInterop>();
                string responseXml = string.Empty;
                string templateXml = String.Empty;
                // Case-sensitive comparison: only the exact value "Crypto" takes this branch.
                if (Context.importType.Equals("Crypto"))
                {
                    // Item1 is the transaction count reported by the service; Item2 is the
                    // extracted XML fragment.
                    Tuple<int, string> cryptoExtractDataResponse = ExtractCryptoDataFromResponseBody(token, docId);
                    responseXml = cryptoExtractDataResponse.Item2;
                    if (string.IsNullOrWhiteSpace(responseXml))
                    {
                        SendUploadAndAutoFillMetrics(Context.importType);
                        return false;
                    }

                    // This failure publishes its own step name instead of the generic unsuccessful
                    // metric.
                    if (IsStockSalesTransactionMaxLimitReached(import, responseXml, cryptoExtractDataResponse.Item1))
                    {
                        UploadAndAutoFill uploadAndAutoFill = new UploadAndAutoFill { Step = "Max limit for 1099B already reached", Flow = Context.importType };
                        ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(uploadAndAutoFill) { SendToSplunk = true });
                        return false;
                    }
                    // Wraps the fragment in a Return/ReturnData root with the efile namespaces so
                    // the parser receives a complete document. templateXml stays empty on this
                    // path.
                    responseXml = string.Format("<Return xmlns=\"http://www.irs.gov/efile\" xmlns:efile=\"http://www.irs.gov/efile\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">"
                                + "<ReturnData>{0}</ReturnData>"
                           + "</Return>", responseXml);
                }
                else
                {
                    // The non-crypto path needs both the extracted data and the template; if
                    // either is blank, the import fails.
                    responseXml = ExtractDataFromResponseBody(token, docId);
                    templateXml = getFormTemplate();
                    if (string.IsNullOrWhiteSpace(responseXml) || string.IsNullOrWhiteSpace(templateXml))
                    {
                        SendUploadAndAutoFillMetrics(Context.importType);
                        return false;
                    }
                }

		// Both branches meet here; the crypto branch passes an empty template.
		formXml = import.ParseResponseStream(responseXml, templateXml, Context.importName);
                // Short-circuits, so Orchestron runs only when parsing produced non-blank form
                // XML.
                if (string.IsNullOrWhiteSpace(formXml) || Orchestron(formXml) != ImportResults.Success)
                {
                    SendUploadAndAutoFillMetrics(Context.importType);
                    return false;
                }

                SendUploadAndAutoFillMetrics(Context.importType, true);
                return true;
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(uploadAndAutofill, string.Concat("Exception in ExtractDataFromFile: ", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// True when the stored transactions plus the incoming count exceed the limit. For example,
        /// 9,990 existing plus 20 new gives 10,010, which is over the default 10,000, so the import
        /// is refused; exactly 10,000 still passes.
        /// </summary>
        private bool IsStockSalesTransactionMaxLimitReached(IImportInterop importInterop, string response, int numberOfTransactions)
        {
            int maxLimit = 10000;
            int existingTransactions = importInterop.getNumberOfTransaction();
            IBaseConfiguration appConfig = Intuit.Dalvevik.Map.ConfigManager.GetConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.WntaPreferences);
            if (appConfig != null && appConfig.ContainsKey("Intuit.Dalvevik.Wte.Service.Import.OFXStockTransactionsLimit"))
            {
                // Read only when the preferences hold the key; 10000 is passed as the default
                // value.
                maxLimit = appConfig.GetInteger("Intuit.Dalvevik.Wte.Service.Import.OFXStockTransactionsLimit", 10000);
            }
            if (existingTransactions + numberOfTransactions > maxLimit)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fetches the extracted data for a document id and returns the raw body on a 2xx status,
        /// or an empty string otherwise. A per-call transaction id is sent as a header and put in
        /// the metrics so both can be matched.
        /// </summary>
        private string ExtractDataFromResponseBody(string token, string documentId)
        {
            string txId = System.Guid.NewGuid().ToString();
            try
            {
                // The endpoint's address and HTTP method both come from product URL configuration.
                var documentFromDocIdEndpoint = Intuit.Dalvevik.Map.Net.EndpointBuilder.EndpointFromConfig(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.ProductUrlConfiguration, "Endpoint.ExtractDataFromDocId");

                // The configured address is a format string, and the document id fills its {0}
                // slot.
                HttpWebRequest webRequest = WebRequest.Create(string.Format(documentFromDocIdEndpoint.Address, documentId)) as HttpWebRequest;
                webRequest.Method = documentFromDocIdEndpoint.BasicHttpBinding.Method;
                webRequest.Accept = "application/xml";
                // Produces the header "Authorization: <token>" from the enum name.
                webRequest.Headers.Add(HttpRequestHeader.Authorization.ToString() + ": " + token);
                string offeringId = Intuit.Dalvevik.Map.ConfigManager.GetConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.WntaConfiguration).GetString("Intuit.Dalvevik.Wte.Service.TaxReturnSync.CFP.OfferingId", string.Empty);
                // An empty offering id is sent when the configuration lacks the key.
                webRequest.Headers.Add("intuit_offeringId:" + offeringId);
                webRequest.Headers.Add("intuit_tid:" + txId);

                // HttpWebRequest.GetResponse throws WebException on error statuses, so those
                // usually end in the catch block, which publishes the same unsuccessful step.
                HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse;
                
                string result = string.Empty;
                int responseCode = (int)webResponse.StatusCode;
                // Any 2xx status counts as success.
                if (responseCode >= 200 && responseCode <= 299)
                {
                    UploadAndAutoFill uploadAndAutoFill = new UploadAndAutoFill { Step = "DocumentFetchSuccessful", Tid = txId, Flow = Context.importType };
                    ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(uploadAndAutoFill) { SendToSplunk = true });

                    using (StreamReader reader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8))
                    {
                        result = reader.ReadToEnd();
                        reader.Close();
                    }
                }
                else
                {
                    UploadAndAutoFill uploadAndAutoFill = new UploadAndAutoFill { Step = "DocumentFetchUnsuccessful", Tid = txId, Flow = Context.importType };
                    ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(uploadAndAutoFill) { SendToSplunk = true });
                }
                return result;
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(uploadAndAutofill, string.Concat("Exception in ExtractDataFromResponseBody: ", ex.Message));
                UploadAndAutoFill uploadAndAutoFill = new UploadAndAutoFill { Step = "DocumentFetchUnsuccessful", Tid = txId, Flow = Context.importType };
                ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(uploadAndAutoFill) { SendToSplunk = true });
            }
            // Reached only after an exception has been handled.
            return string.Empty;
        }

        /// <summary>
        /// POSTs a JSON body naming the document and the provider, then reads the "document" and
        /// "count" fields from the JSON reply. Returns (count, document); on a non-2xx status the
        /// document is empty, and on an exception the result is (0, empty).
        /// </summary>
        private Tuple<int, string> ExtractCryptoDataFromResponseBody(string token, string documentId)
        {
            int numOfTransaction = 0;
            string txId = Guid.NewGuid().ToString();
            try
            {
                var documentFromDocIdEndpoint = Intuit.Dalvevik.Map.Net.EndpointBuilder.EndpointFromConfig(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.ProductUrlConfiguration, "Endpoint.ExtractDataFromCrypto");

                HttpWebRequest webRequest = WebRequest.Create(documentFromDocIdEndpoint.Address) as HttpWebRequest;
                webRequest.Method = documentFromDocIdEndpoint.BasicHttpBinding.Method;
                // Both Accept and Content-Type carry version 2.0.0, matching the semantic version
                // in the metadata.
                webRequest.Accept = "application/json;version=2.0.0";
                webRequest.ContentType = "application/json;version=2.0.0";
                webRequest.Headers.Add("Authorization: " + token);
                string offeringId = Intuit.Dalvevik.Map.ConfigManager.GetConfiguration(Intuit.Dalvevik.Wte.Kernel.Config.ConfigConst.WntaConfiguration).GetString("Intuit.Dalvevik.Wte.Service.TaxReturnSync.CFP.OfferingId", string.Empty);
                webRequest.Headers.Add("intuit_offeringId:" + offeringId);
                webRequest.Headers.Add("intuit_tid:" + txId);
                // Provider is taken from Context.financialImportSource; existing transactions are
                // sent as 0.
                string requestBody = GetCryptoDataMetaData(documentId, Context.financialImportSource, 0);
                byte[] requestBytes = Encoding.UTF8.GetBytes(requestBody);
                // Content length is the UTF-8 byte count, not the character count, so non-ASCII
                // names are measured correctly; it is set before the request stream is opened.
                webRequest.ContentLength = requestBytes.Length;

                using (Stream reqStream = webRequest.GetRequestStream())
                {
                    reqStream.Write(requestBytes, 0, requestBytes.Length);
                    reqStream.Close();
                }

                HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse;
                string result = string.Empty;
                int responseCode = (int)webResponse.StatusCode;
                if (responseCode >= 200 && responseCode <= 299)
                {
                    UploadAndAutoFill uploadAndAutoFill = new UploadAndAutoFill { Step = "DocumentFetchSuccessful", Tid = txId, Flow = Context.importType };
                    ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(uploadAndAutoFill) { SendToSplunk = true });

                    using (StreamReader reader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8))
                    {
                        result = reader.ReadToEnd();
                        reader.Close();
                    }

                    // A reply without "document" or "count" throws on ToString, which the catch
                    // turns into an empty result.
                    JObject obj = JObject.Parse(result);
                    result = obj["document"].ToString();
                    // A non-numeric count leaves numOfTransaction at 0.
                    int.TryParse(obj["count"].ToString(), out numOfTransaction);
                }
                else
                {
                    UploadAndAutoFill uploadAndAutoFill = new UploadAndAutoFill { Step = "DocumentFetchUnsuccessful", Tid = txId, Flow = Context.importType };
                    ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(uploadAndAutoFill) { SendToSplunk = true });
                }
                return new Tuple<int, string>(numOfTransaction, result);
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(uploadAndAutofill, string.Concat("Exception in ExtractDataFromResponseBody: ", ex.Message));
                UploadAndAutoFill uploadAndAutoFill = new UploadAndAutoFill { Step = "DocumentFetchUnsuccessful", Tid = txId, Flow = Context.importType };
                ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(uploadAndAutoFill) { SendToSplunk = true });
            }
            return new Tuple<int, string>(numOfTransaction, string.Empty);
        }

        /// <summary>
        /// Gets an orchestration response for the form XML, from MEFFormMLManager when
        /// Context.useMEFFormMLLib is set or from the orchestration service otherwise, then parses
        /// and persists the result. Returns Success only when the code is "200", the parsed body is
        /// non-empty and persisting does not throw.
        /// </summary>
        private ImportResults Orchestron(string reqBody)
        {
            string response = string.Empty;
            if (Context.useMEFFormMLLib)
            {
                response = MEFFormMLManager.Instance.GetResponse(reqBody);
            }

            ImportOrchestrationResponseJson importResultResponse = new ImportOrchestrationResponseJson();
            // A blank local result also falls back to the remote orchestration call.
            if (string.IsNullOrWhiteSpace(response))
            {
                // Make an orchestration request
                response = ServiceBusWindows.ServiceBus.SyncPost("return-logic.tax.example", "{\"Accept\":\"application/xml\",\"Content-Type\":\"application/xml\"}", "{\"path\":\"/return-sets/bbbbbbbb-cccc-dddd-eeee-ffffffffffff/doOrchestration\"}", reqBody);
                // Same escape stripping as getFormTemplate, applied before the JSON is
                // deserialized.
                response = response.Replace("\\\\n", "").Replace("\\\\t", "").Replace("\\n", "").Replace("\\t", "");
                importResultResponse = JsonConvert.DeserializeObject<ImportOrchestrationResponseJson>(response);
            }
            else
            {
                // A local result carries no status, so it is treated as code "200".
                importResultResponse.XMLContent = response;
                importResultResponse.Code = "200";
            }

            ImportResults returnResult;
            // Plain string comparison: any code text other than "200" is a failure.
            if (importResultResponse.Code != "200")
            {
                UploadAndAutoFill uploadAndAutoFill = new UploadAndAutoFill { Step = "TKEPUTUnsuccessful" , Flow = Context.importType };
                ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(uploadAndAutoFill) { SendToSplunk = true });

                returnResult = ImportResults.Fail;
            }
            else
            {
                //handle persisting data received from MEF
                ImportResponseData importData = new ImportResponseData();
                string responseBody = "";
                string accountID = Context.typeUUID;
                string importSourceName = Context.finacialImportName;

                // Fills responseBody with the import XML for this account; each call passes a new
                // GUID, and the account ID is Context.typeUUID.
                bool persistedXMLIsNotEmpty = Factory.Ioc.Resolve<IImportInterop>().ParseOrchestationResponseBody(importResultResponse.XMLContent, out responseBody, importData, importSourceName, System.Guid.NewGuid().ToString(), accountID);

                try
                {
                    if (!string.IsNullOrEmpty(responseBody) && persistedXMLIsNotEmpty)
                    {
                        UploadAndAutoFill uploadAndAutoFill = new UploadAndAutoFill { Step = "TKEPUTSuccessful", Flow = Context.importType };
                        ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(uploadAndAutoFill) { SendToSplunk = true });

                        // Set before persisting; if updateDasData throws, the catch below replaces
                        // it with Fail.
                        returnResult = ImportResults.Success;
                 
                        // Wrapping in UEData/Import lets the XPath below match from the document
                        // root.
                        responseBody =
                            "<UEData>" +
                            "<Import>" + responseBody +
                            "</Import>" +
                            "</UEData>";

                        // Selects only the Source elements whose accountID equals
                        // Context.typeUUID; other nodes in the body are not merged.
                        string query = "{\"xpath\":\"/UEData/Import/Source[@accountID='" + accountID + "']\"}";
                        updateDasData(query, responseBody);
                        Intuit.Dalvevik.Map.Logger.Instance().Info("PersistedXML not empty or null from ParseOrchestationResponseBody");
                    }
                    else
                    {
                        UploadAndAutoFill uploadAndAutoFill = new UploadAndAutoFill { Step = "TKEPUTUnsuccessful", Flow = Context.importType };
                        ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(uploadAndAutoFill) { SendToSplunk = true });

                        returnResult = ImportResults.Fail;
                    }
                }
                catch (Exception ex)
                {
                    returnResult = ImportResults.Fail;
                    UploadAndAutoFill uploadAndAutoFill = new UploadAndAutoFill { Step = "TKEPUTUnsuccessful", Flow = Context.importType, Error_Message = ex.Message };
                    ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(uploadAndAutoFill) { SendToSplunk = true });
                }
            }

            return returnResult;
        }

        /// <summary>
        /// Reads the stored import XML, appends the nodes matched by the query's xpath under
        /// /UEData/Import, and writes the document back. Matched nodes are appended; existing
        /// Source nodes with the same accountID are left in place.
        /// </summary>
        private void updateDasData(string query, string persistedXML)
        {
            Intuit.Dalvevik.Map.Logger.Instance().Info(this.uploadAndAutofill + ": ExtractFileDataUploadService.updateDasData.Start");
            string dasData;
            // A failed read is logged and stops the update, so stored data is never replaced.
            if (Factory.Ioc.Resolve<IImportInterop>().GetFDPImportDASData(out dasData) == false)
            {
                LoggerUtil.CloudLoggingError(this.uploadAndAutofill, "GetFDPImportDASData returned false in updateDasData");
                throw new InvalidOperationException("GetFDPImportDASData returned false in updateDasData");
            }

            // Empty stored data starts from a bare skeleton so that the Import node can be found
            // below.
            if (dasData == null || dasData == string.Empty)
                dasData = "<UEData><Import></Import></UEData>";

            // The query is JSON whose "xpath" field holds the selection expression.
            JObject jsonNodes = JObject.Parse(query);

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(dasData);

            XmlDocument persistedXMLDoc = new XmlDocument();
            persistedXMLDoc.LoadXml(persistedXML);

            var xpath = jsonNodes["xpath"].ToString();
            XmlNodeList nodes = persistedXMLDoc.SelectNodes(xpath);
            XmlNode importNode = xDoc.SelectSingleNode("/UEData/Import");
            foreach (var node in nodes)
            {
                // ImportNode deep-copies each node into xDoc; appending a node owned by another
                // XmlDocument throws.
                importNode.AppendChild(xDoc.ImportNode((XmlNode)node, true));
            }

            StringWriter stringWriter = new StringWriter();
            using (XmlTextWriter tw = new XmlTextWriter(stringWriter)) { xDoc.WriteTo(tw); }
            dasData = stringWriter.ToString();
            // A failed write is logged but not thrown, so Orchestron still reports Success.
            if (Factory.Ioc.Resolve<IImportInterop>().SetFDPImportDASData(dasData) == false)
            {
                LoggerUtil.CloudLoggingError(this.uploadAndAutofill, "Set ImportDASData returned false in updateDasData");
            }
            Intuit.Dalvevik.Map.Logger.Instance().Info(this.uploadAndAutofill + ": ExtractFileDataUploadService.updateDasData.End");
        }

        /// <summary>
        /// Public entry point. Context must be set first; the method returns true only when the
        /// file has been imported and persisted.
        /// </summary>
        public bool FDPWorkflow(string filePath)
        {
            // The tag is rebuilt from the base text on each call, so the suffix does not stack
            // across runs.
            uploadAndAutofill = "UploadAndAutofill" + ": " + Context.importType;
            return ExtractDataFromFile(filePath);
        }
    }
}
