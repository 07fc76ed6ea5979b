/*
 * Builds the data behind an upgrade comparison chart and carries out the upgrade the user picks.
 * The constructor reads the installed edition from configuration and maps it to a rank. It uses
 * that rank to preselect the next edition up and to load prices from the entitlement service. The
 * visibility and price properties compare against that same rank, so editions at or below the
 * current one are hidden or shown as empty. The upgrade command raises RequestClose, then hands
 * the current and chosen products to the shared upgrade manager. It records the outcome in
 * UpgradedOk and, outside EasyStep mode, restores the interview outline.
 */
namespace Intuit.Dalvevik.Wte.Service.Entitlement.Entitlement.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Input;
    using Intuit.Dalvevik.Map;
    using Intuit.Dalvevik.Map.Factory;
    using Intuit.Dalvevik.Map.Mediator;
    using Intuit.Dalvevik.Map.ViewModel;
    using Intuit.Dalvevik.Wte.Kernel;
    using Intuit.Dalvevik.Wte.Kernel.Config;
    using Intuit.Dalvevik.Wte.Service.Interview;
    using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Upgrade;
    using Intuit.Dalvevik.Wte.Service.Outline;
    using Intuit.Dalvevik.Wte.Service.Resources;
    using Intuit.Dalvevik.Wte.UseCase;

    /// <summary>
    /// View model for the upgrade comparison chart.
    /// </summary>
    public class UpgradeComparisonChartViewModel : ViewModelBase
    {
        /// <summary>
        /// Declaration order is the edition ranking: DeluxeVisible, PremierVisible and the price
        /// gating all use "&lt;" on these values, so Undefined ranks below every edition and shows
        /// every upgrade.
        /// </summary>
        private enum ProductNames
        {
            Undefined,
            Basic,
            Deluxe,
            Premier,
            HomeAndBusiness
        }

        /// <summary>
        /// Enum representing the user selected upgrade product.
        /// </summary>
        public enum ProductSelections
        {
            None,
            Deluxe,
            Premier,
            HomeAndBusiness
        }

        /// <summary>
        /// The {0} slot receives the raw Price string of a state item from the entitlement
        /// response, e.g. Price "45" gives text ending "-- $45 value".
        /// </summary>
        private const string STATE_DOWNLOAD_PRICE = "1 State product via download -- ${0} value";

        /// <summary>
        /// Upgrade prices in dollars; 0 means no price, either because none was returned or because
        /// the edition is not above the current one.
        /// </summary>
        private double myHabUpgradePrice;
        private double myDeluxeUpgradePrice;
        private double myPremierUpgradePrice;
        /// <summary>
        /// Read once when the type is first used and shared by all instances; it is formatted with
        /// two arguments in E_FilingFeeWithIncrementDate.
        /// </summary>
        private static string eFileFeeFormat = XAML_Resource.upgradeComparisonChart_EfileFee;
        /// <summary>
        /// Filled by ExtractPriceFromXml by writing the field directly, so that path raises no
        /// StateProductPrice change notification.
        /// </summary>
        private string myStateProductPrice;
        /// <summary>
        /// Gets the state product price text.
        /// </summary>
        /// <value>The state product price text.</value>
        public string StateProductPrice
        {
            get
            {
                return this.myStateProductPrice;
            }
            private set
            {
                this.myStateProductPrice = value;
                this.OnPropertyChanged("StateProductPrice");
            }
        }
        /// <summary>
        /// The order matters: myCurrentProduct must be set before ExtractPriceFromXml, because that
        /// method zeroes every price not above the current rank. The field initializers declared
        /// below the constructor still run before this body.
        /// </summary>
        public UpgradeComparisonChartViewModel() : base()
        {
            //Retrieve the current edition from the configuration file.
            string tCurrentSku = ConfigManager.GetString(ConfigConst.ProductEntitlementAttributes, "Edition", default(VariantConst.EditionNames).ToString());

            // Basic, Deluxe and Premier need an exact, case-sensitive match with the enum name;
            // any value containing "Business" maps to HomeAndBusiness, and everything else stays
            // Undefined.
            if (string.Compare(tCurrentSku, VariantConst.EditionNames.Basic.ToString()) == 0)
            {
                this.myCurrentProduct = ProductNames.Basic;
            }
            else if (string.Compare(tCurrentSku, VariantConst.EditionNames.Deluxe.ToString()) == 0)
            {
                this.myCurrentProduct = ProductNames.Deluxe;
            }
            else if (string.Compare(tCurrentSku, VariantConst.EditionNames.Premier.ToString()) == 0)
            {
                this.myCurrentProduct = ProductNames.Premier;
            }
            else if (tCurrentSku.Contains("Business"))
            {
                this.myCurrentProduct = ProductNames.HomeAndBusiness;
            }
            else
            {
                this.myCurrentProduct = ProductNames.Undefined;
            }

            // With an empty edition no upgrade is preselected and no prices are loaded, so the
            // price getters fall back to "$0" or empty text.
            if (!string.IsNullOrEmpty(tCurrentSku))
            {
                //Set the recommended upgrade.
                SetRecommendedUpgrade(tCurrentSku);

                //Load the upgrade prices.
                ExtractPriceFromXml();
            }
            else
            {
                Logger.Instance().Error("UpgradeComparisonChartViewModel::ctor(). Failure to extract current SKU from the configuration file.");
            }

            //Publish the metrics
            UseCaseMeditor.EventMediator.Publish("Intuit.Dalvevik.Map.MetricsEvent", null,
                                                 new MetricsAggregatorEventArgs("ClickForUpgrade", new Dictionary<string, string>()));
        }

        /// <summary>
        /// None until SetRecommendedUpgrade picks an edition; UpgradeProduct throws
        /// InvalidDataException if it is still None at upgrade time.
        /// </summary>
        private ProductSelections myProductSelection = ProductSelections.None;
        private ProductNames myCurrentProduct = ProductNames.Undefined;
        /// <summary>
        /// Gets or sets the selected upgrade product.
        /// </summary>
        public ProductSelections ProductSelection
        {
            get
            {
                return this.myProductSelection;
            }
            set
            {
                this.myProductSelection = value;
                this.OnPropertyChanged("ProductSelection");
            }
        }

        /// <summary>
        /// Gets the visibility related to the Deluxe upgrade feature.
        /// </summary>
        public bool DeluxeVisible
        {
            get
            {
                // True only for Basic or Undefined; a Deluxe, Premier or Home and Business user
                // does not see the Deluxe column.
                return this.myCurrentProduct < ProductNames.Deluxe;
            }
        }

        /// <summary>
        /// Gets the visibility related to the Premier upgrade feature.
        /// </summary>
        public bool PremierVisible
        {
            get
            {
                // True for Undefined, Basic and Deluxe.
                return this.myCurrentProduct < ProductNames.Premier;
            }
        }

        /// <summary>
        /// Gets or sets the price for the premier upgrade.
        /// </summary>
        public string PremierUpgradePrice
        {
            get
            {
                // A positive price is shown with a dollar sign, e.g. 70 gives "$70". A zero price
                // shows "$0" when the column is visible, otherwise empty text; a Premier user gets
                // "".
                return (this.myPremierUpgradePrice > 0.0f) ? "$" + this.myPremierUpgradePrice.ToString() : (this.PremierVisible) ? "$0" : "";
            }
            set
            {
                double tResult = 0;
                // Text that does not parse as a double stores 0, which the getter then renders as
                // "$0" or "".
                this.myPremierUpgradePrice = double.TryParse(value, out tResult) ? tResult : 0.0f;
                this.OnPropertyChanged("PremierUpgradePrice");
            }
        }

        /// <summary>
        /// Gets or sets the price for the deluxe upgrade.
        /// </summary>
        public string DeluxeUpgradePrice
        {
            get
            {
                // Same rule as PremierUpgradePrice, gated on DeluxeVisible instead.
                return (this.myDeluxeUpgradePrice > 0.0f) ? "$" + this.myDeluxeUpgradePrice.ToString() : (this.DeluxeVisible) ? "$0" : "";
            }
            set
            {
                double tResult = 0;
                this.myDeluxeUpgradePrice = double.TryParse(value, out tResult) ? tResult : 0.0f;
                this.OnPropertyChanged("DeluxeUpgradePrice");
            }
        }

        /// <summary>
        /// Gets or sets the price for the home and business upgrade.
        /// </summary>
        public string HomeBusinessUpgradePrice
        {
            get
            {
                // Unlike the other two prices there is no visibility check, so a zero price always
                // reads "$0".
                return (this.myHabUpgradePrice > 0.0f) ? "$" + this.myHabUpgradePrice.ToString() : "$0";
            }
            set
            {
                double tResult = 0;
                this.myHabUpgradePrice = double.TryParse(value, out tResult) ? tResult : 0.0f;
                this.OnPropertyChanged("HomeBusinessUpgradePrice");
            }
        }

        /// <summary>
        /// Load the upgrade prices from the entitlement service.
        /// </summary>
        private void ExtractPriceFromXml()
        {
            // Asks for prices for the three upgrade targets in one request; the response may also
            // carry state items, which are handled below.
            List<ICommerceItem> tItemsToUpgradeToTotalDownload = new List<ICommerceItem>() { new UpgradeItem() { TargetUpgrade = VariantConst.EditionNames.Deluxe },
                                                                                             new UpgradeItem() { TargetUpgrade = VariantConst.EditionNames.Premier },
                                                                                             new UpgradeItem() { TargetUpgrade = VariantConst.EditionNames.HomeAndBusinessWeb } };

            var entSvc = Ioc.Resolve<IEntitlementService>();
            CommerceContext tCommerceContext = entSvc.GetGenericContextForCurrentTaxReturn();
            tCommerceContext.Items = tItemsToUpgradeToTotalDownload;
            tCommerceContext.Request = TransactionType.Upgrade;
            tCommerceContext.PrimaryFormsetId = "S2023US1040PER";
            // This call sits outside the try block, so an exception from the service reaches the
            // constructor; only the loop over the response is guarded.
            EntitlementResponse tEntitlementResponse = entSvc.GetSpecificPrices(tCommerceContext);

            try
            {
                if (tEntitlementResponse != null)
                {
                    // Each item is matched by its numeric upgrade id; a price is kept only when
                    // that edition ranks above the current one, otherwise 0 is stored.
                    foreach (EntitlementItem tItem in tEntitlementResponse.ResponseItems)
                    {
                        // 16 = Deluxe, 8 = Premier and 32 = Home and Business
                        if (tItem.UpgradeIdAsNumeric == VariantConst.EditionNames.Deluxe)
                        {
                            // Double.Parse throws on unparsable text; the catch below then ends
                            // the loop, and prices already set before the bad item keep their
                            // values.
                            myDeluxeUpgradePrice = (myCurrentProduct < ProductNames.Deluxe) ? Double.Parse(tItem.Price) : 0.0f;
                        }
                        else if (tItem.UpgradeIdAsNumeric == VariantConst.EditionNames.Premier)
                        {
                            myPremierUpgradePrice = (myCurrentProduct < ProductNames.Premier) ? Double.Parse(tItem.Price) : 0.0f;
                        }
                        else if (tItem.UpgradeIdAsNumeric == VariantConst.EditionNames.HomeAndBusinessWeb)
                        {
                            myHabUpgradePrice = (myCurrentProduct < ProductNames.HomeAndBusiness) ? Double.Parse(tItem.Price) : 0.0f;
                        }
                        else if (tItem.State)
                        {
                            // An item whose id matches none of the three editions but is flagged
                            // as State sets the state product text; a later state item overwrites
                            // an earlier one.
                            this.myStateProductPrice = string.Format(STATE_DOWNLOAD_PRICE, tItem.Price);
                        }
                        else
                        {
                            Logger.Instance().Error("UpgradeComparisonChartViewModel::Extract_Price_From_Xml(). Unexpected error");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error("UpgradeComparisonChartViewModel::Extract_Price_From_Xml()" + e.ToString());
            }
        }

        /// <summary>
        /// Set the affinity of the recommended product.
        /// </summary>
        /// <param name="iCurrentEdition">The string describing the current product edition.</param>
        private void SetRecommendedUpgrade(string iCurrentEdition)
        {
            // The constructor only calls this with a non-empty edition, so this guard covers other
            // callers.
            if (string.IsNullOrEmpty(iCurrentEdition))
            {
                throw new ArgumentNullException("UpgradeComparisonChartViewModel::Set_Recommended_Upgrade(). Invalid input argument");
            }

            // Recommends the next edition up: Basic to Deluxe, Deluxe to Premier, Premier to Home
            // and Business.
            if (string.Compare(iCurrentEdition, VariantConst.EditionNames.Basic.ToString()) == 0)
            {
                this.ProductSelection = ProductSelections.Deluxe;
            }
            else if (string.Compare(iCurrentEdition, VariantConst.EditionNames.Deluxe.ToString()) == 0)
            {
                this.ProductSelection = ProductSelections.Premier;
            }
            else if (string.Compare(iCurrentEdition, VariantConst.EditionNames.Premier.ToString()) == 0)
            {
                this.ProductSelection = ProductSelections.HomeAndBusiness;
            }
            else
            {
                // A Home and Business or unrecognised edition has nothing to recommend, so
                // ProductSelection stays None.
                Logger.Instance().Error("UpgradeComparisonChartViewModel::Set_Recommended_Upgrade(). Unexpected bad case in the statement");
            }
        }

        /// <summary>
        /// Upgrade the user's selected product.
        /// </summary>
        private bool UpgradeProduct()
        {
            // create a new instance of upgrade manager
            Upgrade.myUpgradeManager = new UpgradeManager();

            //Set the current product...
            switch (this.myCurrentProduct)
            {
                case ProductNames.Basic:
                    Upgrade.myUpgradeManager.CurrentProduct.ProductId = (int)VariantConst.EditionNames.Basic;
                    break;

                case ProductNames.Deluxe:
                    Upgrade.myUpgradeManager.CurrentProduct.ProductId = (int)VariantConst.EditionNames.Deluxe;
                    break;

                case ProductNames.Premier:
                    Upgrade.myUpgradeManager.CurrentProduct.ProductId = (int)VariantConst.EditionNames.Premier;
                    break;

                case ProductNames.HomeAndBusiness:
                    Upgrade.myUpgradeManager.CurrentProduct.ProductId = (int)VariantConst.EditionNames.HomeAndBusinessWeb;
                    break;
            }

            //Set the upgrade product...
            switch (this.ProductSelection)
            {
                case ProductSelections.Deluxe:
                    Upgrade.myUpgradeManager.UpgradeProduct.ProductId = (int)VariantConst.EditionNames.Deluxe;
                    break;

                case ProductSelections.Premier:
                    Upgrade.myUpgradeManager.UpgradeProduct.ProductId = (int)VariantConst.EditionNames.Premier;
                    break;

                case ProductSelections.HomeAndBusiness:
                    Upgrade.myUpgradeManager.UpgradeProduct.ProductId = (int)VariantConst.EditionNames.HomeAndBusinessWeb;
                    break;

                default:
                    // Reached when ProductSelection is None, e.g. for a Home and Business user;
                    // ExecuteUpgradeCommand catches this and reports a failed upgrade.
                    throw new InvalidDataException("UpgradeComparisonChartViewModel::UpgradeProduct(). Invalid upgrade selection");
            }

            // Only the exact string "kEPRC_True" counts as success; any other result returns false
            // without touching the interview.
            if (Upgrade.TakeUpgradeAction(string.Empty, string.Empty, string.Empty) == "kEPRC_True")
            {
                var interview = Ioc.TryResolve<IInterview>();
                // If no interview is registered the method returns false, even though
                // TakeUpgradeAction has already reported success.
                if (interview != null)
                {
                    ShowProgressIndicator();
                    // In EasyStep mode only the progress indicator is shown and hidden; the mode
                    // switch, completion dialog and outline reset are skipped.
                    if (!IsEasyStepMode)
                    {
                        // The completion dialog is shown in stand-alone mode, and the interview
                        // mode is switched back on once it returns.
                        UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.StandAloneMode));
                        Upgrade.UpgradeInterviewCompleteDialog();
                        UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.SwitchActiveMode", this, new SwitchActiveModeEventArgs(SwitchActiveModeEventArgs.Mode.Interview));

                        // After upgrade, select a default outline category
                        try
                        {
                            IOutline interviewOutline = Ioc.TryResolve<IOutline>();
                            // Picks the first category only when no topic is active and the
                            // category list is non-empty; failures here are logged and do not
                            // change the true result.
                            if (interviewOutline != null && string.IsNullOrEmpty(interviewOutline.CurrentTopic) && interviewOutline.Categories != null && interviewOutline.Categories.Any())
                            {
                                Logger.Instance().Info("UpgradeComparisonChartViewModel::UpgradeProduct() - Selected default category - " + interviewOutline.Categories.FirstOrDefault().CategoryName);
                                interviewOutline.ActivateTopic(interviewOutline.Categories.FirstOrDefault().CategoryName, true);
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Instance().Error("UpgradeComparisonChartViewModel::UpgradeProduct() - Error - " + e);
                        }
                    }
                    HideProgressIndicator();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Set by the caller before the upgrade command runs; it decides whether UpgradeProduct
        /// performs the interview mode switches.
        /// </summary>
        public bool IsEasyStepMode { get; set; }

        private RelayCommand<string> mySelectUpgradeProductCommand;
        /// <summary>
        /// Gets the command used to select a product to upgrade.
        /// </summary>
        public ICommand SelectUpgradeProductCommand
        {
            get
            {
                // The command is created on first access and cached, so every binding gets the
                // same instance.
                if (this.mySelectUpgradeProductCommand == null)
                {
                    this.mySelectUpgradeProductCommand = new RelayCommand<string>((param) => { this.ExecuteSelectUpgradeCommand(param); });
                }

                return mySelectUpgradeProductCommand;
            }
        }

        /// <summary>
        /// Called when the select upgrade product command is executed by Command.
        /// </summary>
        /// <param name="param">Command argument passed in the select upgrade product command.</param>
        private void ExecuteSelectUpgradeCommand(string param)
        {
            // Only logs the parameter when tracing is enabled; ProductSelection is not changed by
            // this command.
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("ExecuteSelectBusinessTypeCommand command handler. Param: {0}", param));
            }
        }

        private RelayCommand myCloseCommand;
        /// <summary>
        /// Gets the command executed when the Close button is clicked.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (this.myCloseCommand == null)
                {
                    // The can-execute delegate always returns true, so Close is never disabled.
                    this.myCloseCommand = new RelayCommand(() => this.ExecuteCloseCommand(), () => { return true; });
                }

                return this.myCloseCommand;
            }
        }

        /// <summary>
        /// Executes the close command.
        /// </summary>
        private void ExecuteCloseCommand()
        {
            // RequestClose starts with an empty delegate, so raising it with no subscribers does
            // not throw.
            this.RequestClose(this, new EventArgs());
        }

        private RelayCommand myUpgradeCommand;
        /// <summary>
        /// Gets the command executed when the upgrade button is clicked.
        /// </summary>
        public ICommand UpgradeCommand
        {
            get
            {
                if (this.myUpgradeCommand == null)
                {
                    this.myUpgradeCommand = new RelayCommand(() => this.ExecuteUpgradeCommand(),
                                                             () => { return true; });
                }

                return this.myUpgradeCommand;
            }
        }

        /// <summary>
        /// Executes the upgrade command.
        /// </summary>
        private void ExecuteUpgradeCommand()
        {
            // RequestClose is raised before the upgrade runs, so a handler that reads UpgradedOk
            // during this call sees the value from before this upgrade.
            this.RequestClose(this, new EventArgs());

            // An InvalidDataException from UpgradeProduct is logged and reported as a failed
            // upgrade.
            try
            {
                // Other exception types from UpgradeProduct are not caught here and propagate to
                // the caller.
                this.UpgradedOk = UpgradeProduct();
            }
            catch (InvalidDataException e)
            {
                Logger.Instance().Error("UpgradeComparisonChartViewModel::ExecuteUpgradeCommand() - Error - " + e);
                this.UpgradedOk = false;
            }
        }

        public string E_FilingFeeWithIncrementDate
        {
            get
            {
                // Reads the Price attribute of the item described as tt_state_efile; the value is
                // looked up again on every get and is empty when not found.
                string eFileFeePriceXPath = "//Item[@Description='tt_state_efile']/@Price";
                string eFileFeeFrom = ConfigManager.GetStringUsingXPath(ConfigConst.WntaConfiguration, DefaultPriceKey, eFileFeePriceXPath, string.Empty);

                // The looked-up price fills the format's first argument and the literal string
                // fills its second.
                return string.Format(eFileFeeFormat, eFileFeeFrom, "2024");
            }
        }

        /// <summary>
        /// Configuration key that E_FilingFeeWithIncrementDate passes to ConfigManager to locate
        /// the default price data.
        /// </summary>
        public const string DefaultPriceKey = "Intuit.Dalvevik.Wte.Service.Entitlement.EntitlementService.DefaultPrices";

        /// <summary>
        /// True only when UpgradeProduct returned true; set to false when the selection was None or
        /// the upgrade did not succeed.
        /// </summary>
        public bool UpgradedOk { get; set; }

        public event EventHandler RequestClose = delegate { };

        private void ShowProgressIndicator()
        {
            // Paired with HideProgressIndicator, which publishes on the same event with empty
            // arguments.
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceEvents.Progress", this, new Intuit.Dalvevik.Map.UI.ProgressEventArgs("Product Upgrade", "Upgrading..."));
        }

        private void HideProgressIndicator()
        {
            ServiceMediator.EventMediator.Publish("Intuit.Dalvevik.Wte.Kernel.ServiceEvents.Progress", this, new Intuit.Dalvevik.Map.UI.ProgressEventArgs());
        }
    }
}
