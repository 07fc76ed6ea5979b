/*
 * Supplies product-activation data through one shared instance. It fetches entitled activations
 * from a configured endpoint using an OAuth bearer token, and it answers requests for named
 * activation fields. It also checks that the activation and OAuth hosts answer over HTTPS, builds
 * the banner image and activation URLs, and verifies the signature of prd.ini. The machine
 * identifier is read once in the static constructor and reused for the entitlement query and the
 * machineId field. The SkipOII flag set by SkipOIIClicked is instance state read later by
 * GetProductActivationData, so it must be set before the data request to take effect. Most network
 * and configuration failures are logged under LOGGER_TAG and returned as null or false.
 */
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Map.Security;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.Contingency;
using Intuit.Dalvevik.Wte.Service.MachineIdentification;
using Intuit.Dalvevik.Wte.Service.Net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;

namespace Intuit.Dalvevik.Wte.Service.Activation
{
    /// <summary>
    /// Manages the Product Activation Service interface with the product
    /// </summary>
    public class ProductActivationService : IProductActivationService
    {
        // logger tag
        public const string LOGGER_TAG = "ProductActivation";

        //WNTA.config key for whether product activation feature is enabled or not
        private const string SHOW_PRODUCT_ACTIVATION = "Intuit.Dalvevik.Wte.UseCase.Startup.ShowProductActivation";

        private const string ImagesAbsolutePath = "pack://application:,,,/Images/";
        /// <summary>
        /// XPath passed to the WNTA config lookup in BannerImage to select the logo attribute of
        /// the activation resources entry.
        /// </summary>
        private const string ProductLogoXPath = "//@logo";

        //key name in UrlConfig.config corresponds to Product activation url
        private const string PRODUCT_ACTIVATION_URL_KEY = "OnLine.ProductActivation";
        /// <summary>
        /// When true, GetProductActivationData reports isActivationByOIIEnabled as false without
        /// asking PMCS; it lives on the singleton, so it keeps its value until SkipOIIClicked is
        /// called again.
        /// </summary>
        private bool SkipOII = false;
        /// <summary>
        /// Assigned once by the static constructor and sent both as alternateEntitlementCredential
        /// in the entitlement query and as the machineId data field.
        /// </summary>
        private static readonly string MACHINE_ID;

        // license file name (in product configuration directory)
        private const string LICENSE_FILE_NAME_KEY = "Intuit.Dalvevik.Wte.Service.Activation.ProductActivationService.LicenseFileName";

        // backup license file name (in product configuration directory)
        private const string BACKUP_LICENSE_FILE_NAME_KEY = "Intuit.Dalvevik.Wte.Service.Activation.ProductActivationService.BackupLicenseFileName";

        /// <summary>
        /// Endpoint name looked up in the product URL config; its Address is then used as a format
        /// string whose {0} receives the query string.
        /// </summary>
        private const string ENTITLED_PRODUCT_ACTIVATION_END_POINT = "Endpoint.EntitledProductActivations";

        private const string PRODUCT_ACTIVATION_MACHINE_ID = "Intuit.Dalvevik.Wte.Service.Activation.MachineId";

        private const string ICP_EDITION_NAME_HOME_AND_BUSINESS = "HB";
        private const string ICP_EDITION_NAME_SMALL_BUSINESS = "Biz";

        private const int MAX_ENTRY_SIZE = 1024;

        /// <summary>
        /// Resolved next to the calling assembly by ValidProductConfiguration before its signature
        /// is checked.
        /// </summary>
        private const string PRODUCT_ATTRIBUTES_FILE = "prd.ini";

        // the original edition name for this specific SKU
        public static string ORIGINAL_EDITION;

        /// <summary>
        /// When assigned, BannerImage returns this delegate's result and ignores the configured
        /// logo name.
        /// </summary>
        public static Func<Uri> BannerImageDelegate;

        // static singleton reference
        private static ProductActivationService instance = null;

        /// <summary>
        /// Runs before the class is first used, so MACHINE_ID is filled before any instance method
        /// reads it.
        /// </summary>
        static ProductActivationService()
        {
            MACHINE_ID = MachineIDUtility.MACHINE_ID;
        }

        /// <summary>
        /// Private so that callers can only reach the service through Instance.
        /// </summary>
        private ProductActivationService()
        {
        }

        /// <summary>
        /// ProductActivation singleton instance
        /// </summary>
        public static ProductActivationService Instance
        {
            get
            {
                // Created on first access and the same object is returned on every later call.
                if (instance == null)
                {
                    instance = new ProductActivationService();
                }
                return instance;
            }
        }

        /// <summary>
        /// Asks for a bearer token, builds the entitlement endpoint and query, adds auth and
        /// tracing headers, sends the request through the resolved IWebResponse, and deserializes
        /// the JSON body. Returns null if the endpoint is not configured, the body is blank, or any
        /// step throws. The transaction id is only appended to the error log once it has been
        /// generated.
        /// </summary>
        public ProductActivationsResponse GetAllEntitledProductActivations()
        {
            ProductActivationsResponse productActivationsResponse = null;
            string tid = null;

            try
            {
                var OAuth = new OAuth2Base();
                BearerTokenResponse bearerTokenResponse = OAuth.GetAuthToken();



                // A blank token stops the request here; the thrown exception is logged by the
                // catch below and the method returns null.
                if (string.IsNullOrWhiteSpace(bearerTokenResponse.access_token))
                {
                    throw new Exception("Empty or null bearer token.");
                }

                // Created after the token check and sent as the Intuit_tid header, so a failure
                // logged from this point on can be matched to the server request.
                tid = Guid.NewGuid().ToString();

                // Generate entitled product activation url
                Endpoint endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration,
                    ENTITLED_PRODUCT_ACTIVATION_END_POINT);

                if (endpoint == null)
                {
                    return null;
                }
                // With tax year "2023" and no edition, the query is like
                // "offset=0&limit=50&alternateEntitlementCredential=<machine
                // id>&attributeName_version=2023".
                endpoint.Address = string.Format(endpoint.Address,
                    BuildActivationsRequestQueryParameters(MACHINE_ID, "2023", null));

                Uri entitledProdUrlBaseUri = new Uri(endpoint.Address);
                // The Host header is taken from the formatted address, so it always matches the
                // URL actually requested.
                var host = entitledProdUrlBaseUri.Host;


                endpoint.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders()
                {
                    ContentType = "application/json",
                    Host = host
                };

                endpoint.BasicHttpBinding.CustomHeadersList.Add(string.Format("Authorization: Bearer {0}", bearerTokenResponse.access_token));
                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_locale:en_US");
                endpoint.BasicHttpBinding.CustomHeadersList.Add(string.Format("intuit_originatingip:{0}", Connectivity.GetIPAddress()));
                endpoint.BasicHttpBinding.CustomHeadersList.Add(string.Format("Intuit_tid: {0}", tid));

                // Get entitled product activations response
                var webResponse = Ioc.TryResolve<IWebResponse>();

                var response = webResponse.GetResponse(endpoint, true, string.Empty);

                // A blank body counts as a failure and is logged with the transaction id instead
                // of being deserialized.
                if (string.IsNullOrWhiteSpace(response))
                {
                    LoggerUtil.CloudLoggingError(LOGGER_TAG, "Get entitled product activations service is failed. Intuit_tid = " + tid);

                    return null;
                }

                // Malformed JSON throws here and is handled by the catch, which returns null.
                productActivationsResponse = JsonConvert.DeserializeObject<ProductActivationsResponse>(response);
            }
            catch (Exception e)
            {
                productActivationsResponse = null;

                LoggerUtil.CloudLoggingError(LOGGER_TAG,
                    "Get entitled product activations service is failed. Error message is : " + e.Message +
                    (string.IsNullOrWhiteSpace(tid) ? string.Empty : ". Intuit_tid = " + tid));
            }


            return productActivationsResponse;
        }

        /// <summary>
        /// Always returns a new empty list.
        /// </summary>
        public List<string> GetActivatedSKUs()
        {
            return new List<string>();
        }


        /// <summary>
        /// Returns the static ORIGINAL_EDITION, which stays null until something assigns it.
        /// </summary>
        public string GetCurrentSKUName()
        {
            return ORIGINAL_EDITION;
        }


        /// <summary>
        /// Gets the requested product activation data
        /// </summary>
        public ActivationGetDataResponse GetProductActivationData(List<string> data)
        {
            // Fields for names that were not requested keep their default values.
            var productData = new ActivationGetDataResponse();
            IBaseConfiguration productConfiguration = ConfigManager.GetConfiguration(ConfigConst.ProductAttributes);
            try
            {
                // Unrecognised names are ignored. Any exception, including one from a missing
                // product configuration, stops the loop, but fields that were already filled are
                // kept in the returned object.
                foreach (var item in data)
                {
                    switch (item)
                    {
                        case "platform":
                            productData.platform = "win";
                            continue;
                        case "taxYear":
                            productData.taxYear = "2023";
                            continue;
                        case "machineId":
                            productData.machineId = MACHINE_ID;
                            continue;
                        case "product":
                            // Only a "Business" product (case-insensitive) sets product to "Biz";
                            // any other value leaves product unset.
                            if (productConfiguration.GetString("Product").Equals("Business",
                                StringComparison.OrdinalIgnoreCase))
                            {
                                productData.product = ICP_EDITION_NAME_SMALL_BUSINESS;
                                continue;
                            }
                            // break only leaves the switch; the foreach then goes on to the next
                            // item, the same as continue.
                            break;
                        case "isActivationByOIIEnabled":
                            // The user's skip choice takes priority over the PMCS experiment flag.
                            productData.isActivationByOIIEnabled = SkipOII ? false : IsActivationByOIIExperimentEnabled();
                            continue;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(LOGGER_TAG, "Error on get product activation data.\n" + ex.Message);
            }

            return productData;
        }

        /// <summary>
        /// Check for HostConnections
        /// </summary>
        public bool VerifyHostConnections()
        {
            // Both endpoints must be configured. The OAuth host is probed first, and because the
            // checks are joined with && the entitlement host is not probed if the OAuth probe
            // fails.
            Endpoint entitledProdEndPoint =
                EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, ENTITLED_PRODUCT_ACTIVATION_END_POINT);
            if (entitledProdEndPoint == null)
            {
                return false;
            }
            Endpoint oAuthEndpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, "Endpoint.OAuth2.ActivateClient");
            if (oAuthEndpoint == null)
            {
                return false;
            }
            Uri entitledProdUrlBaseUri = new Uri(entitledProdEndPoint.Address);
            if (entitledProdUrlBaseUri == null)
            {
                return false;
            }
            Uri authUrlBaseUri = new Uri(oAuthEndpoint.Address);
            if (authUrlBaseUri == null)
            {
                return false;
            }
            return IsRemoteNameResolved(authUrlBaseUri.Host) && IsRemoteNameResolved(entitledProdUrlBaseUri.Host);
        }

        public Uri BannerImage
        {
            get
            {
                // Falls back to "ttax_logo" when the WNTA config has no logo value.
                var brandingFolderPath = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration,
                     "Intuit.Dalvevik.Wte.ProductActivationResources", ProductLogoXPath, "ttax_logo");

                if (BannerImageDelegate == null)
                {
                    return new Uri(ImagesAbsolutePath + brandingFolderPath + ".png", UriKind.Absolute);
                }
                else
                {
                    return BannerImageDelegate();
                }
            }
        }

        /// <summary>
        /// Get Product Activation url of the product from UrlConfig.config
        /// </summary>
        public Uri ProductActivationUrl
        {
            get
            {
                var url = ConfigManager.GetString(ConfigConst.ProductUrlConfiguration, PRODUCT_ACTIVATION_URL_KEY,
                    string.Empty);
                // HTML-escaped characters in the stored value are decoded, e.g. "&amp;" becomes
                // "&". A missing or blank key returns null. A malformed URL throws
                // UriFormatException.
                url = WebUtility.HtmlDecode(url);
                if (string.IsNullOrWhiteSpace(url))
                {
                    return null;
                }

                return new Uri(url);
            }
        }

        /// <summary>
        /// With no argument the flag is set to true; passing false clears it.
        /// </summary>
        public void SkipOIIClicked(bool clicked = true)
        {
            SkipOII = clicked;
        }

        /// <summary>
        /// Build activation data request query parameters.
        /// </summary>
        /// <param name="alternateEntitlementCredential">Machine id</param>
        /// <param name="taxYear">Tax year</param>
        /// <param name="edition">Edition (Optional parameter)</param>
        /// <returns></returns>
        private string BuildActivationsRequestQueryParameters(string alternateEntitlementCredential, string taxYear, string edition)
        {
            // ParseQueryString on an empty string gives a collection whose ToString URL-encodes
            // the values and joins them with "&".
            var queryParameters = HttpUtility.ParseQueryString(string.Empty);

            queryParameters["offset"] = "0";
            queryParameters["limit"] = "50";
            queryParameters["alternateEntitlementCredential"] = alternateEntitlementCredential;
            queryParameters["attributeName_version"] = taxYear;

            // The edition is added only when it is non-null; GetAllEntitledProductActivations
            // passes null, so no edition filter is sent there.
            if (edition != null)
            {
                queryParameters["attributeName_edition"] = edition;
            }

            return queryParameters.ToString();
        }

        /// <summary>
        /// Gets if product activation is enabled or not from WNTA config and PMCS as well
        /// </summary>
        /// <returns></returns>
        private bool ShowProductActivation()
        {
            // get WNTA config to see if product activation needs to be presented or not
            IBaseConfiguration wntaConfig = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration);

            // it needs to be enabled, unless there is no configuration object
            if (wntaConfig == null)
            {
                // The checks run in order: no WNTA config enables activation, then an amend SKU,
                // the WNTA flag, PMCS and the contingency experiment can each disable it. Both
                // flag lookups default to true.
                return true;
            }

            // if the product is upgraded to ammend-sku present the login page instead of the actvation page.
            if (IsAmendSKUProduct())
            {
                LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "Activation is set to false AmendSKU");
                return false;
            }

            // if set in the WNTA config to false then enabled is false
            if (!wntaConfig.GetBoolean(SHOW_PRODUCT_ACTIVATION, true))
            {
                LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "WNTA config for Activation is set to false");
                return false;
            }

            // if the feature is disabled through PMCS, then it needs to be disabled
            if (!Pmcs.Pmcs.FeatureState("productactivation", true))
            {
                LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "PMCS config for Activation is set to false");
                return false;
            }

            // hook up contingency to be checked for disabling the feature
            if (!ContingencyController.Instance.IsProductActivationEnabled)
            {
                LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "Experiment config for Activation is set to false");
            }

            // The contingency value is the final answer; the branch above only logs when it is
            // false.
            return ContingencyController.Instance.IsProductActivationEnabled;
        }

        /// <summary>
        /// gets the amend sku property from the product entitlement attributes config file
        /// true if the current product is an upgrade to the amend-sku
        /// </summary>
        /// <returns></returns>
        private bool IsAmendSKUProduct()
        {
            IBaseConfiguration ProductConfig = ConfigManager.GetConfiguration(ConfigConst.ProductEntitlementAttributes);

            // A missing entitlement attributes config, or a missing Attributes.Amend key, counts
            // as not amend.
            return ProductConfig != null && ProductConfig.GetBoolean("Attributes.Amend", false);
        }


        /// <summary>
        /// Used to check remote resolve with hostname
        /// </summary>
        /// <param name="domainName"></param>
        /// <returns></returns>
        private bool IsRemoteNameResolved(string domainName)
        {
            // Returns false only when the connection is reported as not secure, or when a
            // WebException has a name resolution, connect, send or receive failure status. Any
            // response, and any other exception such as an HTTP error status, counts as reachable
            // and returns true.
            try
            {
                WebRequest webRequest;
                webRequest = HttpWebRequest.Create(string.Format("https://{0}", domainName));

                return webRequest.GetResponse() != null;
            }
            catch (Exception ex)
            {
                if (WebError.IsConnectionNotSecure(ex))
                {
                    LoggerUtil.CloudLoggingError(LOGGER_TAG,
                        "The remote connection is not Secure. Error message: " + ex.Message);
                    return false;
                }
                else if (ex is WebException)
                {
                    var webException = ex as WebException;
                    if (webException != null && (webException.Status == WebExceptionStatus.NameResolutionFailure
                                                 || webException.Status == WebExceptionStatus.ConnectFailure || webException.Status == WebExceptionStatus.ReceiveFailure
                                                 || webException.Status == WebExceptionStatus.SendFailure))
                    {
                        LoggerUtil.CloudLoggingError(LOGGER_TAG,
                            string.Format("The remote name({0}) resolution is failed. Error message: " + ex.Message, domainName));
                        return false;
                    }
                }
                else
                {
                    // Non-web exceptions are logged but still fall through to return true.
                    LoggerUtil.CloudLoggingError(LOGGER_TAG,
                        string.Format("Error on remote name({0}) resolve. Error message: " + ex.Message, domainName));
                }
            }

            // Reached both when no response is returned and when an exception did not match any
            // failure condition above.
            return true;
        }

        /// <summary>
        /// Validate the product configuration
        /// </summary>
        /// <returns>True</returns>
        public bool ValidProductConfiguration()
        {
            try
            {
                //Product attribute file name.
                string prdINI = PathFinder.CombineWithAbsolutePathOfCallingAssembly(PRODUCT_ATTRIBUTES_FILE);

                // A missing file, or one that File.Exists cannot see because of permissions, fails
                // validation without a signature check.
                if (!File.Exists(prdINI))
                {
                    LoggerUtil.CloudLoggingError(LOGGER_TAG, "Production configuration(prd.ini) does not have sufficient permissions to read or not exists.");
                    return false;
                }

                FileSignatureHandler fileSignatureHandler = new FileSignatureHandler();
                // A bad signature is reported as InvalidSignatureException, which the first catch
                // turns into false.
                fileSignatureHandler.VerifySignature(prdINI);
                return true;
            }
            catch (InvalidSignatureException ex)
            {
                LoggerUtil.CloudLoggingError(LOGGER_TAG, "Invalid Signature Error on product configuration. Error message: " + ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(LOGGER_TAG, "Error on product configuration. Error message: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// PMCS defaults the feature to on; any exception from the lookup turns it off.
        /// </summary>
        public static bool IsActivationByOIIExperimentEnabled()
        {
            try
            {
                return Pmcs.Pmcs.FeatureState("activationbyoii", true);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
