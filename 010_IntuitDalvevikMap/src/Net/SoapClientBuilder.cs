/*
 * Creates a SOAP client by reflection from the type name in the endpoint's
 * SoapHttpBinding.SoapClientType, then points it at the endpoint address and applies the binding
 * timeout. Exceptions are logged and yield null.
 */
using System;
using System.Web.Services.Protocols;

namespace Intuit.Dalvevik.Map.Net
{
    public class SoapClientBuilder : ISoapClientBuilder
    {
        public SoapHttpClientProtocol GetSoapClient(Endpoint endpoint)
        {
            SoapHttpClientProtocol client = null;
            try
            {
                // The name is matched case-insensitively, and a missing type throws into the
                // catch. A type that is not a SoapHttpClientProtocol makes the as-cast produce
                // null, which is returned without logging.
                Type type = Type.GetType(endpoint.SoapHttpBinding.SoapClientType, true, true);
                if (type != null)
                {
                    client = Activator.CreateInstance(type) as SoapHttpClientProtocol;
                    if (client != null)
                    {
                        InitializeSoapClient(client, endpoint);
                    }
                }
            }
            catch (Exception e)
            {
                client = null;
                Logger.Instance().Error("SoapClientBuilder.GetSoapClient");
                Logger.Instance().Error(e);
            }
            return client;
        }
        
        internal bool InitializeSoapClient(SoapHttpClientProtocol client, Endpoint endpoint)
        {
            if (client == null || endpoint == null)
            {
                return false;
            }
            if (!ValidateEndpoint(endpoint))
            {
                return false;
            }
            client.Url = endpoint.Address;
            // SoapHttpClientProtocol reads Timeout in milliseconds.
            client.Timeout = endpoint.SoapHttpBinding.Timeout;
            return true;
        }

        /// <summary>
        /// Unlike EndpointBuilder.ValidateEndpoint, this needs only a SOAP binding and an address
        /// and does not look at SoapClientType.
        /// </summary>
        internal bool ValidateEndpoint(Endpoint endpoint)
        {
            if (endpoint == null)
            {
                return false;
            }
            if (endpoint.SoapHttpBinding == null)
            {
                return false;
            }
            if (String.IsNullOrEmpty(endpoint.Address))
            {
                return false;
            }
            return true;
        }

    }
}
