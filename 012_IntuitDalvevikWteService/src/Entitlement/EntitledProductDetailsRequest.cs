/*
 * Builds the request body for looking up entitled product details, keyed either by account ID or
 * by an alternate credential, each paired with a list of entitlement IDs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    [JsonObject]
    public class EntitledProductDetailsRequest
    {
        /// <summary>
        /// A null group is left out of the serialized JSON entirely.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public AccountEntitledProducts accountEntitledProducts { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public AlternateEntitledProducts alternateEntitledProducts { get; set; }
    }

    public class AccountEntitledProducts
    {
        public string accountID { get; set; }
        public List<string> entitlementIDs { get; set; }
    }

    public class AlternateEntitledProducts
    {
        public string alternateEntitlementCredential { get; set; }
        public List<string> entitlementIDs { get; set; }
    }

}
