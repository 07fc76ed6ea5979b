/*
 * Calls a remote entitlement service over HTTP to fetch product activations or entitled products,
 * by machine id or by license id, and derives an edition or voucher code from the results. Each
 * fetch gets an OAuth bearer token, creates a fresh correlation id, loads its endpoint from
 * product URL configuration, fills the address placeholder with a query string, adds JSON, auth,
 * locale, origin-IP and transaction headers, sends through the IWebResponse resolved from Ioc, and
 * deserializes the JSON reply. Failures are logged and returned as null or empty rather than
 * thrown.
 */
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Activation;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Web;

namespace Intuit.Dalvevik.Wte.Service.ProductConfiguration
{
    /// <summary>
    /// Holds no instance state: every member is static, and each call builds its own token,
    /// endpoint and headers, so calls share nothing.
    /// </summary>
    public class EntitlementServiceClient
    {
        /// <summary>
        /// Keys looked up in the product URL configuration; activations use the first, while both
        /// product lookups share the second.
        /// </summary>
        private static readonly String ENTITLED_PRODUCT_ACTIVATION_END_POINT = "Endpoint.EntitledProductActivations";
        private static readonly String ENTITLED_PRODUCTS_END_POINT = "Endpoint.EntitledProducts";
        private const string LOGGER_TAG = "EntitlementServiceClient";
        /// <summary>
        /// Sent as attributeName_LicenseID on activation queries when the agent registry flag is
        /// set and the environment is not preprod.
        /// </summary>
        public const String DUMMY_LICENSE_CODE = "TTDUSICPL1CENSE0";
        /// <summary>
        /// Sent as activationSource whenever the registry flag is set, whatever the environment.
        /// </summary>
        public const String ICP_SOURCE = "ICP_TTD_US";

        /// <summary>
        /// Returns null on a blank token, a missing endpoint entry, a blank response or any
        /// exception, including a deserialization error, so callers must null-check.
        /// </summary>
        public static ProductActivationsResponse GetEntitledProductActivations(String machineId)
        {
            ProductActivationsResponse productActivationsResponse = null;
            string correlationId = null;
            try
            {
                LoggerUtil.CloudLoggingInfo(LOGGER_TAG, String.Format("Fetching entitled product activations for machineID: {0}", machineId));
                OAuth2Base oAuth2Base = new OAuth2Base();
                var b = oAuth2Base.GetAuthToken();
                // A blank access_token becomes an exception so that it reaches the shared catch
                // and is logged.
                if (String.IsNullOrWhiteSpace(b.access_token))
                {
                    throw new Exception("Empty or null bearer token.");
                }

                // Created only after the token check, so token failures are logged without an
                // Intuit_tid suffix; later errors carry this id, which is also sent as the
                // Intuit_tid header.
                correlationId = Guid.NewGuid().ToString();
                var endPoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, ENTITLED_PRODUCT_ACTIVATION_END_POINT);
                // A missing endpoint entry returns null without logging anything.
                if (endPoint == null)
                {
                    return null;
                }
                // The configured address is a format string whose {0} slot receives the query; for
                // machine id abc with no registry flag it gets
                // offset=0&limit=50&alternateEntitlementCredential=abc&attributeName_version=2023.
                // This must happen before the Uri is built, because the host is read from the
                // final address.
                endPoint.Address = string.Format(endPoint.Address, BuildActivationsRequestQueryParameters(machineId, "2023", true));
                Uri serviceUri = new Uri(endPoint.Address);
                String hostURI = serviceUri.Host;
                // The Host header is taken from the parsed address; a malformed address makes new
                // Uri throw, which ends in the catch.
                endPoint.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders
                {
                    ContentType = "application/json",
                    Host = hostURI
                };
                // Headers are added as raw name:value strings to the binding's custom list, the
                // first carrying the bearer token obtained above.
                endPoint.BasicHttpBinding.CustomHeadersList.Add(String.Format("Authorization: Bearer {0}", b.access_token));
                endPoint.BasicHttpBinding.CustomHeadersList.Add("intuit_locale:en_US");
                endPoint.BasicHttpBinding.CustomHeadersList.Add(string.Format("intuit_originatingip:{0}", Connectivity.GetIPAddress()));
                endPoint.BasicHttpBinding.CustomHeadersList.Add(String.Format("Intuit_tid: {0}", correlationId));
                var productActivationService = Ioc.TryResolve<IWebResponse>();
                // A blank body is handled as its own failure and logged with the correlation id.
                string responseString = productActivationService.GetResponse(endPoint, true, "");
                if (string.IsNullOrWhiteSpace(responseString))
                {
                    LoggerUtil.CloudLoggingError(LOGGER_TAG, "Get entitled product activations service is failed. Intuit_tid = " + correlationId);
                    return null;
                }
                productActivationsResponse = JsonConvert.DeserializeObject<ProductActivationsResponse>(responseString);
            }
            catch (Exception ex)
            {
                productActivationsResponse = null;
                // The Intuit_tid suffix is added only when the failure happened after the
                // correlation id was created.
                LoggerUtil.CloudLoggingError(LOGGER_TAG, "Get entitled product activations service is failed. Error message is : " + ex.Message + (string.IsNullOrWhiteSpace(correlationId) ? "" : ". Intuit_tid = " + correlationId));
            }
            return productActivationsResponse;
        }

        /// <summary>
        /// Builds a URL-encoded query whose parameter order follows insertion order, with the first
        /// argument sent as alternateEntitlementCredential. isActivation selects
        /// attributeName_version (activations) or featureName_version (products) for the tax year,
        /// and only the activation branch can add the registry-dependent attributes.
        /// </summary>
        private static string BuildActivationsRequestQueryParameters(string alternateEntitlementCredential, string taxYear, bool isActivation)
        {
            // ParseQueryString on an empty string gives an empty collection whose ToString joins
            // key=value pairs with & and URL-encodes the values.
            NameValueCollection queryString = HttpUtility.ParseQueryString(string.Empty);
            queryString["offset"] = "0";
            queryString["limit"] = "50";
            queryString["alternateEntitlementCredential"] = alternateEntitlementCredential;
            if (isActivation)
            {
                queryString["attributeName_version"] = taxYear;
                // With the agent registry flag set, activationSource is always added; license and
                // edition are added too unless the ServerEnvironment setting (Prod when absent)
                // equals preprod ignoring case, so Prod or PROD adds them and PreProd does not.
                if (IsSupportRegistry())
                {
                    queryString["activationSource"] = ICP_SOURCE;
                    if (!ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString("Intuit.Dalvevik.Wte.Service.Authentication.ServerEnvironment", "Prod").Equals("preprod", StringComparison.OrdinalIgnoreCase))
                    {
                        queryString["attributeName_LicenseID"] = DUMMY_LICENSE_CODE;
                        // Edition is the BIZ enum name when IsBiz is true, otherwise CSG.
                        queryString["attributeName_edition"] = ProductConfigurationService.IsBiz() ? VariantConst.EditionNames.BIZ.ToString() : VariantConst.EditionNames.CSG.ToString();
                    }
                }
            }
            else
            {
                queryString["featureName_version"] = taxYear;
            }
            return queryString.ToString();
        }

        /// <summary>
        /// For the license lookup, the licenseID value is not the license itself but names the
        /// header that carries it, added in GetEntitledProductsForLicense.
        /// </summary>
        private static string BuildActivationsRequestQueryParametersWithLicense()
        {
            NameValueCollection queryString = HttpUtility.ParseQueryString(string.Empty);
            queryString["offset"] = "0";
            queryString["limit"] = "50";
            queryString["licenseID"] = "headers:x-intuit-icp-license-id";
            return queryString.ToString();
        }

        /// <summary>
        /// Same flow and null-on-failure rules as GetEntitledProductActivations, but against the
        /// entitled-products endpoint with isActivation false, so the query carries
        /// featureName_version and never the registry-dependent attributes.
        /// </summary>
        public static EntitledProductsResponse GetEntitledProducts(String machineId)
        {
            EntitledProductsResponse entitledProductsResponse = null;
            string correlationId = null;
            try
            {
                LoggerUtil.CloudLoggingInfo(LOGGER_TAG, String.Format("Fetching entitled products for machineID: {0}", machineId));
                OAuth2Base oAuth2Base = new OAuth2Base();
                var b = oAuth2Base.GetAuthToken();
                if (String.IsNullOrWhiteSpace(b.access_token))
                {
                    throw new Exception("Empty or null bearer token.");
                }

                correlationId = Guid.NewGuid().ToString();
                var endPoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, ENTITLED_PRODUCTS_END_POINT);
                if (endPoint == null)
                {
                    return null;
                }
                endPoint.Address = string.Format(endPoint.Address, BuildActivationsRequestQueryParameters(machineId, "2023", false));
                Uri serviceUri = new Uri(endPoint.Address);
                String hostURI = serviceUri.Host;
                endPoint.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders
                {
                    ContentType = "application/json",
                    Host = hostURI
                };
                endPoint.BasicHttpBinding.CustomHeadersList.Add(String.Format("Authorization: Bearer {0}", b.access_token));
                endPoint.BasicHttpBinding.CustomHeadersList.Add("intuit_locale:en_US");
                endPoint.BasicHttpBinding.CustomHeadersList.Add(string.Format("intuit_originatingip:{0}", Connectivity.GetIPAddress()));
                endPoint.BasicHttpBinding.CustomHeadersList.Add(String.Format("Intuit_tid: {0}", correlationId));
                var productActivationService = Ioc.TryResolve<IWebResponse>();
                string responseString = productActivationService.GetResponse(endPoint, true, "");
                if (string.IsNullOrWhiteSpace(responseString))
                {
                    LoggerUtil.CloudLoggingError(LOGGER_TAG, "Get entitled products service is failed. Intuit_tid = " + correlationId);
                    return null;
                }
                entitledProductsResponse = JsonConvert.DeserializeObject<EntitledProductsResponse>(responseString);
            }
            catch (Exception ex)
            {
                entitledProductsResponse = null;
                LoggerUtil.CloudLoggingError(LOGGER_TAG, "Get entitled products service is failed. Error message is : " + ex.Message + (string.IsNullOrWhiteSpace(correlationId) ? "" : ". Intuit_tid = " + correlationId));
            }
            return entitledProductsResponse;
        }

        /// <summary>
        /// True only when HKLM\SOFTWARE\Intuit\TTAgent exists and holds a DWORD value named
        /// TurboTax equal to 1; a missing key, a string "1" or any other number gives false.
        /// </summary>
        public static bool IsSupportRegistry()
        {
            bool flag = false;
            try
            {
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Intuit\\TTAgent\\");
                if (registryKey != null)
                {
                    // Checking the name first keeps GetValueKind from being asked about a value
                    // that does not exist, and the kind check keeps non-integer data from reaching
                    // Convert.ToInt32.
                    if (registryKey.GetValueNames().Contains("TurboTax") && 
                        registryKey.GetValueKind("TurboTax").Equals(RegistryValueKind.DWord) && 
                        System.Convert.ToInt32(registryKey.GetValue("TurboTax", 0)) == 1)
                    {
                        LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "TTAgent registry key found in a system.");
                        flag = true;
                    }
                    registryKey.Close();
                }
            }
            catch (Exception ex)
            {
                // Any registry error, such as denied access, is logged as a warning and reported
                // as false.
                LoggerUtil.CloudLoggingWarn("Exception while reading agent key", ex);
            }
            return flag;
        }

        /// <summary>
        /// Get entitled products for a license
        /// </summary>
        /// <returns>Returns entitlement response</returns>
        public static EntitledProductsResponse GetEntitledProductsForLicense(String licenseId)
        {
            // Uses the same endpoint as GetEntitledProducts but identifies the user by license id
            // instead of machine id, returning null on the same failure paths.
            EntitledProductsResponse entitledProductsResponse = null;
            string correlationId = null;
            try
            {
                // The license id is logged only as its SHA-256 hash.
                LoggerUtil.CloudLoggingInfo(LOGGER_TAG, String.Format("Fetching entitled products for licenseId: {0}", Kernel.Encryption.SHA256Hashing(licenseId)));
                OAuth2Base oAuth2Base = new OAuth2Base();
                var b = oAuth2Base.GetAuthToken();
                if (String.IsNullOrWhiteSpace(b.access_token))
                {
                    throw new Exception("Empty or null bearer token.");
                }

                correlationId = Guid.NewGuid().ToString();
                var endPoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, ENTITLED_PRODUCTS_END_POINT);
                if (endPoint == null)
                {
                    return null;
                }
                // After the {0} slot is filled, the address is HTML-decoded, so entities such as
                // &amp; become literal characters before the Uri is parsed.
                endPoint.Address = WebUtility.HtmlDecode(string.Format(endPoint.Address, BuildActivationsRequestQueryParametersWithLicense()));
                Uri serviceUri = new Uri(endPoint.Address);
                String hostURI = serviceUri.Host;
                endPoint.BasicHttpBinding.Headers = new BasicHttpBindingTypeHeaders
                {
                    ContentType = "application/json",
                    Host = hostURI
                };
                endPoint.BasicHttpBinding.CustomHeadersList.Add(String.Format("Authorization: Bearer {0}", b.access_token));
                endPoint.BasicHttpBinding.CustomHeadersList.Add("intuit_locale:en_US");
                endPoint.BasicHttpBinding.CustomHeadersList.Add(string.Format("intuit_originatingip:{0}", Connectivity.GetIPAddress()));
                endPoint.BasicHttpBinding.CustomHeadersList.Add(String.Format("Intuit_tid: {0}", correlationId));
                // Here the license id travels in this header, which the query's licenseID value
                // refers to by name.
                endPoint.BasicHttpBinding.CustomHeadersList.Add(string.Format("x-intuit-icp-license-id: {0}", licenseId));
                var productActivationService = Ioc.TryResolve<IWebResponse>();
                string responseString = productActivationService.GetResponse(endPoint, true, "");
                if (string.IsNullOrWhiteSpace(responseString))
                {
                    LoggerUtil.CloudLoggingError(LOGGER_TAG, "Get entitled products service is failed. Intuit_tid = " + correlationId);
                    return null;
                }
                entitledProductsResponse = JsonConvert.DeserializeObject<EntitledProductsResponse>(responseString);
            }
            catch (Exception ex)
            {
                entitledProductsResponse = null;
                LoggerUtil.CloudLoggingError(LOGGER_TAG, "Get entitled products service is failed. Error message is : " + ex.Message + (string.IsNullOrWhiteSpace(correlationId) ? "" : ". Intuit_tid = " + correlationId));
            }
            return entitledProductsResponse;
        }

        /// <summary>
        /// Get Latest TurboTax edition for a license / person.
        /// </summary>
        public static string GetLatestEditionForLicense(String licenseId)
        {
            // Stays empty when the response has no products, the first product has no features, or
            // an exception occurs.
            string latestVariant = string.Empty;
            try
            {
                EntitledProductsResponse entitledProductsResponse = GetEntitledProductsForLicense(licenseId);

                // Only a null response, meaning any fetch failure, falls back to the configured
                // productSKU, or to empty when TryResolve yields null.
                if (entitledProductsResponse == null)
                {
                    IProductConfigurationService productConfigurationService = Ioc.TryResolve<IProductConfigurationService>();
                    return productConfigurationService != null ? productConfigurationService.GetProductConfigProperties().productSKU : string.Empty;
                }

                if (entitledProductsResponse.EntitledProducts != null && entitledProductsResponse.EntitledProducts.Count > 0)
                {
                    // Only the first entitled product is examined, and its feature named edition
                    // supplies the returned FeatureCode.
                    var productAttributes = entitledProductsResponse.EntitledProducts[0].Features;

                    if (productAttributes != null && productAttributes.Count > 0)
                    {
                        latestVariant = productAttributes.FirstOrDefault(s => s.Name == "edition").FeatureCode;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(LOGGER_TAG, "Exception in GetLatestEditionForLicense() . Error message is : " + ex.Message);
            }
            return latestVariant;
        }

        /// <summary>
        /// Get promo vouchers from license entitlement. 
        /// </summary>
        public static string GetVouchersFromLicenseEntitlement(String licenseId)
        {
            // Reads promotions from the product configuration properties rather than calling the
            // service; returns empty when the service cannot be resolved, the list is null or
            // empty, nothing matches, or an exception occurs.
            string voucherCode = string.Empty;
            try
            {
                IProductConfigurationService productConfigurationService = Ioc.TryResolve<IProductConfigurationService>();

                if (productConfigurationService != null)
                {
                    List<Activation.EntitledPromotions> EntitledPromotions = productConfigurationService.GetProductConfigProperties().voucherCodes;

                    if (EntitledPromotions != null && EntitledPromotions.Count > 0)
                    {
                        // Upper-casing makes the type match case-insensitive: with types PROMO
                        // then voucher, the second entry's PromoCode is returned.
                        Activation.EntitledPromotions firstPromotionItem = EntitledPromotions.FirstOrDefault(s => s.PromoCodeType.ToUpper() == "VOUCHER");
                        voucherCode = firstPromotionItem != null ? firstPromotionItem.PromoCode : string.Empty;
                        LoggerUtil.CloudLoggingInfo(LOGGER_TAG, "Found voucher code entry in the entitlement.");
                    }
                    else
                    {
                        // A null or empty promotion list is logged as a warning and leaves the
                        // empty default.
                        LoggerUtil.CloudLoggingWarn(LOGGER_TAG, "No promo vouchers found in the entitlement.");
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerUtil.CloudLoggingError(LOGGER_TAG, "Exception in GetVouchersFromLicenseEntitlement() . Error message is : " + ex.Message);
            }
            return voucherCode;
        }
    }
}
