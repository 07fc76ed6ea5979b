/*
 * Handles the buttons of an import upgrade screen through one command whose string parameter names
 * the button pressed. Back and no-thanks both end the document-availability step by setting the
 * same result code on the interview resolved from Ioc. Continue opens a purchase dialog aimed at
 * the Deluxe edition. It sets the upgrade-criteria-met result code only when the response reports
 * entitlement.
 */
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    public class ImportUpgradeViewModel
    {
        private RelayCommand<string> myActionCommand;
        public System.Windows.Input.ICommand ActionCommand
        {
            get
            {
                // Created on first read and then reused, so every binding gets the same command
                // instance.
                if (myActionCommand == null)
                {
                    myActionCommand = new RelayCommand<string>((o) => { ExecuteAction(o); });

                }
                return myActionCommand;
            }
        }

        private void ExecuteAction(string param)
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("ImportUpgradeViewModel: ExecuteAction param = {0}", param));
            }
            // A parameter matching none of the three button names falls through every branch and
            // sets no result code.
            if (param == "ImportUpgradeBack")  // back button clicked
            {
                Ioc.Resolve<IInterview>().SetUserControlResultCode(WteUCResultCode.UCDocumentAvailabilityEnd.GetHashCode());

            }
            else if (param == "ImportUpgradeNoThanks") // no thanks button clicked
            {
                Ioc.Resolve<IInterview>().SetUserControlResultCode(WteUCResultCode.UCDocumentAvailabilityEnd.GetHashCode());
            }
            else if (param == "ImportUpgradeContinue") //continue button clicked
            {
                ImportContinueUpgrade();
            }
        }

        private void ImportContinueUpgrade()
        {
            var lControl = new UpgradeItem() { TargetUpgrade = VariantConst.EditionNames.Deluxe };

            

            EntitlementResponse retVal = Ioc.Resolve<IEntitlementPurchase>().InvokePurchaseDialog(lControl);
            
            // When the purchase response is not entitled, no result code is set here.
            if (retVal.Entitled)
            {
                Ioc.Resolve<IInterview>().SetUserControlResultCode(WteUCResultCode.UCUpgradeCriteriaMet.GetHashCode());
            }
        }

       
    }
}
