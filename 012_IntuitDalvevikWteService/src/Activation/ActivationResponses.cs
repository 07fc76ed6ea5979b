/*
 * Data shapes for product activation: products an account is entitled to, with their features and
 * promotions; activations recorded for a machine; and the values the activation page asks for.
 * IProductActivationService is the contract that returns them, along with the banner and
 * activation addresses and a check of host connections and product configuration.
 */
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Activation
{
    /// <summary>
    /// The entitled-products service's answer: the products an account or license is entitled to.
    /// </summary>
    public class EntitledProductsResponse
    {
        public List<EntitledProductInfo> EntitledProducts { get; set; }
    }

    public class EntitledProductInfo
    {
        public string EntitledProductId { get; set; }
        public List<EntitledFeature> Features { get; set; }
        public List<EntitledPromotions> Promotions { get; set; }
    }

    public class EntitledFeature
    {
        public string Name { get; set; }
        public string FeatureCode { get; set; }
    }

    public class EntitledPromotions
    {
        public string PromoCode { get; set; }
        public string PromoCodeType { get; set; }
    }

    /// <summary>
    /// The activations service's answer: the activations recorded for a machine.
    /// </summary>
    public class ProductActivationsResponse
    {
        public List<ProductActivation> ProductActivations { get; set; }
    }

    public class ProductActivation
    {
        public string ActivationId { get; set; }
        /// <summary>
        /// Holds the same id as EntitledProductInfo.EntitledProductId, which lets an activation be
        /// matched to the entitlement it used.
        /// </summary>
        public string EntitledProductId { get; set; }
        /// <summary>
        /// Reuses EntitledFeature, so each activation attribute carries the same Name and
        /// FeatureCode pair as an entitled feature.
        /// </summary>
        public List<EntitledFeature> Attributes { get; set; }
    }

    /// <summary>
    /// The values the activation page asks the product for.
    /// </summary>
    public class ActivationGetDataResponse
    {
        public string platform { get; set; }
        public string taxYear { get; set; }
        public string machineId { get; set; }
        public string product { get; set; }
        public bool isActivationByOIIEnabled { get; set; }
    }

    public interface IProductActivationService
    {
        ProductActivationsResponse GetAllEntitledProductActivations();
        List<string> GetActivatedSKUs();
        string GetCurrentSKUName();
        /// <summary>
        /// Takes a list of requested keys and returns the filled ActivationGetDataResponse.
        /// </summary>
        ActivationGetDataResponse GetProductActivationData(List<string> data);
        bool VerifyHostConnections();
        System.Uri BannerImage { get; }
        System.Uri ProductActivationUrl { get; }
        /// <summary>
        /// clicked defaults to true, so a call with no argument records that the skip was clicked.
        /// </summary>
        void SkipOIIClicked(bool clicked = true);
        bool ValidProductConfiguration();
    }
}
