/*
 * Fetches a public transport key from a remote service and encrypts text with it. GetIDPSPublicKey
 * first gets an OAuth2 bearer token. It then loads the key endpoint from product URL
 * configuration, replacing the address when the fallback experiment returns one, and adds an
 * Accept header plus custom headers that carry the token, originating IP, offering ID and app ID.
 * The request goes through an IWebResponse resolved from the IoC container, and the JSON reply is
 * deserialized into a TransportKey. GetIDPSEncryption hands text, a public key and its version to
 * CryptoManagerService. Both methods log a failure and rethrow it, so callers must handle the
 * exception.
 */
using System;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.URLFallback;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Newtonsoft.Json;
using Intuit.Dalvevik.Wte.Service.Security;
using Intuit.Dalvevik.Wte.Service.EasyStep;

namespace Intuit.Dalvevik.Wte.Service.Import.IDPS
{
    static class IDPSUtility
    {
        /// <summary>
        /// Read once, when the class is first used, from the same configuration section as the app
        /// ID, and sent on every key request as the offering ID header.
        /// </summary>
        private static string offeringID = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration)
                         .GetString(DataStoreConstants.OfferingIDKey);
        public static TransportKey GetIDPSPublicKey()
        {
            try
            {
                
                // A token is requested on every call. A null or empty access_token leads to the
                // "Empty or null bearer token" exception before any endpoint work is done.
                OAuth2Base token = new OAuth2Base();
                BearerTokenResponse bearerToken = token.GetAuthToken();
                if (!String.IsNullOrEmpty(bearerToken.access_token))
                {
                    string fallbackUrl = string.Empty;
                    string appId = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration)
                         .GetString(DataStoreConstants.ApplicationIDKey);
                    Endpoint endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, "Endpoint.Financial.TransportKey");
                    // The fallback is keyed by the config entry name without its "Endpoint."
                    // prefix. A non-empty result replaces the configured address, and an empty
                    // result keeps it.
                    fallbackUrl = URLFallbackExperiment.GetFallbackURL("Financial.TransportKey");
                    if (fallbackUrl != String.Empty)
                    {
                        endpoint.Address = fallbackUrl;
                    }
                    if (endpoint != null)
                    {
                        // Each custom header is written as "Name: value". The Authorization header
                        // puts the scheme constant between the name and the token, giving "Name:
                        // Scheme token".
                        endpoint.BasicHttpBinding.Headers.Accept = ImportConstant.idpsHeaderAccept;

                        endpoint.BasicHttpBinding.CustomHeadersList.
                        Add(String.Format("{0}: {1} {2}", ImportConstant.idpsCustomHeaderAuthorization, ImportConstant.idpsCustomHeaderAuthorizationType, bearerToken.access_token));

                        endpoint.BasicHttpBinding.CustomHeadersList.
                        Add(String.Format("{0}: {1}", ImportConstant.idpsCustomHeaderCacheControl, ImportConstant.idpsCustomHeaderCacheControlValue));

                        endpoint.BasicHttpBinding.CustomHeadersList.
                        Add(String.Format("{0}: {1}", ImportConstant.idpsCustomHeaderCountry, ImportConstant.idpsCustomHeaderCountryValue));

                        endpoint.BasicHttpBinding.CustomHeadersList.
                        Add(String.Format("{0}: {1}", ImportConstant.idpsCustomHeaderLocale, ImportConstant.idpsCustomHeaderLocaleValue));

                        endpoint.BasicHttpBinding.CustomHeadersList.
                        Add(String.Format("{0}: {1}", ImportConstant.idpsCustomHeaderDomain, ImportConstant.idpsCustomHeaderDomainValue));

                        // Connectivity.GetIPAddress is evaluated on each call, not cached with the
                        // other values.
                        endpoint.BasicHttpBinding.CustomHeadersList.
                        Add(String.Format("{0}: {1}", ImportConstant.idpsCustomHeaderOriginatingIP, Connectivity.GetIPAddress()));

                        endpoint.BasicHttpBinding.CustomHeadersList.
                        Add(String.Format("{0}: {1}", ImportConstant.idpsCustomHeaderOfferingId, offeringID));

                        endpoint.BasicHttpBinding.CustomHeadersList.
                        Add(String.Format("{0}: {1}", ImportConstant.idpsCustomHeaderAppId, appId));

                        IWebResponse service = Factory.Ioc.TryResolve<IWebResponse>();
                        if (service != null)
                        {
                            // The address is used as a format string, and any {0} placeholder is
                            // replaced with EasyStepActions.MachineId. For example, ".../keys/{0}"
                            // becomes ".../keys/" followed by the machine id. A brace that is not
                            // a valid placeholder makes String.Format throw a FormatException.
                            endpoint.Address = String.Format(endpoint.Address, EasyStepActions.MachineId);
                            // A null result triggers the "Empty response" exception. Any non-null
                            // string, even an empty one, goes on to deserialization.
                            var result = service.GetResponse(endpoint, true, ImportConstant.idpsUserAgent);
                            if (result != null)
                            {
                                Logger.Instance().Debug("Get Transport Key - IDPS success.");
                                // The JSON fields map onto TransportKey's properties of the same
                                // names.
                                return JsonConvert.DeserializeObject<TransportKey>(result);
                            }
                            else
                                throw new Exception("Empty response for TransportKey call.");
                        }
                        else
                            throw new Exception("Web Response dependency not resolved.");
                    }
                    else
                        throw new Exception("Endpoint for TransportKey is null.");

                }
                else
                    throw new Exception("Empty or null bearer token.");
            }
            catch (Exception exception)
            {
                // Every failure is logged once here and rethrown with a bare throw, which keeps
                // the original stack trace. This includes the exceptions thrown above for a
                // missing token, endpoint, dependency or response.
                Logger.Instance().Error(ImportConstant.ErrorInIDPSCall, exception);
                throw;
            }
        }


        /// <summary>
        /// Passes input, publicKey and keyVersion straight to CryptoManagerService.IDPSEncryption
        /// and returns its output unchanged. Errors are logged under their own constant and
        /// rethrown.
        /// </summary>
        public static string GetIDPSEncryption(string input, string publicKey, int keyVersion)
        {
            try
            {
                CryptoManagerService cryptoManager = new CryptoManagerService();

                string TransportKeyEncryptionOutput = cryptoManager.IDPSEncryption(input, publicKey, keyVersion);

                Logger.Instance().Debug("Transport Key Encryption success.");
                return TransportKeyEncryptionOutput;
            }
            catch (Exception exception)
            {
                Logger.Instance().Error(ImportConstant.LoggerErrorforIDPSEncryption, exception);
                throw;
            }
        }

    }
    /// <summary>
    /// Holds the key response. Every field is a string, so version has to be converted to an int
    /// before it can be used as GetIDPSEncryption's keyVersion.
    /// </summary>
    [JsonObject]
    class TransportKey
    {
        public string name { get; set; }
        public string version { get; set; }
        public string certVersion { get; set; }
        public string creationTime { get; set; }
        public string algorithm { get; set; }
        public string publicKey { get; set; }
    }
}
