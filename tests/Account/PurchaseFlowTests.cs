/*
 * Drives an upgrade purchase through the e-commerce view model against the local entitlement
 * server. The settings give the upgrade page URL and an order-verification endpoint keyed by order
 * number, and an XML ProductAttributes module marks the product as Deluxe. The test expects
 * StartOnlinePurchase to set URI to that page. It also expects an order to count as an entitlement
 * only after the server records it as paid.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.ViewModel;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using LocalServers;
using Xunit;

namespace Tests.Account
{
    [Collection("ConfigManager")]
    public class PurchaseFlowTests
    {
        // Buying an upgrade opens the store's upgrade page; the order then entitles nothing until the
        // store has taken its payment.
        [Fact]
        public void UpgradeOpensTheUpgradePageAndOnlyAPaidOrderEntitles()
        {
            // The registration is saved before the server starts, so the finally block can restore
            // it whatever fails.
            ITaxDataModelService previous = Ioc.TryResolve<ITaxDataModelService>();
            using (var server = new EntitlementServer())
            try
            {
                Ioc.Register<IWebResponse>(new WebResponse());
                Ioc.Register<ITaxDataModelService>(IntuitTaxInterop.TaxDataModel.Instance());
                // The upgrade URL is a plain setting ahead of the [Endpoint] section in the same
                // INI text. The Edition entry starts with "<", so TestSettings reads it through
                // the XML provider.
                using (new TestSettings(ConfigConst.ProductUrlConfiguration, "[Intuit]\r\nDalvevik.Wte.Service.Entitlement.ECommerceUpgradePurchase=" + server.BaseUrl + "upgrade\r\n" +
                    "[Endpoint]\r\nOrderVerificationOrchestration=" + EntitlementServiceClientTests.EndpointXml(server.BaseUrl + "orders/{0}") + "\r\n",
                    ConfigConst.WntaConfiguration, EntitlementServiceClientTests.OfferingIni, ConfigConst.ProductAttributes, "<configuration><entry key=\"Edition\">Deluxe</entry></configuration>"))
                {
                    // The single item targets Premier, while the attributes say Deluxe.
                    var viewModel = new ECommerceViewModel(new List<ICommerceItem> { new UpgradeItem { TargetUpgrade = VariantConst.EditionNames.Premier } });
                    viewModel.StartOnlinePurchase();
                    Assert.Equal(server.BaseUrl + "upgrade", viewModel.URI.AbsoluteUri);

                    string credential = viewModel.GetAlternateEntitlementCredential();
                    // ORD-1 was never paid on the server, so its details hold no entitlement.
                    Assert.False(viewModel.Presenter.ContainsEntitlement(viewModel.GetEntitledProductDetails("ORD-1", "account-1", credential)));

                    server.PayOrder("ORD-2", "Upgrade", "upgrade", "Premier");
                    // The account and credential are the same as for ORD-1; only the order number
                    // and its paid state differ.
                    Assert.True(viewModel.Presenter.ContainsEntitlement(viewModel.GetEntitledProductDetails("ORD-2", "account-1", credential)));
                }
            }
            finally
            {
                Ioc.Register<ITaxDataModelService>(previous);
            }
        }
    }
}
