/*
 * Checks how the entitlement service leaves trial mode. Trial=true comes from the entitlement
 * attributes module that TestSettings writes. The test feeds ProcessResponseUtil order responses
 * for a trial item.
 */
using System.Collections.Generic;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Xunit;

namespace Tests.Account
{
    [Collection("ConfigManager")]
    public class TrialTests
    {
        // A trial product stays a trial through an order that entitled nothing; only the store's grant of
        // the trial purchase ends it.
        [Fact]
        public void TrialEndsOnlyWithTheStoresGrant()
        {
            using (new TestSettings(ConfigConst.ProductEntitlementAttributes, "[Attributes]\r\nTrial=true\r\n"))
            {
                EntitlementService service = EntitlementService.Instance;
                var context = new CommerceContext { Items = new List<ICommerceItem> { new TrialItem() } };
                Assert.True(service.IsTrial());

                // Both responses have type "purchase" and differ only in their entitled items:
                // none here, one Trial line below.
                Assert.False(service.ProcessResponseUtil(new OrderResponse { type = "purchase", entitledItems = new List<LineItem>() }, context));
                Assert.True(service.IsTrial());

                Assert.True(service.ProcessResponseUtil(new OrderResponse { type = "purchase", entitledItems = new List<LineItem> { new LineItem { type = "Trial" } } }, context));
                Assert.False(service.IsTrial());
            }
        }
    }
}
