/*
 * Binds a federal and a state refund gauge to the presenter's list of monitor entries. In that
 * list, index 0 is the federal entry and indices 1 onward are states. When the presenter reports a
 * new RefundMonitorContext, the view model goes back to the first state and refreshes both the
 * federal and the state fields; each setter raises OnPropertyChanged so bound views update. The
 * next and previous commands move myStateToDisplay through the state indices and refresh only the
 * state side. Each entry's ';'-separated tax summary is split into a description column and a
 * '$'-prefixed amount column for the tooltips.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.TaxDataModel.Wpf;
namespace Intuit.Dalvevik.Wte.Service.TaxDataModel

{
    public class RefundMonitorViewModel : ViewModelBase
    {
        #region Private Variables
        /// <summary>
        /// Created in the constructor only outside design mode, so in design mode it stays null.
        /// </summary>
        internal RefundMonitorPresenter myPresenter;

        private RefundGauge myFedRefundGauge;
        private RefundGauge myStateRefundGauge;


        /// <summary>
        /// Index into the presenter's list, not a state number: 1 is the first state because 0
        /// holds the federal entry, and the valid range is 1 to Count-1.
        /// </summary>
        private int myStateToDisplay = 1;

        private string myFederalBannerText = "";

        private string myFederalTax = String.Empty;
        private bool myDisplayStateToolTip;
        private string myFederalToolTipDescriptions = "";
        private string myFederalToolTipAmounts = "";
        private string myStateToolTipTitle = String.Empty;
        private string myStateToolTipDescriptions = "";
        private string myStateToolTipAmounts = "";
        

        private bool myStateNavigationAllowed = false;
        private string myStateBannerText = "";

        private string myStateTax = String.Empty;
        private SolidColorBrush myStateTaxAmountColor;

        private Visibility myStateMonitorVisiblity;

        private double refundMonitorNavButtonLeftWidth;
        private double refundMonitorNavButtonRightWidth;

        #endregion

        #region Constructors
       
        /// <summary>
        /// The gauges are kept so RefreshState can toggle the state gauge's ShowAmountPanel. The
        /// handler is attached so each presenter sort leads to a full refresh.
        /// </summary>
        public RefundMonitorViewModel(RefundGauge fedRG, RefundGauge stateRG) : base()
        {
            if (!IsInDesignMode)
            {
                myPresenter = new RefundMonitorPresenter();
                myPresenter.PropertyChanged += new PropertyChangedEventHandler(Presenter_PropertyChanged);
            }

            myFedRefundGauge = fedRG;
            myStateRefundGauge = stateRG;
        }

        /// <summary>
        /// Mirrors the presenter's flag, which its sort sets to false when the federal entry has
        /// both an empty description and an empty amount.
        /// </summary>
        public bool Supported
        {
            get
            {
                return myPresenter.RefundMonitorSupported;
            }
            
        }

        public string FederalBannerText
        {
            get
            {
                return this.myFederalBannerText;
            }
            set
            {
                this.myFederalBannerText = value;
                OnPropertyChanged("FederalBannerText");
            }
        }

        public string FederalTaxText
        {
            get
            {
                return this.myFederalTax;
            }
            set
            {
                this.myFederalTax = value;
                OnPropertyChanged("FederalTaxText");                
            }
        }

        public string FederalToolTipTitle {
            get
            {
                return "Federal Tax Summary";
            }
        }

        public string FederalToolTipDescriptions
        {
            get
            {
                return this.myFederalToolTipDescriptions;
            }
            set
            {
                this.myFederalToolTipDescriptions = value;
                OnPropertyChanged("FederalToolTipDescriptions");
            }
        }

        public string FederalToolTipAmounts
        {
            get
            {
                return this.myFederalToolTipAmounts;
            }
            set
            {
                this.myFederalToolTipAmounts = value;
                OnPropertyChanged("FederalToolTipAmounts");
            }
        }

        public bool DisplayStateToolTip
        {
            get
            {
                return this.myDisplayStateToolTip;
            }
            set
            {
                myDisplayStateToolTip = value;
                OnPropertyChanged("DisplayStateToolTip");
            }
        }

        public string StateToolTipTitle
        {
            get
            {
                return this.myStateToolTipTitle;
            }
            set
            {
                myStateToolTipTitle = value;
                OnPropertyChanged("StateToolTipTitle");
            }
        }

        public string StateToolTipDescriptions
        {
            get
            {
                return this.myStateToolTipDescriptions;
            }
            set
            {
                this.myStateToolTipDescriptions = value;
                OnPropertyChanged("StateToolTipDescriptions");
                // Derived from the descriptions, so clearing them (as RefreshState does for a
                // state that is not started) also hides the state tooltip.
                this.DisplayStateToolTip = !String.IsNullOrEmpty(this.StateToolTipDescriptions);
            }
        }

        public string StateToolTipAmounts
        {
            get
            {
                return this.myStateToolTipAmounts;
            }
            set
            {
                this.myStateToolTipAmounts = value;
                OnPropertyChanged("StateToolTipAmounts");
            }
        }


        public bool StateNavigationAllowed
        {
            get
            {
                return this.myStateNavigationAllowed;
            }
            set
            {
                this.myStateNavigationAllowed = value;
                OnPropertyChanged("StateNavigationAllowed");
            }
        }

        public string StateBannerText
        {
            get
            {
                return this.myStateBannerText;
            }
            set
            {
                this.myStateBannerText = value;
                OnPropertyChanged("StateBannerText");
            }
        }

        public string StateTaxText
        {
            get
            {
                return this.myStateTax;
            }
            set
            {
                this.myStateTax = value;
                OnPropertyChanged("StateTaxText");
                
            }
        }

        public SolidColorBrush StateTaxAmountColor
        {
            get
            {
                return this.myStateTaxAmountColor;
            }
            set
            {
                this.myStateTaxAmountColor = value;
                OnPropertyChanged("StateTaxAmountColor");
            }
        }

        /// <summary>
        /// Set by RefreshState: Visible when at least one state entry exists, otherwise Collapsed.
        /// </summary>
        public Visibility StateMonitorVisiblibility
        {
            get
            {
                return this.myStateMonitorVisiblity;
            }
            set
            {
                this.myStateMonitorVisiblity = value;
                OnPropertyChanged("StateMonitorVisiblibility");
            }
        }

        /// <summary>
        /// RefreshState sets these to 20 and 10 while the state monitor shows, and to double.NaN
        /// otherwise, which WPF treats as an automatic width.
        /// </summary>
        public double RefundMonitorNavButtonLeftWidth { 
            get {
                return this.refundMonitorNavButtonLeftWidth;
            }
            set {
                this.refundMonitorNavButtonLeftWidth = value;
                OnPropertyChanged("RefundMonitorNavButtonLeftWidth");
            }
        }
        public double RefundMonitorNavButtonRightWidth
        {
            get
            {
                return this.refundMonitorNavButtonRightWidth;
            }
            set
            {
                this.refundMonitorNavButtonRightWidth = value;
                OnPropertyChanged("RefundMonitorNavButtonRightWidth");
            }
        }

        #endregion Constructors

        #region Commands
        
        #region NextStateCommand
        /// <summary>
        /// Created lazily on the first get and then reused, so every binding shares one command
        /// instance.
        /// </summary>
        private RelayCommand myNextStateCommand;
        public ICommand NextStateCommand
        {
            get
            {
                if (myNextStateCommand == null)
                {
                    myNextStateCommand = new RelayCommand(
                        () => ExecuteNextState(),
                        () => CanExecuteNextState
                    );
                }
                return myNextStateCommand;
            }
        }

        /// <summary>
        /// Always true, so the buttons stay enabled; ExecuteNextState handles wrapping and
        /// RefreshState ignores the case with no states.
        /// </summary>
        internal Boolean CanExecuteNextState
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Wraps back to the first state after the last one. For example, with Count 4 (federal
        /// plus three states) the index steps 1, 2, 3, then 4 resets to 1.
        /// </summary>
        internal void ExecuteNextState()
        {
            myStateToDisplay++;
            if (myStateToDisplay >= myPresenter.RefundMonitorDataModelList.Count)
                myStateToDisplay = 1;

            RefreshState(true);
        }
        #endregion

        #region PreviousStateCommand
        private RelayCommand myPreviousStateCommand;
        public ICommand PreviousStateCommand
        {
            get
            {
                if (myPreviousStateCommand == null)
                {
                    myPreviousStateCommand = new RelayCommand(
                        () => ExecutePreviousState(),
                        () => CanExecutePreviousState
                    );
                }
                return myPreviousStateCommand;
            }
        }

        internal Boolean CanExecutePreviousState
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Going back from the first state wraps to the last index, e.g. Count 4 gives 3. With only
        /// the federal entry this yields 0, but RefreshState then shows nothing because
        /// StateMonitorCount is 0.
        /// </summary>
        internal void ExecutePreviousState()
        {
            if(myStateToDisplay > 1)
                myStateToDisplay--;
            else
                myStateToDisplay = myPresenter.RefundMonitorDataModelList.Count - 1;

            RefreshState(true);
        }
        #endregion

        #region GetStateCommand
        private RelayCommand myGetStateCommand;
        public ICommand GetStateCommand
        {
            get
            {
                if (myGetStateCommand == null)
                {
                    myGetStateCommand = new RelayCommand(
                        () => ExecuteGetStateCommand()
                    );
                }
                return myGetStateCommand;
            }
        }

        /// <summary>
        /// Acts on whichever state is currently displayed, and only when at least one state entry
        /// exists.
        /// </summary>
        private void ExecuteGetStateCommand()
        {
            Logger.Instance().Trace("ExecuteGetStateCommand... ");

            if (StateMonitorCount() > 0)
            {
                // Despite the variable name, the value read is the entry's MCT code, which is what
                // AddStateToReturnByMCTCode takes.
                string postalCode = myPresenter.RefundMonitorDataModelList[myStateToDisplay].MCTCode;
                Ioc.Resolve<ITaxDataModelService>().States.AddStateToReturnByMCTCode(postalCode);
            }
        }

        #endregion

        #endregion

        #region Presenter Event Propagations
        /// <summary>
        /// The presenter raises this after SortEntry has rebuilt its list. That list may have been
        /// reordered, pruned or shortened, so the old index could now point at another state or
        /// past the end; it is reset to 1.
        /// </summary>
        internal void Presenter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "RefundMonitorContext")
            {
                myStateToDisplay = 1; // Reset, on every entry of new numbers.
                RefreshInterface();
            }
        }
        #endregion

        #region Private method implementations
        /// <summary>
        /// Federal first, then state. The state refresh uses the index just reset by the presenter
        /// handler.
        /// </summary>
        private void RefreshInterface()
        {
            RefreshFederal();
            RefreshState(false);
        }

        /// <summary>
        /// With an empty list the federal fields keep whatever values they last had.
        /// </summary>
        private void RefreshFederal()
        {
            if (myPresenter.RefundMonitorDataModelList.Count > 0)            
            {
                FederalBannerText = myPresenter.RefundMonitorDataModelList[0].Label;
                FederalTaxText = RefundAmountToString(myPresenter.RefundMonitorDataModelList[0]);

                FederalToolTipDescriptions = GetToolTipDescriptions(0);
                FederalToolTipAmounts = GetToolTipAmounts(0);
            }
        }

        /// <summary>
        /// Navigation needs at least two states; visibility and button widths depend only on
        /// whether any state exists.
        /// </summary>
        private void RefreshState(bool userNavigation)
        {
            this.StateNavigationAllowed = StateMonitorCount() > 1 && ShowStateMonitor() ? true : false;
            this.StateMonitorVisiblibility = ShowStateMonitor() ? Visibility.Visible : Visibility.Collapsed;
            
            if (ShowStateMonitor())
            {
                RefundMonitorNavButtonLeftWidth = 20;
                RefundMonitorNavButtonRightWidth = 10;
            }
            else
            {
                RefundMonitorNavButtonLeftWidth = double.NaN;
                RefundMonitorNavButtonRightWidth = double.NaN;
            }

            // It automatically displays only the first state's info
            if (StateMonitorCount() > 0)
            {
                // Guards against a stale index that no longer fits the current list; such a case
                // is logged instead of displayed.
                if ((myStateToDisplay >= 1) && (myStateToDisplay < myPresenter.RefundMonitorDataModelList.Count))
                {
                    StateBannerText = myPresenter.RefundMonitorDataModelList[myStateToDisplay].Label;
                    StateTaxText = RefundAmountToString(myPresenter.RefundMonitorDataModelList[myStateToDisplay]);

                    // For a started entry, the amount panel and a tooltip titled with its postal
                    // code are shown. Otherwise the panel is hidden and all three tooltip fields
                    // are cleared.
                    if (myPresenter.RefundMonitorDataModelList[myStateToDisplay].IsStarted())
                    {
                        myStateRefundGauge.ShowAmountPanel = true;

                        StateToolTipTitle = myPresenter.RefundMonitorDataModelList[myStateToDisplay].PostalCode + " Tax Summary";
                        StateToolTipDescriptions = GetToolTipDescriptions(myStateToDisplay);
                        StateToolTipAmounts = GetToolTipAmounts(myStateToDisplay);
                    }
                    else
                    {
                        myStateRefundGauge.ShowAmountPanel = false;
                        StateToolTipTitle = String.Empty;
                        StateToolTipDescriptions = String.Empty;
                        StateToolTipAmounts = String.Empty;
                    }
                }
                else
                {
                    Logger.Instance().Error("Invalid Refund Monitor State Index");
                }
            }
        }

        private bool ShowStateMonitor()
        {
            return StateMonitorCount() > 0;
        }
        /// <summary>
        /// Number of state entries, i.e. all entries except the federal one at index 0; 0 when the
        /// list is empty.
        /// </summary>
        private int StateMonitorCount()
        {
            int cnt = 0;
            if (myPresenter.RefundMonitorDataModelList.Count > 0)
            {
                cnt = myPresenter.RefundMonitorDataModelList.Count - 1;
            }
            return cnt;
        }

        /// <summary>
        /// Keeps the non-empty parts of the summary that do not start with '$'. A newline is added
        /// after each kept part except the one at position Length-2. For example,
        /// "Income;$100;Tax;$20" splits into 4 parts: "Income" is kept with a newline, and "Tax" at
        /// position 2 is kept without one, giving "Income" and "Tax" on two lines.
        /// </summary>
        private string GetToolTipDescriptions(int index = 0)
        {
            string value = myPresenter.RefundMonitorDataModelList[index].TaxSummary;
            StringBuilder sb = new StringBuilder();
            string[] lines = value.Split(';');
            for (int i = 0; i < lines.Length; i++)
            {
                 //skip formatting ($ or 0) and last line
                string line = lines[i];
                if (!String.IsNullOrEmpty(line) &&
                    !line.StartsWith("$"))
                {
                    sb.Append(line);
                    if (i != (lines.Length - 2))
                    {
                        sb.Append(Environment.NewLine);
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Keeps only the '$'-prefixed parts, adding a newline after each except the one at
        /// position Length-1. With "Income;$100;Tax;$20" this gives "$100" and "$20" on two lines,
        /// matching the description column row for row.
        /// </summary>
        private string GetToolTipAmounts(int index = 0)
        {
            string value = myPresenter.RefundMonitorDataModelList[index].TaxSummary;
            StringBuilder sb = new StringBuilder();
            string[] lines = value.Split(';');
            for (int i = 0; i < lines.Length; i++)
            {
                //skip other lines
                string line = lines[i];
                if (line.StartsWith("$"))
                {
                    sb.Append(line);
                    if (i != (lines.Length - 1))
                    {
                        sb.Append(Environment.NewLine);
                    }
                }
            }
            return sb.ToString();
        }


        private string RefundAmountToString(RefundMonitorDataModel rmdm)
        {
            // Removes every character except digits and dots, so "$1,234.50" becomes "1234.50".
            // Any minus sign is removed too, which means the sign comes only from IsTaxDue.
            string amountText = Regex.Replace(rmdm.Amount, @"[^0-9\.]", "");
            
            double dblAmount = 0d;
            // A tax-due amount is negated, so 1234.5 becomes -1234.5. Text that fails to parse,
            // such as an empty string or "1.2.3", results in 0.
            if (double.TryParse(amountText, out dblAmount))
            {
                dblAmount = rmdm.IsTaxDue ? dblAmount * -1d : dblAmount;
            }
            else
            {
                dblAmount = 0d;
            }

            return dblAmount.ToString();
        }
        #endregion

        #region Public API

        // Resets the displayed amounts, for the case when a person has ONLY 1099 Gov Payments
        // and so has no calculated refund amounts.
        public void Refresh()
        {
            // Only the two amount texts are reset; banners, tooltips and visibility keep their
            // current values until the next presenter refresh.
            FederalTaxText = "0";
            StateTaxText = "0";
        }
        #endregion
    }
}
