/*
 * Tests the order lookup against the local entitlement server. The activate-client, bearer-token
 * and order-lookup endpoints are built by EntitlementServiceClientTests.EndpointXml. A known order
 * fills the four billing properties, while an unknown one makes FetchOrderDetails return false and
 * leaves them null.
 */
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement;
using LocalServers;
using Xunit;

namespace Tests.Account
{
    [Collection("ConfigManager")]
    public class OrderDetailsTests
    {
        // The order lookup asks the store, with the client token, for the order's billing address.
        [Fact]
        public void OrderLookupReadsTheBillingAddressOfAKnownOrder()
        {
            using (var server = new EntitlementServer())
            {
                Ioc.Register<IWebResponse>(new WebResponse());
                using (new TestSettings(ConfigConst.ProductUrlConfiguration, "[Endpoint]\r\n" +
                    "OAuth2.ActivateClient=" + EntitlementServiceClientTests.EndpointXml(server.BaseUrl + "activate") + "\r\n" +
                    "OAuth2.BearerToken=" + EntitlementServiceClientTests.EndpointXml(server.BaseUrl + "token") + "\r\n" +
                    "eStore.OrderLookup=" + EntitlementServiceClientTests.EndpointXml(server.BaseUrl + "orderlookup") + "\r\n",
                    ConfigConst.WntaConfiguration, EntitlementServiceClientTests.OfferingIni + "Dalvevik.Wte.Service.OrderLookup.WaitTimeBeforeRetryInMiliSecond=0\r\n"))
                {
                    // The server knows only this order; every other number is unknown to it.
                    server.AddOrder("ORD-1001", "1 Main St", "Springfield", "OR", "97477");

                    var order = new OrderDetails("ORD-1001");
                    Assert.True(order.FetchOrderDetails());
                    Assert.Equal("1 Main St", order.BillingAddress);
                    Assert.Equal("Springfield", order.BillingCity);
                    Assert.Equal("OR", order.BillingState);
                    Assert.Equal("97477", order.BillingPostalCode);

                    var unknown = new OrderDetails("ORD-404");
                    // An order the server doesn't know gives false, and its address stays null
                    // rather than empty.
                    Assert.False(unknown.FetchOrderDetails());
                    Assert.Null(unknown.BillingAddress);
                }
            }
        }
    }
}
