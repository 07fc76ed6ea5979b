using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade;

namespace Intuit.Dalvevik.Wte.Service.Upsell
{
    /// <summary>
    /// Process-wide single instance. Context must be assigned before UpgradeProduct runs, since
    /// both the current and target editions are read from it.
    /// </summary>
    public sealed class UpsellManager
    {
        /// <summary>
        /// Instance variable to create singleton Instance of Upsell Manager.
        /// </summary>
        private static UpsellManager instance;

        /// <summary>
        /// Public property to return Singleton Instance object.
        /// </summary>
        public static UpsellManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new UpsellManager();

                return instance;
            }
        }

        /// <summary>
        /// Property to hold Upsell Context.
        /// </summary>
        public UpsellContext Context
        {
            get;
            set;
        }

        /// <summary>
        /// Attempts to upgrade the Business Product
        /// </summary>
        /// <returns></returns>
        public bool UpgradeProduct()
        {
            // A new UpgradeManager replaces the shared one on each attempt. Editions without a
            // case below leave CurrentProduct.ProductId at whatever the new manager starts with.
            // The target id is the enum value cast to int.
            Upgrade.myUpgradeManager = new UpgradeManager();
        
            // set current
            switch (Context.CurrentSKU)
            {
                // BL
                case VariantConst.EditionNames.BASIC:
                    Upgrade.myUpgradeManager.CurrentProduct.ProductId = 2;
                    break;

                // HnB
                case VariantConst.EditionNames.FOUNDATION:
                    Upgrade.myUpgradeManager.CurrentProduct.ProductId = 32;
                    break;

                // PL
                case VariantConst.EditionNames.PREMIER:
                    Upgrade.myUpgradeManager.CurrentProduct.ProductId = 8;
                    break;

                // Deluxe
                case VariantConst.EditionNames.DELUXE:
                    Upgrade.myUpgradeManager.CurrentProduct.ProductId = 16;
                    break;
            }
 
            // set the new one
            
            Upgrade.myUpgradeManager.UpgradeProduct.ProductId = (int)Context.UpgradeEditionRequired;

            // Only the exact result "kEPRC_True" counts as success.
            if (Upgrade.TakeUpgradeAction(string.Empty, string.Empty, string.Empty) == "kEPRC_True")
                return true;

            return false;
        }
    }
}
