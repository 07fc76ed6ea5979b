/*
 * Turns an XML fragment, given directly or read from a named configuration entry, into an Endpoint
 * by XML deserialization. It then checks the result with ValidateEndpoint. For a basic HTTP
 * binding that names a timeout key, it fills Timeout from the WntaConfiguration settings. Every
 * public builder logs failures and returns null instead of throwing, except
 * EndpointFromConfigDefault, which replaces null with a placeholder GET endpoint.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;

namespace Intuit.Dalvevik.Map.Net
{
    public static class EndpointBuilder
    {
        /// <summary>
        /// EndpointFromString already catches its own exceptions, so this catch covers failures
        /// raised while reading the configuration entry. A missing entry yields an empty string,
        /// which fails to deserialize and comes back as null.
        /// </summary>
        public static Endpoint EndpointFromConfig(string configName, string configEntry)
        {
            Endpoint endpoint = null;
            try
            {
                endpoint = EndpointFromString(ConfigManager.GetString(configName, configEntry, String.Empty));
            }
            catch (Exception e)
            {
                Logger.Instance().Error("EndpointBuilder.EndpointFromConfig - Could not build endpoint: " + configEntry + " from config: " + configName);
                Logger.Instance().Error(e);
            }
            return endpoint;
        }

        public static Endpoint EndpointFromString(string endpointXml)
        {
            Endpoint endpoint = null;
            try
            {
                endpoint = BuildEndpoint(endpoint, endpointXml);
                // Validation runs before the timeout step, so an invalid endpoint becomes null and
                // the check below skips the configuration lookup.
                if (!ValidateEndpoint(endpoint))
                {
                    endpoint = null;
                    Logger.Instance().Error("EndpointBuilder.EndpointFromString(): Invalid endpoint");
                }

                // Check Timeout Setting
                if (endpoint != null && endpoint.BasicHttpBinding != null && !String.IsNullOrEmpty(endpoint.BasicHttpBinding.TimeoutKey))
                {
                    IBaseImmutableConfiguration config = ConfigManager.GetConfiguration("WntaConfiguration");
                    // WebResponse.DefaultTimeout is passed as the fallback value for this lookup.
                    int timeout = config.GetInteger(endpoint.BasicHttpBinding.TimeoutKey, WebResponse.DefaultTimeout);
                    endpoint.BasicHttpBinding.Timeout = timeout;
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error("EndpointBuilder.EndpointFromString - Could not build endpoint: Xml:");
                Logger.Instance().Error(endpointXml);
                Logger.Instance().Error(e);
            }
            return endpoint;
        }

        [System.ComponentModel.Localizable(false)]
        public static Endpoint EndpointFromConfigDefault(string configName, string configEntry)
        {
            // The placeholder has an empty Address, so it would fail ValidateEndpoint; callers get
            // a non-null object rather than a usable endpoint.
            Endpoint endpoint = EndpointFromConfig(configName, configEntry);
            if (endpoint == null)
            {
                endpoint = new Endpoint();
                endpoint.Address = "";
                endpoint.BasicHttpBinding = new BasicHttpBindingType();
                endpoint.BasicHttpBinding.Method = "GET";
            }
            return endpoint;
        }

        static private Endpoint BuildEndpoint(Endpoint endpoint, string endpointXml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Endpoint));
            TextReader reader = new StringReader(endpointXml);
            endpoint = (Endpoint)serializer.Deserialize(reader);
            reader.Close();

            return endpoint;
        }
        
        /// <summary>
        /// Requires a non-empty Address and at least one binding. When BasicHttpBinding is present,
        /// only its Method is checked, even if SoapHttpBinding is also set. SoapClientType is
        /// checked only for a SOAP-only endpoint. Example: an address, a SoapHttpBinding with an
        /// empty SoapClientType and a BasicHttpBinding with Method GET returns true.
        /// </summary>
        static internal bool ValidateEndpoint(Endpoint endpoint)
        {
            if (endpoint == null)
            {
                return false;
            }

            if (String.IsNullOrEmpty(endpoint.Address))
            {
                return false;
            }

            if (endpoint.BasicHttpBinding == null && endpoint.SoapHttpBinding == null)
            {
                return false;
            }

            if (endpoint.BasicHttpBinding != null)
            {
                if (String.IsNullOrEmpty(endpoint.BasicHttpBinding.Method))
                {
                    return false;
                }
            }
            else if (endpoint.SoapHttpBinding != null && String.IsNullOrEmpty(endpoint.SoapHttpBinding.SoapClientType) )
            {
                return false;
            }

            return true;
        }
        
    }
}
