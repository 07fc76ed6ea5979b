/*
 * Tests the entitled-products client against a local entitlement server and holds helpers that
 * other account tests reuse. EndpointXml turns an address into the serialized Endpoint that
 * product URL settings hold. Configure writes the bearer-token and entitled-products endpoints,
 * and optionally the activate-client endpoint, into TestSettings. The test expects an empty
 * product list until the server records an entitlement, then the product for that machine only,
 * and null when there is no client activation.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Activation;
using Intuit.Dalvevik.Wte.Service.ProductConfiguration;
using LocalServers;
using Xunit;

namespace Tests.Account
{
    [Collection("ConfigManager")]
    public class EntitlementServiceClientTests
    {
        /// <summary>
        /// The order, activation and purchase tests reuse this Wnta module text.
        /// </summary>
        internal const string OfferingIni = "[Intuit]\r\nDalvevik.Wte.Service.TaxReturnSync.CFP.OfferingId=Intuit.tax.desktop\r\n";

        internal static string EndpointXml(string address)
        {
            // An address containing {0} gets GET and any other gets POST. For example,
            // "entitledproducts?{0}" gives GET and "token" gives POST.
            var endpoint = new Endpoint { Address = address, BasicHttpBinding = new BasicHttpBindingType { Method = address.Contains("{0}") ? "GET" : "POST" } };
            var text = new StringWriter();
            // With no declaration and no indenting, the XML has no line breaks, so it fits in one
            // INI value.
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = false }))
                new XmlSerializer(typeof(Endpoint)).Serialize(writer, endpoint);
            return text.ToString();
        }

        // Product URLs and settings come from INI files; the client's token comes from the activate-client and bearer-token exchange.
        private static TestSettings Configure(EntitlementServer server, bool withClientActivation)
        {
            // Every test that talks to the server registers a WebResponse for IWebResponse before
            // the settings are built.
            Ioc.Register<IWebResponse>(new WebResponse());
            return new TestSettings(ConfigConst.ProductUrlConfiguration, "[Endpoint]\r\n" +
                (withClientActivation ? "OAuth2.ActivateClient=" + EndpointXml(server.BaseUrl + "activate") + "\r\n" : "") +
                "OAuth2.BearerToken=" + EndpointXml(server.BaseUrl + "token") + "\r\n" +
                "EntitledProducts=" + EndpointXml(server.BaseUrl + "entitledproducts?{0}") + "\r\n",
                ConfigConst.WntaConfiguration, OfferingIni);
        }

        [Fact]
        public void EntitledProductsAreEmptyUntilPaidAndNeedTheClientToken()
        {
            using (var server = new EntitlementServer())
            {
                using (Configure(server, true))
                {
                    EntitledProductsResponse unpaid = EntitlementServiceClient.GetEntitledProducts("machine-1");
                    Assert.NotNull(unpaid);
                    Assert.Empty(unpaid.EntitledProducts);
                    // The query carries the machine id as the alternate credential and a feature
                    // version of 2023. The test gives no year, so the client adds it.
                    Assert.Contains("alternateEntitlementCredential=machine-1", server.LastQuery);
                    Assert.Contains("featureName_version=2023", server.LastQuery);

                    server.Entitle("machine-1", "Premier");
                    EntitledProductsResponse paid = EntitlementServiceClient.GetEntitledProducts("machine-1");
                    // After Entitle, the answer holds exactly one product with exactly one
                    // feature, Premier. A machine that was never entitled still gets an empty
                    // list.
                    Assert.Equal("Premier", Assert.Single(Assert.Single(paid.EntitledProducts).Features).FeatureCode);
                    Assert.Empty(EntitlementServiceClient.GetEntitledProducts("machine-2").EntitledProducts);
                }

                // Without client activation there is no token and the service is not asked.
                using (Configure(server, false))
                    Assert.Null(EntitlementServiceClient.GetEntitledProducts("machine-1"));
            }
        }
    }
}
