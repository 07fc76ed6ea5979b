using Intuit.Dalvevik.Wte.Service.Entitlement;

namespace Intuit.Dalvevik.Wte.Service
{
    /// <summary>
    /// EasyStep actions of the product upgrade: the upgrade taken is the one its manager holds.
    /// </summary>
    public static class Upgrade
    {
        public static UpgradeManager myUpgradeManager = new UpgradeManager();

        /// <summary>
        /// Buys the upgrade to the manager's upgrade product through the purchase dialog;
        /// kEPRC_True when the user is then entitled to that edition.
        /// </summary>
        public static string TakeUpgradeAction(string param1, string param2, string param3)
        {
            bool upgraded = EntitlementPresenter.PurchaseUpgrade((VariantConst.EditionNames)myUpgradeManager.UpgradeProduct.ProductId);
            return upgraded ? Constant.kEPRC_True : Constant.kEPRC_False;
        }

        /// <summary>
        /// Tells the user the upgraded edition is ready before the interview goes on.
        /// </summary>
        public static void UpgradeInterviewCompleteDialog()
        {
            Kernel.ServiceMediator.CommandMediator.Publish(Kernel.ServiceCommands.AlertPrompt, null,
                new Map.UI.AlertEventArgs("Your upgrade is complete. Your return now has everything in " + EntitlementService.Instance.EntitledEdition + "."));
        }
    }

    /// <summary>
    /// The edition the user has and the edition to upgrade to.
    /// </summary>
    public class UpgradeManager
    {
        public UpgradeManager()
        {
            CurrentProduct = new UpgradeProductInfo();
            UpgradeProduct = new UpgradeProductInfo();
        }

        public UpgradeProductInfo CurrentProduct { get; private set; }

        public UpgradeProductInfo UpgradeProduct { get; private set; }
    }

    /// <summary>
    /// A product of an upgrade, by its edition id.
    /// </summary>
    public class UpgradeProductInfo
    {
        public int ProductId { get; set; }
    }
}
