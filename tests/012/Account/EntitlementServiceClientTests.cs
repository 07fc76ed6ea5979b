using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Base.Config;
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
        internal static string EndpointXml(string address)
        {
            var endpoint = new Endpoint { Address = address, BasicHttpBinding = new BasicHttpBindingType { Method = address.Contains("{0}") ? "GET" : "POST" } };
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = false }))
                new XmlSerializer(typeof(Endpoint)).Serialize(writer, endpoint);
            return text.ToString();
        }

        // Product URLs and settings come from INI files; the client's token comes from the activate-client and bearer-token exchange.
        private static string[] Configure(EntitlementServer server, bool withClientActivation)
        {
            string urls = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ini");
            string wnta = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ini");
            File.WriteAllText(urls, "[Endpoint]\r\n" +
                (withClientActivation ? "OAuth2.ActivateClient=" + EndpointXml(server.BaseUrl + "activate") + "\r\n" : "") +
                "OAuth2.BearerToken=" + EndpointXml(server.BaseUrl + "token") + "\r\n" +
                "EntitledProducts=" + EndpointXml(server.BaseUrl + "entitledproducts?{0}") + "\r\n");
            File.WriteAllText(wnta, "[Intuit]\r\nDalvevik.Wte.Service.TaxReturnSync.CFP.OfferingId=Intuit.tax.desktop\r\n");
            UseSettings(urls, wnta);
            return new[] { urls, wnta };
        }

        internal static void UseSettings(string urls, string wnta)
        {
            string module = "<module id=\"{0}\"><custom providerClass=\"" + typeof(LegacyConfigurationProvider).FullName + "\"><property name=\"file\" value=\"{1}\"/></custom></module>";
            BaseConfigurationManager.TestOnlyResetInstance();
            BaseConfigurationManager.MetaConfiguration = "<meta-config>" + string.Format(module, ConfigConst.ProductUrlConfiguration, urls) +
                string.Format(module, ConfigConst.WntaConfiguration, wnta) + "</meta-config>";
            Ioc.Register<IWebResponse>(new WebResponse());
        }

        [Fact]
        public void EntitledProductsAreEmptyUntilPaidAndNeedTheClientToken()
        {
            using (var server = new EntitlementServer())
            {
                string[] files = Configure(server, true);
                try
                {
                    EntitledProductsResponse unpaid = EntitlementServiceClient.GetEntitledProducts("machine-1");
                    Assert.NotNull(unpaid);
                    Assert.Empty(unpaid.EntitledProducts);
                    Assert.Contains("alternateEntitlementCredential=machine-1", server.LastQuery);
                    Assert.Contains("featureName_version=2023", server.LastQuery);

                    server.Entitle("machine-1", "Premier");
                    EntitledProductsResponse paid = EntitlementServiceClient.GetEntitledProducts("machine-1");
                    Assert.Equal("Premier", Assert.Single(Assert.Single(paid.EntitledProducts).Features).FeatureCode);
                    Assert.Empty(EntitlementServiceClient.GetEntitledProducts("machine-2").EntitledProducts);

                    // Without client activation there is no token and the service is not asked.
                    foreach (string file in files) File.Delete(file);
                    files = Configure(server, false);
                    Assert.Null(EntitlementServiceClient.GetEntitledProducts("machine-1"));
                }
                finally
                {
                    BaseConfigurationManager.TestOnlyResetInstance();
                    foreach (string file in files) File.Delete(file);
                }
            }
        }
    }
}
