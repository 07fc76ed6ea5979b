/*
 * View model for the upgrade screen. At construction it asks the entitlement service for edition
 * and state prices, and exposes them as bindable "$"-prefixed strings. Commands are created lazily
 * and bound to handlers. Most handlers end by passing a numeric result code to the `IInterview`
 * resolved from `Ioc`. The upgrade handlers first publish `UpgradeToHigherSku` and set a code only
 * when that returns true. The forms handler publishes a mode switch instead, and the help handler
 * opens program help.
 */
using System;
using System.Windows.Input;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.Entitlement;


namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade
{
    public class UpgradeViewModel : ViewModelBase
    {
        #region Property Binding

        // Property backing fields
        private string myUpgradeToBasicPrice;
        private string myUpgradeToDeluxePrice;
        private string myUpgradeToPremierPrice;
        private string myUpgradeToHomeAndBizPrice;
        private string myPurchaseStatePrice;
        private string myListPrice;

        private RelayCommand myContinuePostPaymentCommand;
        private RelayCommand myUpgradeBackCommand;
        private RelayCommand myUpgradeNoThanksCommand;
        private RelayCommand<string> myUpgradeToBasicCommand;
        private RelayCommand<string> myUpgradeToOtherSkuCommand;
        private RelayCommand myContinueFormsPostPaymentCommand;
        private RelayCommand<string> myHelpCommand;		

        //Constructor
        public UpgradeViewModel()
        {
            // Prices are loaded here, so the bound price properties are filled before the view
            // reads them.
            SetPrices();
        }

        private void SetPrices()
        {
            
            // The service is looked up by publishing its interface name on the service mediator.
            // If the result is not an `IEntitlementService`, the `as` cast yields null and every
            // price stays null.
            IEntitlementService csService =
                    ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementService", this, new EventArgs()) as IEntitlementService;

            if (csService != null)
            {
                string priceValue = string.Empty;
                // One `UpgradeItem` is reused for all four lookups. Each `GetSingleItemPrice` call
                // reads whatever `TargetUpgrade` was set just before it, so each assignment must
                // precede its call.
                UpgradeItem item = new UpgradeItem();

               item.TargetUpgrade = VariantConst.EditionNames.BASIC;
               priceValue = csService.GetSingleItemPrice(item);
               // String concatenation treats a null price as empty, so a null from the service
               // shows as "$".
               this.UpgradeToBasicPrice = "$" + priceValue;

               item.TargetUpgrade = VariantConst.EditionNames.DELUXE;
               priceValue = csService.GetSingleItemPrice(item);
               this.UpgradeToDeluxePrice = "$" + priceValue;

               item.TargetUpgrade = VariantConst.EditionNames.PREMIER;
               priceValue = csService.GetSingleItemPrice(item);
               this.UpgradeToPremierPrice = "$" + priceValue;

               item.TargetUpgrade = VariantConst.EditionNames.HOMEBUSINESS;
               priceValue = csService.GetSingleItemPrice(item);
               this.UpgradeToHomeAndBizPrice = "$" + priceValue;

               // The state price is asked for with a new `StateItem` left at its defaults.
               StateItem sitem = new StateItem();
               priceValue = csService.GetSingleItemPrice(sitem);
               this.PurchaseStatePrice = "$" + priceValue;

                // This text is fixed and does not come from the service.
                this.ListPrice = "($5 off list price)";
            }
        }

        /// <summary>
        /// Each setter raises change notification with the property name as a literal, so renaming
        /// a property means updating its string too.
        /// </summary>
        public string UpgradeToBasicPrice
        {
            get { return this.myUpgradeToBasicPrice; }
            set
            {
                myUpgradeToBasicPrice = value;
                base.OnPropertyChanged("UpgradeToBasicPrice");
            }
        }

        public string UpgradeToDeluxePrice
        {
            get { return this.myUpgradeToDeluxePrice; }
            set
            {
                myUpgradeToDeluxePrice = value;
                base.OnPropertyChanged("UpgradeToDeluxePrice");
            }
        }

        public string UpgradeToPremierPrice
        {
            get { return this.myUpgradeToPremierPrice; }
            set
            {
                myUpgradeToPremierPrice = value;
                base.OnPropertyChanged("UpgradeToPremierPrice");
            }
        }

        public string UpgradeToHomeAndBizPrice
        {
            get { return this.myUpgradeToHomeAndBizPrice; }
            set
            {
                myUpgradeToHomeAndBizPrice = value;
                base.OnPropertyChanged("UpgradeToHomeAndBizPrice");
            }
        }

        public string PurchaseStatePrice
        {
            get { return this.myPurchaseStatePrice; }
            set
            {
                myPurchaseStatePrice = value;
                base.OnPropertyChanged("PurchaseStatePrice");
            }
        }

        public string ListPrice
        {
            get { return this.myListPrice; }
            set
            {
                myListPrice = value;
                base.OnPropertyChanged("ListPrice");
            }
        }

        public ICommand ContinuePostPaymentCommand
        {
            get
            {
                // The command is built on first access and the same instance is returned
                // afterwards. The other command getters follow this pattern.
                if (this.myContinuePostPaymentCommand == null)
                {
                    this.myContinuePostPaymentCommand = new RelayCommand(
                         () => this.ExecuteContinuePostPayment());
                }

                return this.myContinuePostPaymentCommand;
            }
        }

        /*
         * Called when we finish completing the successful payment flow as part of 
         * upgrade screen flow
         */
        private void ExecuteContinuePostPayment()
        {
            // The trace check avoids building the message when tracing is off.
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("UpgradeViewModel: ExecuteContinuePostPayment"));
            }

            IInterview core = Ioc.Resolve<IInterview>();
            // The handlers pass distinct codes here, and `ExecuteUpgradeNoThanks` and the default
            // branch of `ExecuteUpgradeToOtherSku` share one.
            core.SetUserControlResultCode(1005);
        }

        public ICommand UpgradeBackCommand
        {
            get
            {
                if (this.myUpgradeBackCommand == null)
                {
                    this.myUpgradeBackCommand = new RelayCommand(
                         () => this.ExecuteUpgradeBack());
                }

                return this.myUpgradeBackCommand;
            }
        }

        /*
         * Called when user select "Back" button at the Upgrade Options screen
         * so to go back to the four boxing options screen
         */
        private void ExecuteUpgradeBack()
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("UpgradeViewModel: ExecuteUpgradeBack"));
            }

            IInterview core = Ioc.Resolve<IInterview>();
            core.SetUserControlResultCode(1004);
        }

        public ICommand UpgradeNoThanksCommand
        {
            get
            {
                if (this.myUpgradeNoThanksCommand == null)
                {
                    this.myUpgradeNoThanksCommand = new RelayCommand(
                         () => this.ExecuteUpgradeNoThanks());
                }

                return this.myUpgradeNoThanksCommand;
            }
        }

        /*
         * Called when user select "No Thanks please do nothing" at the Upgrade Options screen
         */
        private void ExecuteUpgradeNoThanks()
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("UpgradeViewModel: ExecuteUpgradeNoThanks"));
            }

            IInterview core = Ioc.Resolve<IInterview>();
            core.SetUserControlResultCode(1014);
        }
  
        public ICommand UpgradeToBasicCommand
        {
            get
            {
                if (this.myUpgradeToBasicCommand == null)
                {
                    this.myUpgradeToBasicCommand = new RelayCommand<string>(
                         (o) => this.ExecuteUpgradeToBasic(o));
                }

                return this.myUpgradeToBasicCommand;
            }
        }

        /*
         * Called when user select "Upgrade to Basic" button at the Upgrade Options screen
         */
        private void ExecuteUpgradeToBasic(string param)
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(String.Format("UpgradeViewModel: ExecuteUpgradeToBasic with EntryPoint = {0}", param));
            }

            // The command parameter is passed to `UpgradeEventArgs` as the second argument next to
            // `BASIC`, and is also logged above as the entry point.
            UpgradeEventArgs uea = new UpgradeEventArgs(VariantConst.EditionNames.BASIC, param); 
            Object o = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.UpgradeToHigherSku", this, uea );
            // A null or false result leaves the result code unset. Any non-null result must be a
            // boxed bool for the unboxing cast to succeed.
            if (o != null && (bool)o==true)
            {
                IInterview core = Ioc.Resolve<IInterview>();
                core.SetUserControlResultCode(1007);
            }
        }

        public ICommand UpgradeToOtherSkuCommand
        {
            get
            {
                if (this.myUpgradeToOtherSkuCommand == null)
                {
                    this.myUpgradeToOtherSkuCommand = new RelayCommand<string>(
                         (o) => this.ExecuteUpgradeToOtherSku(o));
                }

                return this.myUpgradeToOtherSkuCommand;
            }
        }

       /// <summary>
       /// The parameter is the numeric value of an `EditionNames` member as a string. Casting the
       /// parsed int to the enum does not check that such a member exists.
       /// </summary>
       private void ExecuteUpgradeToOtherSku(string upgradeToId)
       {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(String.Format("UpgradeViewModel: ExecuteUpgradeToOtherSku with SKU = {0}", upgradeToId));
            }

            try
            {
                // Non-numeric text raises `FormatException`, and values outside the int range
                // raise `OverflowException`. Both are caught below and only logged. A null
                // argument raises `ArgumentNullException`, which these handlers do not catch.
                int editionNum = int.Parse(upgradeToId);

                UpgradeEventArgs uea = new UpgradeEventArgs((VariantConst.EditionNames)editionNum);
                Object o = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.UpgradeToHigherSku", this, uea);
                if (o != null && (bool)o == true)
                {
                    IInterview core = Ioc.Resolve<IInterview>();
                    // The code is chosen from the requested edition, and only after the upgrade
                    // command reported success.
                    switch ((VariantConst.EditionNames)editionNum)
                    {
                        case VariantConst.EditionNames.DELUXE:
                            core.SetUserControlResultCode(1008);
                            break;
                        case VariantConst.EditionNames.PREMIER:
                            core.SetUserControlResultCode(1009);
                            break;
                        case VariantConst.EditionNames.HOMEBUSINESS:
                            core.SetUserControlResultCode(1010);
                            break;
                        // This also covers `BASIC` and any unlisted value, and sends the same code
                        // as `ExecuteUpgradeNoThanks`.
                        default:
                            core.SetUserControlResultCode(1014);
                            break;
                    }
                }
            }
            catch (System.FormatException)
            {
                Logger.Instance().Error(string.Format("UpgradeViewModel: ExecuteUpgradeToOtherSku FormatException with SKU param = {0}", upgradeToId));
            }
            catch (System.OverflowException)
            {
                Logger.Instance().Error(string.Format("UpgradeViewModel: ExecuteUpgradeToOtherSku  OverflowException with SKU param = {0}", upgradeToId));
            }
        }

        public ICommand ContinueFormsPostPaymentCommand
        {
            get
            {
                if (this.myContinueFormsPostPaymentCommand == null)
                {
                    this.myContinueFormsPostPaymentCommand = new RelayCommand(
                         () => this.ExecuteContinueFormsPostPayment());
                }

                return this.myContinueFormsPostPaymentCommand;
            }
        }
        private void ExecuteContinueFormsPostPayment()
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("UpgradeViewModel: ExecuteContinueFormsPostPayment"));
            }

            // Unlike the other handlers, this sets no result code and only asks the use-case layer
            // to switch to forms mode.
            UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this,
                new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.FORMS));
        }

        public ICommand HelpCommand
        {
            get
            {
                if (this.myHelpCommand == null)
                {
                    this.myHelpCommand = new RelayCommand<string>(
                         (o) => this.ExecuteProgramHelp(o));
                }
                return this.myHelpCommand;
            }
        }

        /// <summary>
        /// A new `HelpService` is created per call, and the bound parameter is passed through as
        /// the program help argument.
        /// </summary>
        private void ExecuteProgramHelp(string param)
        {
            HelpService hs = new HelpService();
            hs.DisplayHelp(HelpType.PROGRAM_HELP, param, true);
        }

        #endregion Property Binding
    }
}
