/*
 * Looks up one sales order by its ID over a remote order lookup endpoint and pulls the primary
 * billing address out of the XML reply. FetchOrderDetails first calls GetAuthToken. That method
 * reuses client credentials stored encrypted in the preferences, or obtains new ones through
 * client activation and stores them, then trades them for a bearer token. The token and other
 * headers go on a POST of the filled-in request template, and ParseResponse fills the Billing
 * properties; a failed parse can be retried up to two more times after a configured wait. Every
 * stage logs errors and publishes metrics events through SendOrderLookupMetrics instead of
 * throwing, so a caller only sees the boolean result and whichever properties were set.
 */
using System;
using System.Xml;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Base.Config;
using Newtonsoft.Json;
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Authentication;

namespace Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement
{
    /// <summary>
    /// Each instance serves one order ID given at construction; the Billing properties stay null
    /// until FetchOrderDetails has parsed a reply.
    /// </summary>
    class OrderDetails
    {
        #region Constants
        /// <summary>
        /// Values stored under the stage name key in each metrics dictionary; failures also carry a
        /// KEY_REASON entry with the error text.
        /// </summary>
        private const string VAL_FAILURE = "Failed";
        private const string VAL_SUCCESS = "Succeeded";
        private const string KEY_REASON = "Reason";
        /// <summary>
        /// Event to be supported by remote site - Event name "OrderLookup"
        /// </summary>
        private const string EVENT_ORDERLOOKUP = "OrderLookup";
        #endregion

        #region Private Members

        /// <summary>
        /// Set only by ParseResponse, in the order address, postal code, city, state, so a parse
        /// that throws part way can leave the earlier ones filled while the result is false.
        /// </summary>
        public String BillingAddress { get; private set; }
        public String BillingCity { get; private set; }
        public String BillingState { get; private set; }
        public String BillingPostalCode { get; private set; }

        /// <summary>
        /// Offering ID of the Product. This has to be at LHS header.
        /// </summary>
        private String m_offeringID = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString(DataStoreConstants.OfferingIDKey);

        /// <summary>
        /// Request body template shared by every call; FetchOrderDetails never changes it and
        /// builds a new string by plain text replacement of the two placeholder tokens, timestamp
        /// first and then the order ID.
        /// </summary>
        String m_requestStr = @"<ns0:GetSalesOrder xmlns:ns0=""http://www.openapplications.org/oagis"" xmlns:PSB=""http://www.intuit.com/PS"" xmlns:Selrirex=""http://www.selrirexsoftware.com"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:Intuit=""http://www.intuit.com"" xmlns:MACS=""http://www.intuit.com/MACS"" xmlns:CRM=""http://www.intuit.com/CRM"" xmlns:ERP=""http://www.intuit.com/ERP"" xmlns:Payroll=""http://www.intuit.com/Payroll"" xmlns:Cynero=""http://www.cynero.com"">
                <ns0:ApplicationArea>
                    <ns0:CreationDateTime>CurrentTimeStampPlaceHolder</ns0:CreationDateTime> 
                    <ns0:UserArea> 
                            <Intuit:Version>V3-0</Intuit:Version> 
                    </ns0:UserArea> 
                </ns0:ApplicationArea> 
                <ns0:DataArea> 
                    <ns0:Get confirm=""Always""> 
                            <ns0:ReturnCriteria> 
                                <ns0:SelectExpression>ByDocumentId</ns0:SelectExpression> 
                            </ns0:ReturnCriteria> 
                    </ns0:Get> 
                    <ns0:SalesOrder> 
                            <ns0:Header> 
                                <ns0:DocumentIds> 
                                        <ns0:DocumentId> 
                                            <ns0:Id>orderIDPlaceholder</ns0:Id> 
                                        </ns0:DocumentId> 
                                </ns0:DocumentIds> 
                                <ns0:PaymentTerms> 
                                        <ns0:TermId> 
                                        </ns0:TermId> 
                                        <ns0:UserArea> 
                                            <Intuit:PaymentMethod> 
                                                    <Intuit:MethodId> 
                                                    </Intuit:MethodId> 
                                                    <Intuit:CCInfo> 
                                                        <Intuit:AccountNumber> 
                                                        </Intuit:AccountNumber> 
                                                    </Intuit:CCInfo> 
                                            </Intuit:PaymentMethod> 
                                        </ns0:UserArea> 
                                </ns0:PaymentTerms> 
                                <ns0:Parties> 
                                        <ns0:CustomerParty> 
                                            <ns0:PartyId /> 
                                            <ns0:Addresses> 
                                                    <ns0:PrimaryAddress> 
                                                        <ns0:PostalCode> 
                                                        </ns0:PostalCode> 
                                                    </ns0:PrimaryAddress> 
                                            </ns0:Addresses> 
                                            <ns0:Contacts> 
                                                    <ns0:PrimaryContact> 
                                                        <ns0:Person> 
                                                                <ns0:PersonName> 
                                                                    <ns0:FamilyName> 
                                                                    </ns0:FamilyName> 
                                                                </ns0:PersonName> 
                                                        </ns0:Person> 
                                                        <ns0:Telephone> 
                                                        </ns0:Telephone> 
                                                        <ns0:UserArea> 
                                                                <Intuit:AuthorizationId> 
                                                                </Intuit:AuthorizationId> 
                                                        </ns0:UserArea> 
                                                    </ns0:PrimaryContact> 
                                            </ns0:Contacts> 
                                        </ns0:CustomerParty> 
                                </ns0:Parties> 
                            </ns0:Header> 
                    </ns0:SalesOrder> 
                </ns0:DataArea> 
                </ns0:GetSalesOrder>";

        /// <summary>
        /// Configuration entries
        /// </summary>
        private const String m_activateURLKey = "Endpoint.OAuth2.ActivateClient";
        /// <summary>
        /// Key looked up in ProductUrlConfiguration by GetBearerToken to build the token endpoint.
        /// </summary>
        private const String m_bearerTokenURLKey = "Endpoint.OAuth2.BearerToken";
        /// <summary>
        /// Key for the order lookup endpoint used by FetchOrderDetails for the first attempt and
        /// every retry.
        /// </summary>
        private const String m_orderLookupURLKey = "Endpoint.eStore.OrderLookup";

        /// <summary>
        /// Client private auth key
        /// </summary>
        public const string CLIENT_PRIVATE_AUTH_KEY = "Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.PrivateAuth";

        /// <summary>
        /// Inserted verbatim into the request; a null ID makes string.Replace remove the
        /// placeholder, leaving an empty Id element.
        /// </summary>
        String m_orderID;
        #endregion

        #region Ctor
        /// <summary>
        /// Only stores the ID; no request is made and nothing is checked until FetchOrderDetails
        /// runs.
        /// </summary>
        public OrderDetails(String orderID)
        {
            m_orderID = orderID;
        }

        #endregion
        /// <summary>
        /// Returns true only when one of up to three POSTs (the first plus two retries) yields a
        /// reply that ParseResponse accepts; a null token means no request is sent and the result
        /// is false.
        /// </summary>
        public bool FetchOrderDetails()
        {
            // Stays false on every path that does not reach a successful parse, including the
            // catch, since nothing after a true assignment can throw out of the try.
            bool status = false;

            try
            {
                //Get OAth credentials
                BearerTokenResponse response = GetAuthToken();
                // GetAuthToken returns null when credentials or the token could not be obtained;
                // those stages have already logged and sent their own metrics.
                if (response != null)
                {
                    //Get current timestamp
                    String timeStamp = DateTime.Now.ToString("o");

                    /// Replace the current timestamp in the request
                    String request = m_requestStr.Replace("CurrentTimeStampPlaceHolder", timeStamp);
                    /// Replace orderID in the request
                    request = request.Replace("orderIDPlaceholder", m_orderID);
                    //Endpoint for eStore order lookup

                    //Get Endpoint based on environment
                    //If there is exception while fetching endpoint, it will be handled by the catch
                    Endpoint endPoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, m_orderLookupURLKey);

                    // Headers are added once to this endpoint object, which the retries reuse, so
                    // all attempts carry the same token, offering ID and transaction ID.
                    endPoint.BasicHttpBinding.CustomHeadersList.Add(@"Authorization:bearer " + response.access_token);
                    endPoint.BasicHttpBinding.CustomHeadersList.Add(@"intuit_offeringId:" + m_offeringID);
                    // A fresh GUID per FetchOrderDetails call, not per attempt.
                    endPoint.BasicHttpBinding.CustomHeadersList.Add(@"intuit_tid:" + Guid.NewGuid());
                    endPoint.BasicHttpBinding.CustomHeadersList.Add(@"intuit_locale:en_US");

                    IWebResponse rs = Ioc.Resolve<IWebResponse>();
                    String strWebResponse = rs.GetPostResponse(endPoint, request, System.Text.Encoding.UTF8);
                    
                    // An unparseable or empty reply becomes false here instead of an exception,
                    // which is what lets the retry branch run.
                    status = ParseResponse(strWebResponse);

                    if (status == true)
                    {
                        SendOrderLookupMetrics(new Dictionary<string, string>() { { "FetchOrderDetails", VAL_SUCCESS } });
                    }
                    else
                    {
                        IBaseConfiguration wte = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);
                        // Retries are on unless the setting is present and false.
                        if (wte.GetBoolean("Intuit.Dalvevik.Wte.Service.OrderLookup.RetrySupported", true))
                        {
                            SendOrderLookupMetrics(new Dictionary<string, string>() { { "FetchOrderDetails", VAL_FAILURE }, { KEY_REASON, "Retrying as orderlookup failed" } });
                            // The wait applies before each retry, so a configured 2000 ms gives up
                            // to 4000 ms of sleep over the two retries, blocking the calling
                            // thread.
                            int totalWaitTime = wte.GetInteger("Intuit.Dalvevik.Wte.Service.OrderLookup.WaitTimeBeforeRetryInMiliSecond");

                            // Counts retries only: the loop runs with 1 and then 2, so the initial
                            // attempt is not included.
                            int retryNo = 1;

                            //If FetchOrderDetails fails, retry up to two more times
                            do
                            {
                                System.Threading.Thread.Sleep(totalWaitTime);
                                // An exception here leaves the loop at once through the outer
                                // catch and the method returns false.
                                strWebResponse = rs.GetPostResponse(endPoint, request, System.Text.Encoding.UTF8);
                                status = ParseResponse(strWebResponse);

                                if (status == true)
                                {
                                    // attemptCount is the retry number, so a success on the third
                                    // POST reports 2.
                                    SendOrderLookupMetrics(new Dictionary<string, string>() { { "FetchOrderDetails", VAL_SUCCESS }, { "attemptCount", retryNo.ToString() } });
                                    break;
                                }
                                else
                                {
                                    SendOrderLookupMetrics(new Dictionary<string, string>() { { "FetchOrderDetails", VAL_FAILURE }, { KEY_REASON, "Orderlookup retry " + retryNo.ToString() + " failed" } });
                                }

                                retryNo++;
                            } while (retryNo <= 2);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from endpoint building, resolution or the POSTs end here and are only
                // logged; no metrics event is sent for them.
                Logger.Instance().Error("Exception in FetchOrderDetails", e);
            }

            return status;
        }

        /// <summary>
        /// Two steps in order: base64 Basic credentials, then a bearer token; returns null if
        /// either step yields nothing.
        /// </summary>
        internal BearerTokenResponse GetAuthToken()
        {
            BearerTokenResponse response = null;
            String credentials = ActivateClient();
            if (!string.IsNullOrEmpty(credentials))
            {
                response = GetBearerToken(credentials);
            }

            return response;
        }

        /// <summary>
        /// Activate Client API for getting access token
        /// </summary>
        /// <returns></returns>
        private String ActivateClient()
        {
            // Stored credentials are tried first, so activation runs only when none are stored or
            // decryption produced an empty string.
            String base64Credentials = RetrieveCredentials();
            if (string.IsNullOrEmpty(base64Credentials))
            {
                ActivateClientResponse activateClientResponse = null;

                // The environment setting defaults to Prod; only a case-insensitive match of
                // preprod selects the preprod token, any other value selects prod.
                bool isPreprod = string.Compare(ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString("Intuit.Dalvevik.Wte.Service.Authentication.ServerEnvironment", "Prod"), "preprod", StringComparison.OrdinalIgnoreCase) == 0;
                string strAppToken = isPreprod ? "<PREPROD_APP_TOKEN>" : "<PROD_APP_TOKEN>";
                // Form-encoded body carrying the app token and the offering ID as the client
                // context.
                string request = @"x_app_token=" + strAppToken + @"&x_client_context=" + this.m_offeringID;

                // Endpoint for activate client
                Endpoint endPoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, m_activateURLKey);
                IWebResponse rs = Ioc.TryResolve<IWebResponse>();
                try
                {
                    // A null or malformed reply makes this or the next line throw, leaving
                    // base64Credentials as it was returned by RetrieveCredentials (null or empty).
                    activateClientResponse = JsonConvert.DeserializeObject<ActivateClientResponse>(rs.GetPostResponse(endPoint, request, System.Text.Encoding.UTF8));

                    // Client ID and secret joined with a colon and base64-encoded as UTF-8, the
                    // form GetBearerToken puts after Basic; for example ID a and secret b give a:b
                    // and then YTpi.
                    string credentials = activateClientResponse.client_id + ":" + activateClientResponse.client_secret;
                    base64Credentials = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(credentials));
                    
                    // Stores the base64 form, which is what RetrieveCredentials returns later, so
                    // both sources give GetBearerToken the same shape of value; SaveCredentials
                    // handles its own errors.
                    SaveCredentials(base64Credentials);
                }
                catch (Exception e)
                {
                    Logger.Instance().Error("Exception in ActivateClient", e);
                    SendOrderLookupMetrics(new Dictionary<string, string>() { { "ActivateClient", VAL_FAILURE }, { KEY_REASON, e.Message } });
                }
            }

            // Null or empty here makes GetAuthToken skip the token request.
            return base64Credentials;
        }


        /// <summary>
        /// Performs a client credentials grant using the base64 credentials as HTTP Basic
        /// authorization; returns null if the endpoint, request or JSON deserialization fails.
        /// </summary>
        private BearerTokenResponse GetBearerToken(String credentials)
        {
            BearerTokenResponse tokenResponse = null;

            try
            {
                // Endpoint for obtaining access token    
                Endpoint endPoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, m_bearerTokenURLKey);
                endPoint.BasicHttpBinding.CustomHeadersList.Add("Authorization:" + "Basic " + credentials);


                IWebResponse rs = Ioc.TryResolve<IWebResponse>();
                string request = "grant_type=client_credentials";

                // The reply is deserialized into BearerTokenResponse, whose access_token
                // FetchOrderDetails sends as the bearer value.
                tokenResponse = JsonConvert.DeserializeObject<BearerTokenResponse>(rs.GetPostResponse(endPoint, request, System.Text.Encoding.UTF8));
            }
            catch (Exception e)
            {
                Logger.Instance().Error("Exception in GetBearerToken", e);
                SendOrderLookupMetrics(new Dictionary<string, string>() { { "GetBearerToken", VAL_FAILURE }, { KEY_REASON, e.Message } });
            }

            return tokenResponse;
        }
        /// <summary>
        /// AES-encrypts the UTF-8 bytes of the credentials and base64-encodes the ciphertext, using
        /// a key and IV made from the UTF-8 bytes of the two constant strings.
        /// DecryptClientCredentials uses the same pair, so the stored value decrypts back to what
        /// went in.
        /// </summary>
        private String EncryptClientCredentials(String credentials)
        {
            string encryptedCredentials = string.Empty;
            try
            {
                encryptedCredentials = Convert.ToBase64String(new AESEncryptionProvider(System.Text.Encoding.UTF8.GetBytes("KEY_PLACEHOLDER_"), System.Text.Encoding.UTF8.GetBytes("IV_PLACEHOLDER__")).Encrypt(System.Text.Encoding.UTF8.GetBytes(credentials)));                
            }
            catch (Exception e)
            {
                Logger.Instance().Error("Exception in EncryptClientCredentials", e);
                SendOrderLookupMetrics(new Dictionary<string, string>() { { "EncryptClientCredentials", VAL_FAILURE }, { KEY_REASON, e.Message } });
            }

            // Empty on failure, which SaveCredentials treats as nothing to store.
            return encryptedCredentials;
        }

        /// <summary>
        /// Reverses EncryptClientCredentials: base64-decode, AES-decrypt with the same key and IV,
        /// then read UTF-8; returns empty if the stored value is not valid base64 or does not
        /// decrypt.
        /// </summary>
        private String DecryptClientCredentials(String credentials)
        {
            string decryptedCredentials = string.Empty;
            try
            {
                AESEncryptionProvider aesEncryptionProvider = new AESEncryptionProvider(System.Text.Encoding.UTF8.GetBytes("KEY_PLACEHOLDER_"), System.Text.Encoding.UTF8.GetBytes("IV_PLACEHOLDER__"));
                decryptedCredentials = System.Text.Encoding.UTF8.GetString(aesEncryptionProvider.Decrypt(Convert.FromBase64String(credentials)));
                
            }
            catch (Exception e)
            {
                Logger.Instance().Error("Exception in DecryptClientCredentials", e);
                SendOrderLookupMetrics(new Dictionary<string, string>() { { "DecryptClientCredentials", VAL_FAILURE }, { KEY_REASON, e.Message } });
            }
            return decryptedCredentials;
        }

        /// <summary>
        /// Returns null when the preferences are missing or hold no value under
        /// CLIENT_PRIVATE_AUTH_KEY, and empty when decryption fails; ActivateClient treats both as
        /// no credentials.
        /// </summary>
        private String RetrieveCredentials()
        {
            string decryptedCredentials = null;
            try
            {
                // Credentials are kept in the preferences store, apart from the WntaConfiguration
                // settings read elsewhere in this class.
                IBaseConfiguration wteConfiguration = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);

                if (wteConfiguration != null)
                {
                    String encryptedCredentials = wteConfiguration.GetString(CLIENT_PRIVATE_AUTH_KEY, "");
                    if (!string.IsNullOrEmpty(encryptedCredentials))
                    {
                        decryptedCredentials = DecryptClientCredentials(encryptedCredentials);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error("Exception in RetrieveCredentials", e);
                SendOrderLookupMetrics(new Dictionary<string, string>() { { "RetrieveCredentials", VAL_FAILURE }, { KEY_REASON, e.Message } });
            }

            return decryptedCredentials;
        }

        /// <summary>
        /// Encrypts the credentials and writes them under CLIENT_PRIVATE_AUTH_KEY, then hands the
        /// preferences to StoreConfiguration; nothing is written if the preferences are missing or
        /// encryption returned empty.
        /// </summary>
        private void SaveCredentials(String credentials)
        {
            try
            {
                String encryptedCredentials = EncryptClientCredentials(credentials);
                IBaseConfiguration wteConfiguration = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);
                if (wteConfiguration != null)
                {
                    if (!string.IsNullOrEmpty(encryptedCredentials))
                    {
                        wteConfiguration.SetString(CLIENT_PRIVATE_AUTH_KEY, encryptedCredentials);
                        ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, wteConfiguration);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error("Exception in SaveCredentials", e);
                SendOrderLookupMetrics(new Dictionary<string, string>() { { "SaveCredentials", VAL_FAILURE }, { KEY_REASON, e.Message } });
            }
        }

        /// <summary>
        /// Returns true only when the reply has a primary address with at least one AddressLine and
        /// has PostalCode, City and StateOrProvince children, and sets the Billing properties from
        /// them.
        /// </summary>
        private bool ParseResponse(string webResponse)
        {
            bool status = false;
            try
            {
                if (!string.IsNullOrEmpty(webResponse))
                {
                    XmlDocument document = new XmlDocument();
                    // A null resolver stops XmlDocument from fetching any external resource, such
                    // as a DTD, that the reply refers to.
                    document.XmlResolver = null;
                    document.LoadXml(webResponse);
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(document.NameTable);
                    // Binds the prefix x to whatever namespace the root element uses, so the path
                    // below matches as long as every element on it shares that namespace.
                    nsmgr.AddNamespace("x", document.DocumentElement.NamespaceURI);
                    // Expects a ShowSalesOrder root; any other root or a missing element along the
                    // path gives null and takes the not-found branch.
                    XmlNode addressNode = document.SelectSingleNode("/x:ShowSalesOrder/x:DataArea/x:SalesOrder/x:Header/x:Parties/x:CustomerParty/x:Addresses/x:PrimaryAddress", nsmgr);

                    if (addressNode != null)
                    {
                        XmlNodeList AddressLineNodes = addressNode.SelectNodes("x:AddressLine", nsmgr);
                        // Only the first AddressLine is kept; with none, the method returns false
                        // without logging or sending a metric.
                        if (AddressLineNodes.Count > 0)
                        {
                            BillingAddress = AddressLineNodes[0].InnerText;

                            XmlNode PostalCodeNode = addressNode.SelectSingleNode("x:PostalCode", nsmgr);
                            // A missing PostalCode, City or StateOrProvince node throws here or
                            // below, and the catch returns false after BillingAddress has already
                            // been set.
                            BillingPostalCode = PostalCodeNode.InnerText;

                            XmlNode CityNode = addressNode.SelectSingleNode("x:City", nsmgr);
                            BillingCity = CityNode.InnerText;

                            XmlNode StateNode = addressNode.SelectSingleNode("x:StateOrProvince", nsmgr);
                            BillingState = StateNode.InnerText;

                            status = true;
                        }
                    }
                    else
                    {
                        Logger.Instance().Error("ParseResponse : address node not found in orderlookup response.");
                        SendOrderLookupMetrics(new Dictionary<string, string>() { { "ParseResponse", VAL_FAILURE }, { KEY_REASON, "Address node not found in orderlookup response" } });
                    }
                }
                else
                {
                    Logger.Instance().Error("ParseResponse : orderlookup response is empty");
                    SendOrderLookupMetrics(new Dictionary<string, string>() { { "ParseResponse", VAL_FAILURE }, { KEY_REASON, "Orderlookup response is empty" } });
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error("Exception in ParseResponse", e);
                SendOrderLookupMetrics(new Dictionary<string, string>() { { "ParseResponse", VAL_FAILURE }, { KEY_REASON, e.Message } });
            }
            return status;
        }

        /// <summary>
        /// Publishes an OrderLookup metrics event carrying the given stage and reason entries;
        /// errors are only logged, so it never throws into the catch blocks that call it.
        /// </summary>
        private void SendOrderLookupMetrics(System.Collections.Generic.Dictionary<string, string> properties)
        {
            try
            {
                Dalvevik.Wte.Kernel.ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null, new MetricsAggregatorEventArgs(EVENT_ORDERLOOKUP, properties));
            }
            catch(Exception e)
            {
                Logger.Instance().Error("OrderDetails::SendOrderLookupMetrics - Error in sending metrics", e);
            }
        }
    }
}
