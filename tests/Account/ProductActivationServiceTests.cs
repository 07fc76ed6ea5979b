/*
 * Tests the machine's entitled product activations against the local entitlement server. Configure
 * works like the one in EntitlementServiceClientTests, but it sets the EntitledProductActivations
 * endpoint, which is a GET because its address holds {0}. The test uses the machine id from
 * MachineIDUtility, so the entitlement it records matches what the service sends.
 */
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Activation;
using Intuit.Dalvevik.Wte.Service.MachineIdentification;
using LocalServers;
using Xunit;

namespace Tests.Account
{
    [Collection("ConfigManager")]
    public class ProductActivationServiceTests
    {
        private static TestSettings Configure(EntitlementServer server, bool withClientActivation)
        {
            Ioc.Register<IWebResponse>(new WebResponse());
            return new TestSettings(ConfigConst.ProductUrlConfiguration, "[Endpoint]\r\n" +
                (withClientActivation ? "OAuth2.ActivateClient=" + EntitlementServiceClientTests.EndpointXml(server.BaseUrl + "activate") + "\r\n" : "") +
                "OAuth2.BearerToken=" + EntitlementServiceClientTests.EndpointXml(server.BaseUrl + "token") + "\r\n" +
                "EntitledProductActivations=" + EntitlementServiceClientTests.EndpointXml(server.BaseUrl + "activations?{0}") + "\r\n",
                ConfigConst.WntaConfiguration, EntitlementServiceClientTests.OfferingIni);
        }

        // The machine's activations come from the store with the client token: none until a purchase is
        // recorded for this machine, and nothing at all without the client's activation.
        [Fact]
        public void ActivationsAreEmptyUntilPaidAndRefusedWithoutTheClientToken()
        {
            using (var server = new EntitlementServer())
            {
                // The server is entitled with this same value, which is then expected back as
                // EntitledProductId.
                string machine = MachineIDUtility.MACHINE_ID;
                using (Configure(server, true))
                {
                    // Before Entitle the list is empty rather than null.
                    Assert.Empty(ProductActivationService.Instance.GetAllEntitledProductActivations().ProductActivations);

                    server.Entitle(machine, "Deluxe");
                    Assert.Equal(machine, Assert.Single(ProductActivationService.Instance.GetAllEntitledProductActivations().ProductActivations).EntitledProductId);
                }

                using (Configure(server, false))
                    Assert.Null(ProductActivationService.Instance.GetAllEntitledProductActivations());
            }
        }
    }
}
