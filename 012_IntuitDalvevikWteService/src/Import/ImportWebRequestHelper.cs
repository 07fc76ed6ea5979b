/*
 * Builds and sends the web requests of the financial-data import flow, and supports them with OFX
 * rewriting, multi-factor challenge handling, logo retrieval and metrics. GetResponse picks a
 * configured endpoint for each request type and lets a fallback URL replace its address. It then
 * appends query text from GetReportingParameters, adds headers such as the API-key authorization
 * line, and calls the resolved IWebResponse. For the FI proxy request the OFX body is first
 * secured: credential values are read out, the selected partner's authentication mappings decide
 * which are encrypted, the plain nodes are deleted and a CREDENTIALS block is appended. The MFA
 * helpers share state through ImportContext on IImportService: HandleMFAResponse stores the
 * challenge, DoesMFAResponseContainsError checks it, and UpdateRequestToHandleMFAChallenge writes
 * the user's answers into the next request.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Jalrato.Authorization;
using Intuit.Dalvevik.Wte.Service.Analytics.Import;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Import.IDPS;
using Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.URLFallback;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Map.UI;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Intuit.Dalvevik.Wte.Service.Import.MFA.Request;
using Intuit.Dalvevik.Wte.Service.Import.MFA.Response;
using Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.Import;
using ImportType = Intuit.Dalvevik.Wte.Service.Analytics.Import.ImportType;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    /// <summary>
    /// Holds no instance state; every member is static and reaches shared state only through
    /// Ioc-resolved services, configuration and the ImportContext of IImportService.
    /// </summary>
    public class ImportWebRequestHelper
    {
        #region Constants

        private const string FAILED_STATUS = "FAILED";

        private const string SUCCESS_STATUS = "SUCCESS";

        /// <summary>
        /// Configuration key read from the Wnta configuration to get the API key placed in the
        /// authorization header built further down.
        /// </summary>
        private const string INTUIT_API_KEY = "TriageDataExtraction.AuthKey";

        /// <summary>
        /// Scheme token written between "Authorization:" and the key=value pair in the API-key
        /// header.
        /// </summary>
        private const string INTUIT_API_KEY_TAG = "Intuit_APIKey";

        /// <summary>
        /// Configuration key naming the IdentityEnvironment member to use; GetIdentityEnvironment
        /// falls back to Prod when the setting is absent.
        /// </summary>
        private const string IMPORT_OFX_ENVIRONMENT = "Intuit.Dalvevik.Wte.Service.Import.OFX.Environment";

        #endregion

        /// <summary>
        /// Sends one import request and returns the response body; queryParameters, authSSN,
        /// testUrl and recaptchaResponse are used only by the request types that need them. The
        /// result is string.Empty when no IWebResponse is registered or no case matches the request
        /// type, can be null when the web call returns null, and for the FI proxy request can be an
        /// error message when the secure OFX transformation throws.
        /// </summary>
        public static string GetResponse(ImportRequestType requestType, string request, string queryParameters, SecureString authSSN, string testUrl, string recaptchaResponse = "")
        {
            string returnValue = string.Empty;
            string url = string.Empty;
            // TryResolve is used so that a missing web layer ends the call with an empty string
            // rather than an exception.
            IWebResponse webResponse = Ioc.TryResolve<IWebResponse>();
            if (webResponse == null)
            {
                return returnValue;
            }

            Endpoint endpoint;
            // Each case builds its own Endpoint from product URL configuration. Within a case the
            // order matters: the fallback URL replaces the configured address before any query
            // text is appended, so the query text lands on whichever address wins.
            switch (requestType)
            {
                case ImportRequestType.ReportDataServicesPDFRequest:
                    endpoint = EndpointBuilder.EndpointFromConfigDefault(ConfigConst.ProductUrlConfiguration, "Endpoint.DataServicesPDFRequest");
                    // The reporting parameters are appended with no separator, so the configured
                    // address has to end with whatever '?' or '&' they need; the request body is
                    // posted as UTF-8.
                    endpoint.Address += GetReportingParameters(authSSN);
                    returnValue = webResponse.GetPostResponse(endpoint, request, System.Text.Encoding.UTF8);
                    break;
                case ImportRequestType.FIList:
                    endpoint = EndpointBuilder.EndpointFromConfigDefault(ConfigConst.ProductUrlConfiguration, "Endpoint.TISRegistryFIInfoChecksum");
                    // A non-empty fallback URL from the experiment replaces the whole configured
                    // address; an empty result keeps the configured one.
                    url = URLFallbackExperiment.GetFallbackURL("TISRegistryFIInfoChecksum");
                    if (url != string.Empty)
                    {
                        endpoint.Address = url;
                    }

                    // Produces address?taxYear=<fixed year>&reqAppId=..., because
                    // GetReportingParameters returns its pairs without any leading separator and
                    // this case supplies both the '?' and the '&'.
                    endpoint.Address = endpoint.Address
                        + "?taxYear=" + "2023"
                        + "&"
                        + GetReportingParameters(authSSN);
                    // Adds the authorization line holding the configured API key; each registry
                    // call that goes through a fallback-capable endpoint carries it.
                    endpoint.BasicHttpBinding.CustomHeadersList.Add(GetIntuitApiKeyHeader());

                    // Non-post call through GetResponse; a null result is only logged and then
                    // returned to the caller as null.
                    returnValue = webResponse.GetResponse(endpoint, false, "");
                    if (returnValue == null)
                    {
                        Logger.Instance().Error("ImportWebRequestHelper::GetResponse - RegistryChecksum is null");
                    }

                    break;
                case ImportRequestType.RegistryFiInfo:
                    // Same steps as the checksum case, against the FI info endpoint: fallback
                    // override, fixed tax year, reporting parameters, API-key header, then a
                    // logged null check.
                    endpoint = EndpointBuilder.EndpointFromConfigDefault(ConfigConst.ProductUrlConfiguration, "Endpoint.TISRegistryFIInfo");
                    url = URLFallbackExperiment.GetFallbackURL("TISRegistryFIInfo");
                    if (url != string.Empty)
                    {
                        endpoint.Address = url;
                    }

                    endpoint.Address = endpoint.Address
                        + "?taxYear=" + "2023"
                        + "&"
                        + GetReportingParameters(authSSN);
                    endpoint.BasicHttpBinding.CustomHeadersList.Add(GetIntuitApiKeyHeader());

                    returnValue = webResponse.GetResponse(endpoint, false, "");
                    if (returnValue == null)
                    {
                        Logger.Instance().Error("ImportWebRequestHelper::GetResponse - RegistryFIInfo is null");
                    }

                    break;
                case ImportRequestType.RegistryFiDetail:
                    endpoint = EndpointBuilder.EndpointFromConfigDefault(ConfigConst.ProductUrlConfiguration, "Endpoint.TISRegistryFIDetail");
                    url = URLFallbackExperiment.GetFallbackURL("TISRegistryFIDetail");
                    if (url != string.Empty)
                    {
                        endpoint.Address = url;
                    }

                    // queryParameters is placed straight after the address and must carry its own
                    // leading separator. When it is null or empty, neither the tax year, the
                    // reporting parameters nor the API-key header are added, and the bare address
                    // is requested.
                    if (!string.IsNullOrEmpty(queryParameters))
                    {
                        endpoint.Address = endpoint.Address
                            + queryParameters
                            + "&taxYear=" + "2023"
                            + "&"
                            + GetReportingParameters(authSSN);
                        endpoint.BasicHttpBinding.CustomHeadersList.Add(GetIntuitApiKeyHeader());
                    }

                    returnValue = webResponse.GetResponse(endpoint, false, "");
                    break;
                case ImportRequestType.ReportDataServicesGetVendorInfo:
                    // Vendor info request: the '?' is supplied here, so the address receives only
                    // the reporting parameters and no API-key header.
                    endpoint = EndpointBuilder.EndpointFromConfigDefault(ConfigConst.ProductUrlConfiguration, "Endpoint.DataServicesRegistryFIChecksum");
                    endpoint.Address = endpoint.Address + "?" + GetReportingParameters(authSSN);
                    returnValue = webResponse.GetResponse(endpoint, false, "");
                    break;
                case ImportRequestType.ReportDataServicesGetVendorInfoForEIN:
                    endpoint = EndpointBuilder.EndpointFromConfigDefault(ConfigConst.ProductUrlConfiguration, "Endpoint.DataServicesRegistryEINLookup");
                    // For this EIN lookup queryParameters comes directly after the address and is
                    // followed by &year=, the fixed year and the reporting parameters, so it must
                    // start with its own separator.
                    endpoint.Address = endpoint.Address + queryParameters + "&year=" + "2023" + "&" + GetReportingParameters(authSSN);
                    returnValue = webResponse.GetResponse(endpoint, false, "");
                    break;
                case ImportRequestType.ReportDataServicesRegistryFIIndividualSummary:
                    endpoint = EndpointBuilder.EndpointFromConfigDefault(ConfigConst.ProductUrlConfiguration, "Endpoint.DataServicesRegistryFIISummary");
                    endpoint.Address = endpoint.Address + "?" + GetReportingParameters(authSSN);
                    returnValue = webResponse.GetResponse(endpoint, false, "");
                    break;
                case ImportRequestType.RecaptchaDetail:
                    // Unlike the other cases this one uses EndpointFromConfig, and the address is
                    // a format template: string.Format puts queryParameters into its {0} slot. For
                    // example, a template ending in /detail/{0} with queryParameters "abc" becomes
                    // .../detail/abc, while a template without {0} is left unchanged.
                    endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, "Endpoint.TISRecaptchaDetail");
                    url = URLFallbackExperiment.GetFallbackURL("TISRecaptchaDetail");
                    if (url != string.Empty)
                    {
                        endpoint.Address = url;
                    }

                    endpoint.Address = string.Format(endpoint.Address, queryParameters);
                    endpoint.BasicHttpBinding.CustomHeadersList.Add(GetIntuitApiKeyHeader());
                    returnValue = webResponse.GetResponse(endpoint, false, "");
                    break;
                case ImportRequestType.ReportTISGetFiResponse:
                    // FI proxy request: the OFX body is secured, given test, captcha,
                    // risk-profiling and transaction headers, and posted.
                    endpoint = EndpointBuilder.EndpointFromConfigDefault(ConfigConst.ProductUrlConfiguration, "Endpoint.TISProxyFIRequest");
                    // testUrl replaces the configured address first, and a non-empty fallback URL
                    // then overrides even the testUrl.
                    if (!string.IsNullOrEmpty(testUrl))
                    {
                        endpoint.Address = testUrl;
                    }

                    url =
                        URLFallbackExperiment.GetFallbackURL("TISProxyFIRequest");
                    if (url != string.Empty)
                    {
                        endpoint.Address = url;
                    }

                    // Debug settings drive the test-only headers below; a null configuration
                    // counts as every flag off, which makes invalidSession false.
                    IImportDebugConfiguration configuration = Ioc.TryResolve<IImportService>().DebugConfiguration;
                    bool invalidSession = configuration?.GenerateInvalidRSSSession ?? false;
                    // The API-key, debug, captcha and automation headers are added only when
                    // queryParameters is non-empty; the risk-profiler and transaction-id headers
                    // further down are added in either case.
                    if (!string.IsNullOrEmpty(queryParameters))
                    {
                        endpoint.Address = endpoint.Address
                            + queryParameters
                            + "&taxYear=" + "2023"
                            + "&"
                            + GetReportingParameters(authSSN);
                        endpoint.BasicHttpBinding.CustomHeadersList.Add(GetIntuitApiKeyHeader());
                        if (configuration != null)
                        {
                            // These two flags add fixed test headers that ask the service for the
                            // canned responses named in their values.
                            if (configuration.DisableRSSFIRequest)
                            {
                                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_test: rss-test-pass-response");
                            }

                            if (configuration.EnableRSSReviewRecommendationFIRequest)
                            {
                                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_test: rss-test-captcha-response");
                            }

                            // With invalidSession a risk-profiling header is built by hand from
                            // two fresh GUIDs and a version of 1, written as JSON, UTF-8 encoded
                            // and then Base64 encoded; the real profiler call below is then
                            // skipped.
                            if (invalidSession)
                            {
                                string riskProfilingObject = "{"
                                       + "\"adapterId\":" + "\"" + Guid.NewGuid().ToString() + "\"" + ","
                                       + "\"sessionId\":" + "\"" + Guid.NewGuid().ToString() + "\"" + ","
                                       + "\"version\":1"
                                       + "}";
                                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_riskprofilinginfo: " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(riskProfilingObject)));
                            }
                        }

                        // The captcha answer is forwarded only when the caller passed a non-blank
                        // value; the default empty argument sends nothing.
                        if (!string.IsNullOrWhiteSpace(recaptchaResponse))
                        {
                            endpoint.BasicHttpBinding.CustomHeadersList.Add("X-Recaptcha-Value:" + recaptchaResponse);
                        }

                        // Adds an automation marker header whose value is the flag's ToString,
                        // which is "True" whenever this branch runs.
                        if (RecaptchaWidgetViewModel.automationEnabled)
                        {
                            endpoint.BasicHttpBinding.CustomHeadersList.Add("X-TTD-Automation:" + RecaptchaWidgetViewModel.automationEnabled.ToString());
                        }
                    }

                    // Read once and used both for the risk profiler and to decide whether the
                    // outgoing request is written to the log.
                    var environment = GetIdentityEnvironment();

                    WebHeaderCollection headerCollection = null;
                    // headerCollection stays null when invalidSession is true, which also tells
                    // WriteOFXHeaderLog to skip decoding the risk-profiling header.
                    if (!invalidSession)
                    {
                        headerCollection = GetRiskProfilerHeader(environment);
                        // WebHeaderCollection.ToString renders every header as name: value lines,
                        // so the whole collection goes in as one list entry. If profiling failed,
                        // GetRiskProfilerHeader rethrows when it reads the task result, and
                        // GetResponse ends with that exception.
                        endpoint.BasicHttpBinding.CustomHeadersList.Add(headerCollection.ToString());
                    }

                    // A fresh GUID per call is sent as a transaction-id header and also written to
                    // the log, tying log output to this one request.
                    string transactionId = Guid.NewGuid().ToString();
                    endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_tid:" + transactionId);
                    Logger.Instance().Info(string.Format("Import.TransactionId: {0}", transactionId));

                    // The secure transformation is skipped when a testUrl is in use, so a test
                    // endpoint receives the OFX exactly as passed in.
                    if (string.IsNullOrEmpty(testUrl))
                    {
                        try
                        {
                            request = TransformToSecureOFXRequest(request);
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance().Error(ex);
                            // On failure this message is returned as if it were the response, so
                            // callers see text rather than null or an exception.
                            return returnValue = "Exception in converting import call to secure import call. Internal server error.";
                        }
                    }

                    // Only in the QA3 environment are the method, URL, headers with authorization
                    // masked, decoded risk info and body written to the log.
                    if (environment == IdentityEnvironment.QA3)
                    {
                        WriteOFXHeaderLog(endpoint, request, headerCollection);
                    }

                    returnValue = webResponse.GetPostResponse(endpoint, request, System.Text.Encoding.UTF8);
                    // Both null and empty responses are logged as errors but are still returned
                    // unchanged.
                    if (returnValue == null || returnValue == string.Empty)
                    {
                        Logger.Instance().Error("ImportWebRequestHelper::GetResponse - Proxy is null");
                    }
                    else
                    {
                        Logger.Instance().Debug("FI Import response received.");
                    }

                    break;
                case ImportRequestType.ReportDataServicesMintTokenSecure:
                    // Token request: queryParameters comes right after the address, then '&' and
                    // the reporting parameters, and the request body is posted as UTF-8.
                    endpoint = EndpointBuilder.EndpointFromConfigDefault(ConfigConst.ProductUrlConfiguration, "Endpoint.DataServicesMintAuth");
                    endpoint.Address = endpoint.Address + queryParameters + "&" + GetReportingParameters(authSSN);
                    returnValue = webResponse.GetPostResponse(endpoint, request, System.Text.Encoding.UTF8);
                    break;
                case ImportRequestType.ReportTISGetEinLookupResponse:
                    // EIN lookup with the same fallback, tax year and API-key steps as the
                    // registry cases; queryParameters needs its own leading separator.
                    endpoint = EndpointBuilder.EndpointFromConfigDefault(ConfigConst.ProductUrlConfiguration, "Endpoint.TISEINLookup");
                    url =
                        URLFallbackExperiment.GetFallbackURL("TISEINLookup");
                    if (url != string.Empty)
                    {
                        endpoint.Address = url;
                    }

                    endpoint.Address = endpoint.Address
                        + queryParameters
                        + "&taxYear=" + "2023"
                        + "&"
                        + GetReportingParameters(authSSN);
                    endpoint.BasicHttpBinding.CustomHeadersList.Add(GetIntuitApiKeyHeader());
                    returnValue = webResponse.GetResponse(endpoint, false, "");
                    // A null response publishes a W2 metric marked EmptyEIN with its send flag
                    // set; the shared SendImportW2Metrics call below then does nothing for null.
                    if (returnValue == null)
                    {
                        W2 importW2Analytics = new W2()
                        {
                            ImportType = ImportType.W2.ToString(),
                            Step = W2Steps.EINEntry.ToString(),
                            EINFound = "EmptyEIN",
                            EventName = "Import"
                        };
                        ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(importW2Analytics) { SendToSplunk = true });
                        Logger.Instance().Error("ImportWebRequestHelper::GetResponse - EIN is null");
                    }

                    // For a non-null response this records whether any partner element came back.
                    SendImportW2Metrics(returnValue);
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Reads the user id from the sign-on section of the OFX request
        /// </summary>
        private static string getUSERIDMappingTargetContent(XPathNavigator navigator)
        {
            // SelectSingleNode returns null when USERID is missing, so reading Value throws; the
            // error is logged and rethrown, which aborts the whole secure transformation.
            string xpath = "OFX/SIGNONMSGSRQV1/SONRQ/USERID/text()";
            try
            {
                return navigator.SelectSingleNode(xpath).Value;
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the password from the sign-on section of the OFX request
        /// </summary>
        private static string getPASSWORDMappingTargetContent(XPathNavigator navigator)
        {
            // Same contract as the user id: a request without USERPASS text cannot be transformed.
            string xpath = "OFX/SIGNONMSGSRQV1/SONRQ/USERPASS/text()";
            try
            {
                return navigator.SelectSingleNode(xpath).Value;
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the SSN from the first tax form section of the OFX request that holds one
        /// </summary>
        private static string getSSNMappingTargetContent(XPathNavigator navigator)
        {
            // Checks the W2, 1095, 1099 and 1098 request sections in that order and takes the SSN
            // from the first one that has it; with none present the result is an empty string
            // rather than an exception.
            string xpath = "";
            string ssn = "";
            try
            {
                if (navigator.SelectSingleNode("OFX/TAXW2MSGSRQV1/TAXW2TRNRQ/TAXW2RQ/SSN/text()") != null)
                {
                    xpath = "OFX/TAXW2MSGSRQV1/TAXW2TRNRQ/TAXW2RQ/SSN/text()";
                    ssn = navigator.SelectSingleNode(xpath).Value;
                }
                else if (navigator.SelectSingleNode("OFX/TAX1095MSGSRQV1/TAX1095TRNRQ/TAX1095RQ/SSN/text()") != null)
                {
                    xpath = "OFX/TAX1095MSGSRQV1/TAX1095TRNRQ/TAX1095RQ/SSN/text()";
                    ssn = navigator.SelectSingleNode(xpath).Value;
                }
                else if (navigator.SelectSingleNode("OFX/TAX1099MSGSRQV1/TAX1099TRNRQ/TAX1099RQ/SSN/text()") != null)
                {
                    xpath = "OFX/TAX1099MSGSRQV1/TAX1099TRNRQ/TAX1099RQ/SSN/text()";
                    ssn = navigator.SelectSingleNode(xpath).Value;
                }
                else if (navigator.SelectSingleNode("OFX/TAX1098MSGSRQV1/TAX1098TRNRQ/TAX1098RQ/SSN/text()") != null)
                {
                    xpath = "OFX/TAX1098MSGSRQV1/TAX1098TRNRQ/TAX1098RQ/SSN/text()";
                    ssn = navigator.SelectSingleNode(xpath).Value;
                }

                return ssn;
            }

            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the record id from the OFX request
        /// </summary>
        private static string getRECIDMappingTargetContent(XPathNavigator navigator)
        {
            // The 1099 RECID wins; otherwise USERCRED2 from the sign-on section is used, and with
            // neither present the result is empty.
            string xpath = "";
            string recId = "";
            try
            {
                if (navigator.SelectSingleNode("OFX/TAX1099MSGSRQV1/TAX1099TRNRQ/TAX1099RQ/RECID/text()") != null)
                {
                    xpath = "OFX/TAX1099MSGSRQV1/TAX1099TRNRQ/TAX1099RQ/RECID/text()";
                    recId = navigator.SelectSingleNode(xpath).Value;
                }
                else if (navigator.SelectSingleNode("OFX/SIGNONMSGSRQV1/SONRQ/USERCRED2/text()") != null)
                {
                    xpath = "OFX/SIGNONMSGSRQV1/SONRQ/USERCRED2/text()";
                    recId = navigator.SelectSingleNode(xpath).Value;
                }

                return recId;
            }

            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the account number from the OFX request
        /// </summary>
        private static string getACCTNUMMappingTargetContent(XPathNavigator navigator)
        {
            // Priority is the 1099 ACCTNUM, then the 1098 ACCTNUM, then USERCRED1 from sign-on; an
            // empty string means none was found.
            string xpath = "";
            string accountNumber = "";
            try
            {
                if (navigator.SelectSingleNode("OFX/TAX1099MSGSRQV1/TAX1099TRNRQ/TAX1099RQ/ACCTNUM/text()") != null)
                {
                    xpath = "OFX/TAX1099MSGSRQV1/TAX1099TRNRQ/TAX1099RQ/ACCTNUM/text()";
                    accountNumber = navigator.SelectSingleNode(xpath).Value;
                }
                else if (navigator.SelectSingleNode("OFX/TAX1098MSGSRQV1/TAX1098TRNRQ/TAX1098RQ/ACCTNUM/text()") != null)
                {
                    xpath = "OFX/TAX1098MSGSRQV1/TAX1098TRNRQ/TAX1098RQ/ACCTNUM/text()";
                    accountNumber = navigator.SelectSingleNode(xpath).Value;
                }
                else if (navigator.SelectSingleNode("OFX/SIGNONMSGSRQV1/SONRQ/USERCRED1/text()") != null)
                {
                    xpath = "OFX/SIGNONMSGSRQV1/SONRQ/USERCRED1/text()";
                    accountNumber = navigator.SelectSingleNode(xpath).Value;
                }

                return accountNumber;
            }

            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Modify the ofxXmlDocument content to inject authentication credential encrypted in case of secure import
        /// </summary>
        private static XmlDocument ModifyOfx(XmlDocument ofxxmldoc, Dictionary<string, List<string>> propertiesDictionary, Dictionary<string, string> mappingtarget)
        {
            // propertiesDictionary maps a mapping-target name to [encrypt flag, authentication
            // field id] in the order TransformToSecureOFXRequest adds them, and mappingtarget
            // supplies the plain value for each name. A name missing from mappingtarget throws
            // KeyNotFoundException, which is logged and rethrown.
            try
            {
                // Call and store the IDPS public key in TransportKey object
                TransportKey idpsKey = IDPSUtility.GetIDPSPublicKey();

                // Create CREDENTIALS element
                XmlDocument transformedOfxXMLDoc = new XmlDocument();
                // The CREDENTIALS tree is built in a separate document and imported later, because
                // a node cannot be appended to a document other than the one that created it.
                XmlElement credentialsXmlElement = transformedOfxXMLDoc.CreateElement("CREDENTIALS");
                transformedOfxXMLDoc.AppendChild(credentialsXmlElement);

                // Create CRDENTIAL element, authentication field element, mappping target element, authenticatoin field value elemnt and cert varsion elment if needed and add to CREDENTIAL and to CREDENTIALS
                foreach (KeyValuePair<string, List<string>> propertyDictionaryEntry in propertiesDictionary)
                {
                    // Runs once per mapping target; with no mappings an empty CREDENTIALS element
                    // is still appended to the sign-on section.
                    XmlElement credentialXmlElement = transformedOfxXMLDoc.CreateElement("CREDENTIAL");

                    XmlElement isEncrypted = transformedOfxXMLDoc.CreateElement("ENCRYPTED");
                    XmlElement authenticationFieldIdXmlElement = transformedOfxXMLDoc.CreateElement("AUTHENTICATIONFIELDID");
                    XmlElement authenticationFieldValueXmlElement = transformedOfxXMLDoc.CreateElement("AUTHENTICATIONFIELDVALUE");
                    XmlElement certVersionXmlElement = transformedOfxXMLDoc.CreateElement("CERTVERSION");

                    // Value[1] is the field id and Value[0] the encrypt flag; the flag is compared
                    // after ToLower, so "True" and "TRUE" also select encryption.
                    authenticationFieldIdXmlElement.InnerText = propertyDictionaryEntry.Value[1];

                    if (propertyDictionaryEntry.Value[0].ToLower() == "true")
                    {
                        // The key's version string goes through int.Parse, which throws for a
                        // non-numeric value; CERTVERSION is filled only on this encrypted path.
                        string encryptedContent = IDPSUtility.GetIDPSEncryption(mappingtarget[propertyDictionaryEntry.Key], idpsKey.publicKey, int.Parse(idpsKey.version));
                        isEncrypted.InnerText = "true";
                        authenticationFieldValueXmlElement.InnerText = encryptedContent;
                        certVersionXmlElement.InnerText = idpsKey.certVersion.ToString();
                    }
                    else
                    {
                        // Unencrypted values are written as plain text and get no CERTVERSION
                        // element.
                        isEncrypted.InnerText = "false";
                        authenticationFieldValueXmlElement.InnerText = mappingtarget[propertyDictionaryEntry.Key];
                    }

                    // Child order is AUTHENTICATIONFIELDID, ENCRYPTED, AUTHENTICATIONFIELDVALUE,
                    // then CERTVERSION when present. For example, flag "false" with field id 7
                    // yields a CREDENTIAL holding 7, false and the plain value only.
                    credentialXmlElement.AppendChild(authenticationFieldIdXmlElement);
                    credentialXmlElement.AppendChild(isEncrypted);
                    credentialXmlElement.AppendChild(authenticationFieldValueXmlElement);

                    // InnterText of element is string for isEncrypted
                    if (isEncrypted.InnerText == "true")
                    {
                        credentialXmlElement.AppendChild(certVersionXmlElement); // add cert version only if its encrypted
                    }

                    credentialsXmlElement.AppendChild(credentialXmlElement);
                }

                // SONRQ must exist, otherwise parentNode is null and the next step throws. In
                // TransformToSecureOFXRequest the plain credential nodes are already deleted from
                // it, so CREDENTIALS takes their place.
                XmlNode parentNode = ofxxmldoc.SelectSingleNode("/OFX/SIGNONMSGSRQV1/SONRQ");

                // Create a new node from the converted xml to import in the main document
                XmlNode importNode = parentNode.OwnerDocument.ImportNode(credentialsXmlElement, true);

                // Adds new Xml Node to the ofxXML File
                parentNode.AppendChild(importNode);

                // The input document is changed in place and also returned.
                return ofxxmldoc;
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Remove fields from xml document which are not needed
        /// </summary>
        private static XmlDocument DeleteFields(XmlDocument ofxxmldoc, List<string> nodesToDelete, string xPath)
        {
            // xPath is evaluated relative to the root element, and only direct children of the
            // first match whose name is in nodesToDelete are removed; a missing parent leaves the
            // document unchanged.
            try
            {
                XmlNode parentNode = ofxxmldoc.DocumentElement.SelectSingleNode(xPath);
                if (parentNode != null)
                {
                    XmlNodeList child = parentNode.ChildNodes;
                    // Matches are gathered first and removed afterwards, because removing from the
                    // live ChildNodes list while enumerating it would disturb the iteration.
                    List<XmlNode> nodesTmp = new List<XmlNode>();

                    foreach (XmlNode childElement in child)
                    {
                        string currentNodeName = childElement.Name.ToString();
                        if (nodesToDelete.Contains(currentNodeName))
                        {
                            nodesTmp.Add(childElement);
                        }
                    }

                    foreach (XmlNode nodeToDelete in nodesTmp)
                    {
                        nodeToDelete.ParentNode.RemoveChild(nodeToDelete);
                    }
                }

                return ofxxmldoc;
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Transforms the ofx request to secure import ofx string
        /// </summary>
        private static string TransformToSecureOFXRequest(string ofxRequest)
        {
            // Steps run in a fixed order: values are read from a separate XPathDocument before any
            // node is deleted, the partner database supplies the mappings, the plain nodes are
            // removed, and ModifyOfx appends the CREDENTIALS block. Any failure is logged and
            // rethrown, and GetResponse turns it into an error string.
            try
            {
                if (!string.IsNullOrEmpty(ofxRequest))
                {
                    #region get Mapping target contents for required fields
                    // Keys are the five OFX mapping-target constants. Each value may be empty when
                    // its node is absent, except USERID and USERPASS, whose absence throws.
                    Dictionary<string, string> mappingtarget = new Dictionary<string, string>();
                    XPathDocument xpathdoc = new XPathDocument(XmlReader.Create(new StringReader(ofxRequest)));
                    XPathNavigator navigator = xpathdoc.CreateNavigator();

                    mappingtarget.Add(ImportConstant.OFXMappingTargetUSERID, getUSERIDMappingTargetContent(navigator));
                    mappingtarget.Add(ImportConstant.OFXMappingTargetPASSWORD, getPASSWORDMappingTargetContent(navigator));
                    mappingtarget.Add(ImportConstant.OFXMappingTargetSSN, getSSNMappingTargetContent(navigator));
                    mappingtarget.Add(ImportConstant.OFXMappingTargetRECID, getRECIDMappingTargetContent(navigator));
                    mappingtarget.Add(ImportConstant.OFXMappingTargetACCTNUM, getACCTNUMMappingTargetContent(navigator));

                    #endregion

                    #region Find Authentication Source
                    /*
                       Use the partner database to find the authentication mapping for the selected source id
                    */
                    string path = ImportRegistryManager.GetPartnerDatabasePath();

                    XmlDocument parnterDocument = new XmlDocument();
                    // The partner database is read from disk on every transformation; a missing or
                    // malformed file throws and aborts the request.
                    parnterDocument.Load(path);

                    // Ioc.Resolve is used here, and the selected source id decides which fi entry
                    // supplies the mappings.
                    string sourceid = Ioc.Resolve<IImportService>().ImportContext.SelectedSourceID;
                    XmlNodeList fiNodeList = parnterDocument.SelectNodes("/fi_info/fi");
                    // Stays empty when no fi id matches the selected source, which leads to an
                    // empty CREDENTIALS block.
                    Dictionary<string, List<string>> authenticationFieldMappings = new Dictionary<string, List<string>>(); // mappingTarget, encrypt, auth_field
                    foreach (XmlNode fiNode in fiNodeList)
                    {
                        // Every fi node is expected to have an id child; a missing one makes
                        // SelectSingleNode return null and throws.
                        if (fiNode.SelectSingleNode("id").InnerText == sourceid)
                        {
                            // find all authentication mappings to make lookup in the ofxXML
                            // find all mapping_target for each authentication_mapping section as there could be more than 1 mappings corresponding to mappings_target for 1 authentication mapping
                            // encryption of authentication fields -> if encrypt value is true, use sdk to encrypt it else do not encrypt it
                            foreach (XmlNode authenticationFieldMapping in fiNode.SelectNodes("data_acquisition_info/authentication_info/authentication_mapping"))
                            {
                                // store in a List the encrypt flag and authentication field id
                                List<string> encrpyt_auth_field = new List<string>();
                                // One list is shared by all mapping_target children of the same
                                // authentication_mapping, so several targets can map to the same
                                // field id and encrypt flag. Missing encrypt or field_id
                                // attributes throw.
                                encrpyt_auth_field.Add(authenticationFieldMapping.Attributes["encrypt"].Value);
                                encrpyt_auth_field.Add(authenticationFieldMapping.Attributes["field_id"].Value);
                                foreach (XmlNode mappingTarget in authenticationFieldMapping.SelectNodes("mapping_target"))
                                {
                                    // Dictionary.Add throws ArgumentException when the same
                                    // mapping_target text appears twice for the partner.
                                    authenticationFieldMappings.Add(mappingTarget.InnerText, encrpyt_auth_field);
                                }
                            }

                            // Only the first fi with a matching id is used.
                            break;
                        }
                    }
                    #endregion

                    #region Transform ofxxmlrequest to make it secure
                    /*
                      perform default operations for Secure OFX
                      Modify ofxXmlDoc -> (1) Remove USERID, USERPASS from the request (2) take authFieldId to encrypt authFieldValue and add cert version to the request
                    */

                    // Load ofxRequest and make an xmlDoc out of it to transform it
                    XmlDocument ofxxmldoc = new XmlDocument();
                    // A second, editable copy of the request; the XPathDocument used above is
                    // read-only.
                    ofxxmldoc.LoadXml(ofxRequest);

                    // 1. Modify request by removing USERID, USERPASS, USERCRED1 and USERCRED2 nodes
                    List<string> toBeDeleted = new List<string>();
                    toBeDeleted.Add(ImportConstant.USERIDTagInOFXRequest);
                    toBeDeleted.Add(ImportConstant.USERPASSTagInOFXRequest);
                    toBeDeleted.Add(ImportConstant.USERCRED1TagInOFXRequest);
                    toBeDeleted.Add(ImportConstant.USERCRED2TagInOFXRequest);
                    // Sign-on credentials are removed here; their values, captured above, come
                    // back only inside the CREDENTIALS block.
                    string xpath = ImportConstant.SIGNONMSGSRQV1TagInOFXRequest + "/" + ImportConstant.SONRQTagInOFXRequest;
                    ofxxmldoc = DeleteFields(ofxxmldoc, toBeDeleted, xpath);

                    // Delete 1099 fields
                    toBeDeleted.Clear();
                    toBeDeleted.Add(ImportConstant.ACCTNUMTagInOFXRequest);
                    toBeDeleted.Add(ImportConstant.RECIDTagInOFXRequest);
                    toBeDeleted.Add(ImportConstant.SSNTagInOFXRequest);

                    // Each tax-form section loses the identifying fields that were captured into
                    // mappingtarget; sections absent from the request are skipped by DeleteFields.
                    xpath = ImportConstant.TAX1099MSGSRQV1TagInOFXRequest + "/" + ImportConstant.TAX1099TRNRQTagInOFXRequest + "/" + ImportConstant.TAX1099RQTagInOFXRequest;
                    ofxxmldoc = DeleteFields(ofxxmldoc, toBeDeleted, xpath);

                    // Delete 1098 fields
                    toBeDeleted.Clear();
                    toBeDeleted.Add(ImportConstant.ACCTNUMTagInOFXRequest);
                    toBeDeleted.Add(ImportConstant.SSNTagInOFXRequest);

                    xpath = ImportConstant.TAX1098MSGSRQV1TagInOFXRequest + "/" + ImportConstant.TAX1098TRNRQTagInOFXRequest + "/" + ImportConstant.TAX1098RQTagInOFXRequest;
                    ofxxmldoc = DeleteFields(ofxxmldoc, toBeDeleted, xpath);

                    // Delete 1095 fields
                    toBeDeleted.Clear();
                    toBeDeleted.Add(ImportConstant.SSNTagInOFXRequest);
                    xpath = ImportConstant.TAX1095MSGSRQV1TagInOFXRequest + "/" + ImportConstant.TAX1095TRNRQTagInOFXRequest + "/" + ImportConstant.TAX1095RQTagInOFXRequest;
                    ofxxmldoc = DeleteFields(ofxxmldoc, toBeDeleted, xpath);

                    // Delete W2 fields
                    toBeDeleted.Clear();
                    toBeDeleted.Add(ImportConstant.SSNTagInOFXRequest);
                    xpath = ImportConstant.TAXW2MSGSRQV1TagInOFXRequest + "/" + ImportConstant.TAXW2TRNRQTagInOFXRequest + "/" + ImportConstant.TAXW2RQTagInOFXRequest;
                    ofxxmldoc = DeleteFields(ofxxmldoc, toBeDeleted, xpath);

                    // clear tobedeleted
                    toBeDeleted.Clear();

                    // 2. Encrypt (if needed) AuthFieldValue and fill AuthFieldId from AuthenticationNodes and cert version (if needed) and add it to credentials
                    ofxxmldoc = ModifyOfx(ofxxmldoc, authenticationFieldMappings, mappingtarget);
                    #endregion

                    // return ofxXmlDocument after modification
                    Logger.Instance().Debug("Secure OFX Transformation success.");
                    // OuterXml gives the transformed document as the body that GetResponse posts.
                    return ofxxmldoc.OuterXml;
                }

                // Reached only for null or empty input; the catch below logs and rethrows it like
                // any other failure.
                throw new Exception("Empty ofx for IDPS call.");
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                throw;
            }
        }

        // Writing the OFX Header log for debugging
        public static void WriteOFXHeaderLog(Endpoint endpoint, string request, WebHeaderCollection header)
        {
            // Any header whose text starts with Authorization, compared case-insensitively, is
            // logged as a fixed masked line, which hides the API key. Errors are logged and
            // swallowed, so the request still goes out.
            try
            {
                Logger.Instance().Info("-------------OFX Header Start---------------");
                Logger.Instance().Info("Request Method: " + endpoint.BasicHttpBinding.Method);
                Logger.Instance().Info("Request URL: " + endpoint.Address);
                for (int i = 0; i < endpoint.BasicHttpBinding.CustomHeadersList.Count; i++)
                {
                    string customHeader = endpoint.BasicHttpBinding.CustomHeadersList[i];
                    if (customHeader != null && customHeader.StartsWith("Authorization", StringComparison.OrdinalIgnoreCase))
                    {
                        customHeader = "Authorization: ****";
                    }

                    Logger.Instance().Info("Request Key: " + customHeader);
                }

                if (header != null)
                {
                    // header is non-null only when the real risk profiler ran; its risk-profiling
                    // entry is Base64 decoded back to UTF-8 text for the log. A missing entry or
                    // invalid Base64 throws and is caught below.
                    byte[] data = Convert.FromBase64String(header["intuit_riskprofilinginfo"]);
                    string decodedRiskProfilingInfo = System.Text.Encoding.UTF8.GetString(data);
                    Logger.Instance().Info("DecodedRiskProfilingInfo: " + decodedRiskProfilingInfo);
                }

                Logger.Instance().Info("Request Body: " + request);
                Logger.Instance().Info("-------------OFX Header End---------------");
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("Error in WriteOFXHeaderLog: " + ex);
            }
        }

        /// <summary>
        /// Publishes the given analytics object as an improved-metrics event with default event
        /// settings.
        /// </summary>
        private static void SendImportW2Metrics(object importW2Analytics)
        {
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.ImprovedMetricsEvent", null, new ImprovedMetricsAggregatorEventArgs(importW2Analytics));
        }

        /// <summary>
        /// Parses the response as XML and reports Success when at least one partner element exists,
        /// otherwise Failed; a response with two partner elements gives Success. Null responses are
        /// ignored and XML errors are only logged.
        /// </summary>
        private static void SendImportW2Metrics(string response)
        {
            if (response != null)
            {
                try
                {
                    W2.ResetSessionId();
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(response);
                    XmlNodeList nodeList = doc.GetElementsByTagName("partner");
                    W2 importW2Analytics = new W2()
                    {
                        ImportType = ImportType.W2.ToString(),
                        Step = W2Steps.EINEntry.ToString(),
                        EINFound = nodeList.Count > 0 ? W2Status.Success.ToString() : W2Status.Failed.ToString(),
                        EventName = "Import"
                    };
                    // Sent through the object overload, which publishes without the send flag used
                    // in the EmptyEIN case.
                    SendImportW2Metrics((object)importW2Analytics);
                }
                catch (Exception ex)
                {
                    Logger.Instance().Error("Error in SendImportW2Metrics: " + ex);
                }
            }
        }

        /// <summary>
        /// Returns the configured key, defaulting to an empty string when the setting is absent.
        /// </summary>
        private static string GetIntuitApiKeyFromWntaConfig()
        {
            string intuitApiKey = ConfigManager.GetString(ConfigConst.WntaConfiguration, INTUIT_API_KEY, string.Empty);

            if (intuitApiKey == null)
            {
                Logger.Instance().Error("ImportWebRequestHelper::GetIntuitApiKeyFromWntaConfig - Could not find TriageDataExtraction configuration in WntaConfig ");
            }

            return intuitApiKey;
        }

        /// <summary>
        /// Builds one header line: "Authorization:", the tag, a space and the api-key name=value
        /// pair. An absent key still yields the line, with nothing after the '='.
        /// </summary>
        public static string GetIntuitApiKeyHeader()
        {
            return string.Format("Authorization" + ":" + INTUIT_API_KEY_TAG + " " + "intuit_apikey" + "=" + GetIntuitApiKeyFromWntaConfig());
        }

        /// <summary>
        /// Runs the async profiler on a thread-pool task and blocks until it ends. An
        /// AggregateException from Wait is swallowed here so the failure can first be reported as a
        /// metric and logged; reading task.Result afterwards then rethrows it to the caller.
        /// </summary>
        public static WebHeaderCollection GetRiskProfilerHeader(IdentityEnvironment environment)
        {
            RiskProfilerClient riskProfile = new RiskProfilerClient(DataStoreConstants.OfferingIDKey, environment);
            Task<WebHeaderCollection> task = Task.Run(async () => await riskProfile.PerformRiskProfilingAsync());

            try
            {
                task.Wait();
            }
            catch (AggregateException)
            {
            }

            if (task.Exception != null)
            {
                SendRiskLibraryFailureMetrics(task.Exception.HResult.ToString(), task.Exception.Message);
                Logger.Instance().Error("Exception : PerformRiskProfilingAsync() :" + task.Exception.Message);
            }

            return task.Result;
        }

        /// <summary>
        /// Publishes an OFXImportRiskLibraryFailure metrics event carrying the error code and
        /// message as extra fields.
        /// </summary>
        public static void SendRiskLibraryFailureMetrics(string errorCode, string errorMsg)
        {
            Dictionary<string, string> additionalDictionary = new Dictionary<string, string>();
            additionalDictionary.Add("errorCode", errorCode);
            additionalDictionary.Add("errorMessage", errorMsg);
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("OFXImportRiskLibraryFailure", additionalDictionary));
        }

        /// <summary>
        /// Reads the environment name from configuration, defaulting to Prod; Enum.Parse here is
        /// case-sensitive and throws for a name that is not an IdentityEnvironment member.
        /// </summary>
        public static IdentityEnvironment GetIdentityEnvironment()
        {
            string environment = ConfigManager.GetString(ConfigConst.WntaConfiguration, IMPORT_OFX_ENVIRONMENT, IdentityEnvironment.Prod.ToString());
            return (IdentityEnvironment)Enum.Parse(typeof(IdentityEnvironment), environment);
        }

        public static string GetReportingParameters(SecureString authSSN)
        {
            // hashedSSN starts as the caller's instance and is swapped for new SecureStrings as
            // the value is looked up or hashed; the finally block disposes only such a
            // replacement, never an instance still equal to authSSN.
            SecureString hashedSSN = authSSN;
            try
            {
                // An empty but non-null SecureString asks for the taxpayer id from the filing
                // interop instead; RefreshLogo relies on this by passing new SecureString(). A
                // null authSSN skips both the lookup and the hashing.
                if (hashedSSN != null && hashedSSN.Length <= 0)
                {
                    IFilingStatusInterop filingInterop = Ioc.TryResolve<IFilingStatusInterop>();
                    if (filingInterop != null)
                    {
                        hashedSSN.Dispose();
                        hashedSSN = SecureStringHandler.ConvertStringToSecureString(filingInterop.TaxPayerId);
                    }
                }

                if (hashedSSN != null && hashedSSN.Length > 0)
                {
                    // The clear text is held as a string only long enough to hash it with
                    // Encryption.HashInput; the hash is wrapped in a new SecureString after the
                    // previous one is disposed.
                    string ssnNonHashed = SecureStringHandler.ConvertSecureStringToString(hashedSSN);
                    hashedSSN.Dispose();
                    hashedSSN = SecureStringHandler.ConvertStringToSecureString(Encryption.HashInput(ssnNonHashed));
                }

                // Edition from the product entitlement attributes becomes reqAppSku.
                IBaseConfiguration configProductEntitlementAttributes = ConfigManager.GetConfiguration(ConfigConst.ProductEntitlementAttributes);
                string taxReturnId = string.Empty;
                var taxDataModelService = Ioc.TryResolve<ITaxDataModelService>();
                // taxReturnId stays empty when there is no tax data model service or no active
                // return.
                if (taxDataModelService != null && taxDataModelService.ActiveTaxReturnProject != null)
                {
                    taxReturnId = taxDataModelService.ActiveTaxReturnProject.Id;

                    // removing braces because fi detail and fi checksum does not expect braces, but the eula app does send braces
                    taxReturnId = taxReturnId.Trim('{', '}');
                }

                // machineId stays empty when no entitlement service is registered.
                string machineId = string.Empty;
                IEntitlementService theEntitlementService = Ioc.TryResolve<IEntitlementService>();
                if (theEntitlementService != null)
                {
                    machineId = theEntitlementService.MachineId;
                }

                // Assembly.GetCallingAssembly supplies the version of the assembly that called
                // this method.
                string reportingParams =
                    string.Format("reqAppId=TTWin"
                    + "&reqAppVersion={0}"
                    + "&reqAppSku={1}"
                    + "&altId={2}"
                    + "&machineId={3}"
                    + "&taxReturnId={4}"
                    , Assembly.GetCallingAssembly().GetName().Version.ToString()
                    , configProductEntitlementAttributes.GetString("Edition")
                    , SecureStringHandler.ConvertSecureStringToString(hashedSSN)
                    , machineId
                    , taxReturnId);

                return reportingParams;
            }
            finally
            {
                // Disposes the hashed or looked-up replacement; when no replacement was made, the
                // caller keeps ownership of authSSN.
                if (hashedSSN != authSSN)
                {
                    hashedSSN.Dispose();
                }
            }
        }

        /// <summary>
        /// Handles the MFA response.
        /// </summary>
        /// <param name="response">The response.</param>
        public static void HandleMFAResponse(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
            {
                return;
            }

            try
            {
                // Work happens only while ImportContext.MFANeeded is set. The response is
                // deserialized with the Request OFX type, and its sign-on MFACHALLENGE becomes the
                // shared challenge later read by DoesMFAResponseContainsError,
                // UpdateRequestToHandleMFAChallenge and the 1099 MFA metrics. Deserialization
                // errors are logged and swallowed, leaving the previous challenge in place.
                var importService = Ioc.Resolve<IImportService>();
                if (importService != null && importService.ImportContext != null && importService.ImportContext.MFANeeded)
                {
                    Logger.Instance().Info("Import.MutliFactorAuth.MFAChallengeResponse.Start");

                    var serializer = new XmlSerializer(typeof(Intuit.Dalvevik.Wte.Service.Import.MFA.Request.OFX));
                    var deserializedOFX = (Intuit.Dalvevik.Wte.Service.Import.MFA.Request.OFX)serializer.Deserialize(new StringReader(response));

                    if (deserializedOFX != null)
                    {
                        // A response without SIGNONMSGSRSV1 throws here and is caught below; a
                        // section that has no challenge stores null.
                        importService.ImportContext.MFAChallenge = deserializedOFX.SIGNONMSGSRSV1.MFACHALLENGE;
                        LogOFXMFASerializedObject(deserializedOFX.SIGNONMSGSRSV1.MFACHALLENGE);
                        Logger.Instance().Info("Import.MutliFactorAuth.MFAChallengeResponse.End");
                    }
                    else
                    {
                        Logger.Instance().Info("Import.MutliFactorAuth.MFAChallengeResponse.OFX.NULL");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
            }
        }

        public static bool DoesMFAResponseContainsError()
        {
            // Returns true, meaning unusable, at the first failed check: no challenge, a blank
            // session, no questions object, both lists missing or empty, a choice question lacking
            // a field id, text or non-blank choices, or a text question lacking a field id or
            // text. A session with one complete text question and a null choice list returns
            // false.
            MFACHALLENGE mfaChallenge = Ioc.Resolve<IImportService>().ImportContext.MFAChallenge;

            if (mfaChallenge == null)
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(mfaChallenge.MfaSession))
            {
                return true;
            }

            if (mfaChallenge.MfaQuestions == null)
            {
                return true;
            }

            if (mfaChallenge.MfaQuestions.ChoiceQuestionsList == null && mfaChallenge.MfaQuestions.TextQuestionsList == null)
            {
                return true;
            }

            if ((mfaChallenge.MfaQuestions.ChoiceQuestionsList == null || !mfaChallenge.MfaQuestions.ChoiceQuestionsList.Any())
                && (mfaChallenge.MfaQuestions.TextQuestionsList == null || !mfaChallenge.MfaQuestions.TextQuestionsList.Any()))
            {
                return true;
            }

            // A null list is treated as empty, so only the list that is present gets checked.
            foreach (var item in mfaChallenge.MfaQuestions.ChoiceQuestionsList ?? Enumerable.Empty<ChoiceQuestions>())
            {
                if (string.IsNullOrWhiteSpace(item.AuthenticationFieldId))
                {
                    return true;
                }

                if (string.IsNullOrWhiteSpace(item.Question))
                {
                    return true;
                }

                if (item.Choices == null || !item.Choices.Any())
                {
                    return true;
                }

                foreach (var choice in item.Choices)
                {
                    if (string.IsNullOrWhiteSpace(choice))
                    {
                        return true;
                    }
                }
            }

            foreach (var item in mfaChallenge.MfaQuestions.TextQuestionsList ?? Enumerable.Empty<TextQuestions>())
            {
                if (string.IsNullOrWhiteSpace(item.AuthenticationFieldId))
                {
                    return true;
                }

                if (string.IsNullOrWhiteSpace(item.Question))
                {
                    return true;
                }
            }

            return false;
        }

        public static void UpdateRequestToHandleMFAChallenge(OfxRequest ofxRequest)
        {
            // Rewrites ofxRequest.Request in place when a challenge is stored: the request is
            // deserialized, an MFACHALLENGERQ holding the stored session and every question's
            // answer is added, and the object is serialized back. Any error is logged, and the
            // request is left as it was because it is assigned only at the end.
            try
            {
                var importService = Ioc.Resolve<IImportService>();

                if (importService.ImportContext.MFAChallenge != null)
                {
                    Logger.Instance().Info("Import.MutliFactorAuth.MFAChallengeRequest.START");

                    var serializer = new XmlSerializer(typeof(Intuit.Dalvevik.Wte.Service.Import.MFA.Request.OFX));
                    var deserializedOFX = (Intuit.Dalvevik.Wte.Service.Import.MFA.Request.OFX)serializer.Deserialize(new StringReader(ofxRequest.Request));

                    if (deserializedOFX != null)
                    {
                        // Any existing MFACHALLENGERQ is replaced, so only the current challenge's
                        // answers are sent.
                        deserializedOFX.SIGNONMSGSRQV1.MFACHALLENGERQ = new Intuit.Dalvevik.Wte.Service.Import.MFA.Request.MFACHALLENGERQ();
                        deserializedOFX.SIGNONMSGSRQV1.MFACHALLENGERQ.MFASESSION = importService.ImportContext.MFAChallenge.MfaSession;
                        deserializedOFX.SIGNONMSGSRQV1.MFACHALLENGERQ.MFAQUESTIONS = new Intuit.Dalvevik.Wte.Service.Import.MFA.Request.MFAQUESTIONS();
                        deserializedOFX.SIGNONMSGSRQV1.MFACHALLENGERQ.MFAQUESTIONS.MFAQUESTIONLIST = new List<Intuit.Dalvevik.Wte.Service.Import.MFA.Request.MFAQUESTION> { };

                        // Text questions are added before choice questions, each with its answer,
                        // question text and field id. A null MfaQuestions throws and is caught
                        // below.
                        foreach (var item in importService.ImportContext.MFAChallenge.MfaQuestions.TextQuestionsList ?? Enumerable.Empty<TextQuestions>())
                        {
                            deserializedOFX.SIGNONMSGSRQV1.MFACHALLENGERQ.MFAQUESTIONS.MFAQUESTIONLIST.Add(new Intuit.Dalvevik.Wte.Service.Import.MFA.Request.MFAQUESTION()
                            {
                                ANSWER = item.Answer,
                                QUESTION = item.Question,
                                AUTHFIELDID = item.AuthenticationFieldId
                            });
                        }

                        foreach (var item in importService.ImportContext.MFAChallenge.MfaQuestions.ChoiceQuestionsList ?? Enumerable.Empty<ChoiceQuestions>())
                        {
                            deserializedOFX.SIGNONMSGSRQV1.MFACHALLENGERQ.MFAQUESTIONS.MFAQUESTIONLIST.Add(new Intuit.Dalvevik.Wte.Service.Import.MFA.Request.MFAQUESTION()
                            {
                                ANSWER = item.Answer,
                                QUESTION = item.Question,
                                AUTHFIELDID = item.AuthenticationFieldId
                            });
                        }

                        // When the request has no 1099 section, one is created holding the
                        // request's transaction id and the fixed tax year.
                        if (deserializedOFX.TAX1099MSGSRQV1 == null)
                        {
                            deserializedOFX.TAX1099MSGSRQV1 = new Intuit.Dalvevik.Wte.Service.Import.MFA.Request.TAX1099MSGSRQV1()
                            {
                                TAX1099TRNRQ = new Intuit.Dalvevik.Wte.Service.Import.MFA.Request.TAX1099TRNRQ()
                                {
                                    TRNUID = ofxRequest.TransactionId,
                                    TAX1099RQ = new Intuit.Dalvevik.Wte.Service.Import.MFA.Request.TAX1099RQ()
                                    {
                                        TAXYEAR = "2023"
                                    }
                                }
                            };
                        }

                        // Written back through Utf8StringWriter with the same serializer that read
                        // the request.
                        var stringWriter = new Utf8StringWriter();
                        serializer.Serialize(stringWriter, deserializedOFX);
                        ofxRequest.Request = stringWriter.ToString();
                        Logger.Instance().Info("Import.MutliFactorAuth.MFAChallengeRequest.END");
                    }
                    else
                    {
                        Logger.Instance().Info("Import.MutliFactorAuth.MFAChallengeRequest.OFX.NULL");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
            }
        }

        /// <summary>
        /// Turns acquisistionScreenData.Logo from a logo name into a local PNG path, trying the
        /// writable import cache, then a download, then the initial partner database folder; when
        /// none of these exists, Logo keeps the name.
        /// </summary>
        public static void RefreshLogo(ImportDataAquisistionInfo acquisistionScreenData)
        {
            IImportService imporService = Ioc.TryResolve<IImportService>();

            Endpoint endpoint;
            string url = string.Empty;

            // Cache path is the writable import path, the logo name and .png joined directly, so
            // logo "bank1" gives <path>bank1.png.
            string localFileName = imporService.GetWritableImportPath() + acquisistionScreenData.Logo + ".png";

            if (File.Exists(localFileName))
            {
                acquisistionScreenData.Logo = localFileName;
                return;
            }

            // UseNewFIImport picks the FI image endpoint over the FI info image endpoint; either
            // one may be replaced by a fallback URL.
            if (imporService.DebugConfiguration.UseNewFIImport)
            {
                endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, "Endpoint.TISRegistryFIImage");
                url = URLFallbackExperiment.GetFallbackURL("TISRegistryFIImage");
                if (url != string.Empty)
                {
                    endpoint.Address = url;
                }
            }
            else
            {
                endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, "Endpoint.TISRegistryFIInfoImage");
                url = URLFallbackExperiment.GetFallbackURL("TISRegistryFIInfoImage");
                if (url != string.Empty)
                {
                    endpoint.Address = url;
                }
            }

            // A null endpoint ends the refresh with an error log and Logo unchanged.
            if (endpoint == null)
            {
                Logger.Instance().Error("ImportDataAcquisition::RefreshLogo - Missing endpoint in UrlConfig; Can not retrieve fi image");
                return;
            }

            // logoName is appended with no separator, so the configured address supplies the '?'
            // or '&'. Passing an empty SecureString makes GetReportingParameters use the taxpayer
            // id.
            endpoint.Address = endpoint.Address + "logoName=" + acquisistionScreenData.Logo + "&taxYear=" + "2023" + "&" + GetReportingParameters(new SecureString());
            endpoint.BasicHttpBinding.CustomHeadersList.Add(GetIntuitApiKeyHeader());

            // The download target is the cache path itself, so a later call finds the file in the
            // first check.
            Ioc.Resolve<IWebResponse>().DownloadFile(endpoint, localFileName);
            if (File.Exists(localFileName))
            {
                acquisistionScreenData.Logo = localFileName;
                return;
            }

            // The last place tried is the partner-database folder from configuration; with the
            // setting absent the name alone is checked, relative to the current directory.
            localFileName = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString("Intuit.Dalvevik.Wte.Service.Import.InitialPartnerDataBasePath", string.Empty) + acquisistionScreenData.Logo + ".png";
            if (File.Exists(localFileName))
            {
                acquisistionScreenData.Logo = localFileName;
            }
        }

        public static void SendImport1099MFAMetrics(string fiName)
        {
            // Reports the FI name and the sizes of the stored choice and text question lists,
            // leaving out a count whose list is null; a missing challenge or questions object
            // throws and is only logged.
            try
            {
                Dictionary<string, string> additionalDictionary = new Dictionary<string, string>();
                MFACHALLENGE mfaChallenge = Ioc.Resolve<IImportService>().ImportContext.MFAChallenge;
                additionalDictionary.Add("FIName", fiName);

                if (mfaChallenge.MfaQuestions.ChoiceQuestionsList != null)
                {
                    additionalDictionary.Add("MFAChoice", mfaChallenge.MfaQuestions.ChoiceQuestionsList.Count.ToString());
                }

                if (mfaChallenge.MfaQuestions.TextQuestionsList != null)
                {
                    additionalDictionary.Add("MFAText", mfaChallenge.MfaQuestions.TextQuestionsList.Count.ToString());
                }

                ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("1099ImportMFA", additionalDictionary));
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
            }
        }

        /// <summary>
        /// Same fields as SendImport1099MFAMetrics, published under the 1099ImportSubsequentMFA
        /// event name.
        /// </summary>
        public static void SendImport1099SubsequentMFAMetrics(string fiName)
        {
            try
            {
                Dictionary<string, string> additionalDictionary = new Dictionary<string, string>();
                MFACHALLENGE mfaChallenge = Ioc.Resolve<IImportService>().ImportContext.MFAChallenge;
                additionalDictionary.Add("FIName", fiName);

                if (mfaChallenge.MfaQuestions.ChoiceQuestionsList != null)
                {
                    additionalDictionary.Add("MFAChoice", mfaChallenge.MfaQuestions.ChoiceQuestionsList.Count.ToString());
                }

                if (mfaChallenge.MfaQuestions.TextQuestionsList != null)
                {
                    additionalDictionary.Add("MFAText", mfaChallenge.MfaQuestions.TextQuestionsList.Count.ToString());
                }

                ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("1099ImportSubsequentMFA", additionalDictionary));
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
            }
        }

        /// <summary>
        /// This method and the next three each publish one metrics event carrying only the FI name;
        /// they have no try block, so a publishing error reaches the caller.
        /// </summary>
        public static void SendImport1099MFAErrorMetrics(string fiName)
        {
            Dictionary<string, string> additionalDictionary = new Dictionary<string, string>();
            additionalDictionary.Add("FIName", fiName);
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("1099ImportMFAFailure", additionalDictionary));
        }

        public static void SendImport1099MFAInvalidOFXErrorMetrics(string fiName)
        {
            Dictionary<string, string> additionalDictionary = new Dictionary<string, string>();
            additionalDictionary.Add("FIName", fiName);
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("1099ImportMFAInvalidOFXFailure", additionalDictionary));
        }

        public static void SendImport1099MFAInvalidMetrics(string fiName)
        {
            Dictionary<string, string> additionalDictionary = new Dictionary<string, string>();
            additionalDictionary.Add("FIName", fiName);
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("1099ImportMFAInvalid", additionalDictionary));
        }

        public static void SendImport1099MFASuccessMetrics(string fiName)
        {
            Dictionary<string, string> additionalDictionary = new Dictionary<string, string>();
            additionalDictionary.Add("FIName", fiName);
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs("1099ImportMFASuccess", additionalDictionary));
        }

        /// <summary>
        /// The event name comes from the caller; failures are logged and swallowed.
        /// </summary>
        public static void SendImport1099ReCaptchaMetrics(string eventName, string fiName)
        {
            try
            {
                Dictionary<string, string> additionalDictionary = new Dictionary<string, string>();
                additionalDictionary.Add("FIName", fiName);
                ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs(eventName, additionalDictionary));
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
            }
        }

        public static Uri GetURI(string url)
        {
            Uri uri = null;
            try
            {
                // FormURI logs and returns null instead of throwing, so a relative path leaves an
                // error entry in the log even when the second attempt succeeds.
                uri = FormURI(url);
                if (uri == null)
                {
                    uri = FormURI(Path.GetFullPath(url));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                return null;
            }

            return uri;
        }

        public static bool IsConnected()
        {
            // A resolver result of 0 means the domain resolved. The method returns true when the
            // machine is connected.
            // The host is a setting, so the check can be pointed at this machine.
            string host = ConfigManager.GetString(ConfigConst.WntaConfiguration, "Intuit.Dalvevik.Wte.Service.Import.ConnectivityCheckHost", "www.intuit.com");
            return CommonUtils.CommonUtils.DNSResolverCheckService.IsDomainDNSResolvable(host) == 0;
        }

        /// <summary>
        /// offline holds IsConnected's result, so true means connected; on false an alert command
        /// asking the user to connect is published before returning.
        /// </summary>
        public static bool HandleOfflineScenario()
        {
            var offline = IsConnected();
            if (!offline)
            {
                AlertEventArgs alertArg = new AlertEventArgs("You need an internet connection to import. \n\nPlease connect to the internet and try again.", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", null, alertArg);
            }

            return offline;
        }

        /// <summary>
        /// Wraps the Uri constructor so that malformed or relative text yields null plus a log
        /// entry instead of an exception.
        /// </summary>
        private static Uri FormURI(string url)
        {
            Uri uri = null;
            try
            {
                uri = new Uri(url);
            }
            catch (Exception ex)
            {
                Logger.Instance().Error(ex);
                return null;
            }

            return uri;
        }

        /// <summary>
        /// Logs the OFX MFA serialized object.
        /// </summary>
        /// <param name="mfaChallenge">The MFA challenge.</param>
        private static void LogOFXMFASerializedObject(MFACHALLENGE mfaChallenge)
        {
            // Writes only markers and counts, never the session, questions or choices; a blank
            // session is logged, but the questions are still examined.
            if (mfaChallenge == null)
            {
                Logger.Instance().Info("Import.MutliFactorAuth.MFACHALLENGE.Null");
                return;
            }

            if (string.IsNullOrWhiteSpace(mfaChallenge.MfaSession))
            {
                Logger.Instance().Info("Import.MutliFactorAuth.MfaSession.Null");
            }

            if (mfaChallenge.MfaQuestions == null)
            {
                Logger.Instance().Info("Import.MutliFactorAuth.MfaQuestions.Null");
                return;
            }

            LogOFXMFAChoiceQuestionSerializedObject(mfaChallenge.MfaQuestions.ChoiceQuestionsList);
            LogOFXMFATextQuestionSerializedObject(mfaChallenge.MfaQuestions.TextQuestionsList);
        }

        /// <summary>
        /// Logs the OFX MFA choice question serialized object.
        /// </summary>
        /// <param name="choiceQuestionsList">The choice questions list.</param>
        private static void LogOFXMFAChoiceQuestionSerializedObject(List<ChoiceQuestions> choiceQuestionsList)
        {
            // Logs the list size and, for each question, markers for blank fields together with
            // its choice count.
            if (choiceQuestionsList == null)
            {
                Logger.Instance().Info("Import.MutliFactorAuth.ChoiceQuestionsList.Null");
                return;
            }

            Logger.Instance().Info(string.Format("Import.MutliFactorAuth.ChoiceQuestions.Count: {0}", choiceQuestionsList.Count));

            choiceQuestionsList.ForEach((item) =>
            {
                if (string.IsNullOrWhiteSpace(item.AuthenticationFieldId))
                {
                    Logger.Instance().Info("Import.MutliFactorAuth.ChoiceQuestionsList.AuthenticationFieldId.Null");
                }

                if (string.IsNullOrWhiteSpace(item.Question))
                {
                    Logger.Instance().Info("Import.MutliFactorAuth.ChoiceQuestionsList.Question.Null");
                }

                // The return inside the lambda skips only the current question when its choices
                // are null; the rest of the list is still logged.
                if (item.Choices == null)
                {
                    Logger.Instance().Info("Import.MutliFactorAuth.ChoiceQuestionsList.Choices.Null");
                    return;
                }

                Logger.Instance().Info(string.Format("Import.MutliFactorAuth.ChoiceQuestions.Choices.Count: {0}", item.Choices.Count));

                item.Choices.ForEach((choice) =>
                {
                    if (string.IsNullOrWhiteSpace(choice))
                    {
                        Logger.Instance().Info("Import.MutliFactorAuth.ChoiceQuestionsList.Choice.Null");
                    }
                });
            });
        }

        /// <summary>
        /// Logs the OFX MFA text question serialized object.
        /// </summary>
        /// <param name="textQuestionsList">The text questions list.</param>
        private static void LogOFXMFATextQuestionSerializedObject(List<TextQuestions> textQuestionsList)
        {
            // Logs the count and a marker for each blank field id or question text; nothing is
            // logged for complete questions.
            if (textQuestionsList == null)
            {
                Logger.Instance().Info("Import.MutliFactorAuth.TextQuestionsList.Null");
                return;
            }

            Logger.Instance().Info(string.Format("Import.MutliFactorAuth.TextQuestions.Count: {0}", textQuestionsList.Count));

            textQuestionsList.ForEach((item) =>
            {
                if (string.IsNullOrWhiteSpace(item.AuthenticationFieldId))
                {
                    Logger.Instance().Info("Import.MutliFactorAuth.TextQuestionsList.AuthenticationFieldId.Null");
                }

                if (string.IsNullOrWhiteSpace(item.Question))
                {
                    Logger.Instance().Info("Import.MutliFactorAuth.TextQuestionsList.Question.Null");
                }
            });
        }
    }
}
