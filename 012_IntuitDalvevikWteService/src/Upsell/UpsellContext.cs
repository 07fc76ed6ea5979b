#region

using System;
using System.Text;

using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;

#endregion

namespace Intuit.Dalvevik.Wte.Service.Upsell
{
    ///<summary>
    ///The class contains all necessary information needed by UpsellManager
    ///to perform upsell activities
    ///</summary>
    public class UpsellContext
    {
        /// <summary>
        /// If applicable, the edition required for Rivets and Triggers to activate
        /// </summary>
        public VariantConst.EditionNames UpgradeEditionRequired
        {
            // Read by both FindPriceText and UpsellManager.UpgradeProduct, so set it before either
            // runs.
            get;
            set;
        }

        /// <summary>
        /// Return the edition for the current SKU
        /// </summary>
        public VariantConst.EditionNames CurrentSKU
        {
            get
            {
                // Read fresh from configuration on each access. Enum.Parse is case-sensitive and
                // throws if the Edition value is null or names no edition.
                return (VariantConst.EditionNames)
                       Enum.Parse(
                           typeof(VariantConst.EditionNames),
                               Intuit.Dalvevik.Map.ConfigManager.GetConfiguration(
                               ConfigConst.ProductEntitlementAttributes).GetString("Edition"));
            }
        }

        /// <summary>
        /// Return the price to upgrade to, or zero on error.
        /// </summary>
        public double UpgradePrice
        {
            get
            {
                try
                {
                    // get the price
                    string tempPrice = Ioc.TryResolve<ITaxDataModelService>().NamedValue(
                        FieldAddressType.Hardcoded,
                        FindPriceText());

                    // convert to a double
                    return Convert.ToDouble(tempPrice);
                }
                catch
                {
                    return 0;
                } // set it to zero on error
            }
        }

        /// <summary>
        /// Return the datamodel price string based on the upgrade Edition
        /// </summary>
        /// <returns></returns>
        private string FindPriceText()
        {
            string result = String.Empty;

            // RISK, BASIC, INVALID and any unlisted edition keep the empty result, which
            // UpgradePrice still passes on as the field name.
            switch (UpgradeEditionRequired)
            {
                case VariantConst.EditionNames.PREMIER:
                    result = "PriceToPremier";
                    break;

                case VariantConst.EditionNames.RISK:
                    break;

                case VariantConst.EditionNames.DELUXE:
                    result = "PriceToDeluxe";
                    break;

                // HnB
                case VariantConst.EditionNames.FOUNDATION:
                    result = "PriceToHomeAndBusiness";
                    break;

                case VariantConst.EditionNames.BASIC:
                    break;

                case VariantConst.EditionNames.INVALID:
                    break;
            }
            return result;
        }
    }
}
