/*
 * Tests the refund transfer cart, order and cancel calls against a local server that accepts only
 * the key it was started with. Configure registers the services the cart is built from and writes
 * the three endpoints and the AuthKey into settings; the key is the only thing that differs
 * between the two passes. The shared service instance has its cache reset first. The test then
 * creates the cart, places the order and cancels it, in that order.
 */
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.ProductConfiguration;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using LocalServers;
using Xunit;

namespace Tests.Account
{
    [Collection("ConfigManager")]
    public class RefundTransferServiceTests
    {
        private static TestSettings Configure(RefundTransferServer server, string apiKey)
        {
            Ioc.Register<IWebResponse>(new WebResponse());
            // The services the cart is built from, as the start registers them.
            Ioc.Register<IElectronicFilingInterop>(IntuitTaxInterop.Filing.Instance());
            Ioc.Register<ITaxDataModelService>(IntuitTaxInterop.TaxDataModel.Instance());
            Ioc.Register<IEntitlementService>(EntitlementService.Instance);
            Ioc.Register<IProductConfigurationService>(ProductConfigurationService.Instance);
            return new TestSettings(ConfigConst.ProductUrlConfiguration, "[Endpoint]\r\n" +
                "CreateRefundTransferCartOrchestration=" + EntitlementServiceClientTests.EndpointXml(server.BaseUrl + "rt/cart") + "\r\n" +
                "RefundTransferPlaceOrderOrchestration=" + EntitlementServiceClientTests.EndpointXml(server.BaseUrl + "rt/cart/{0}/order") + "\r\n" +
                "RefundTransferCancelOrderOrchestration=" + EntitlementServiceClientTests.EndpointXml(server.BaseUrl + "rt/order/{0}/cancel") + "\r\n",
                ConfigConst.WntaConfiguration, "[OrchestrationService]\r\nAuthKey=" + apiKey + "\r\n");
        }

        // The cart is opened, its order placed and then cancelled on the store with the orchestration key;
        // with a wrong key no cart is opened and no order can be placed.
        [Fact]
        public void CartOrderAndCancelGoThroughTheStoreWithTheApiKey()
        {
            using (var server = new RefundTransferServer("rt-key"))
            {
                RefundTransferService service = RefundTransferService.Instance;
                // The instance is shared, so state from an earlier test, such as a created cart,
                // is cleared first.
                service.resetLocalCache();
                using (Configure(server, "wrong-key"))
                {
                    // With the wrong key, creating the cart returns false and placing an order
                    // returns null; neither throws.
                    Assert.False(service.createRefundTransferCart());
                    Assert.Null(service.placeRefundTransferOrder());
                }

                // The same service instance carries on under new settings with the right key.
                using (Configure(server, "rt-key"))
                {
                    Assert.True(service.createRefundTransferCart());
                    PlaceRefundTramsferOrderResponse order = service.placeRefundTransferOrder();
                    // The order number returned is the single order the server now holds.
                    Assert.Equal(order.orderNumber, Assert.Single(server.Orders));

                    service.cancelRefundTransferOrder(order.orderNumber, "changed mind", "pays by card");
                    // Cancelling removes the order on the server and marks the cart as not
                    // created.
                    Assert.Empty(server.Orders);
                    Assert.False(service.isCartCreated);
                }
            }
        }
    }
}
