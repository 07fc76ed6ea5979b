/*
 * Hosts the federal and state refund gauges and binds them to a RefundMonitorViewModel, which the
 * constructor creates and sets as the DataContext. TaxFormVisibility is passed through to the
 * control's own Visibility, except that a view model without support forces the control collapsed.
 * UserControl_IsVisibleChanged asks the view model to refresh.
 */
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel.Wpf
{
    public partial class RefundMonitorView : UserControl
    {
        #region Data Members
        /// <summary>
        /// Created in the constructor from the two gauges declared in XAML; the visibility handler
        /// uses this field directly rather than the DataContext.
        /// </summary>
        private RefundMonitorViewModel myRMVM;
        #endregion Data Members


        #region Attached Properties

        public static readonly DependencyProperty TaxFormVisibilityProperty =
                DependencyProperty.Register(
                "TaxFormVisibility",
                typeof(Visibility),
                typeof(RefundMonitorView),
                new UIPropertyMetadata(OnTaxFormVisibilityChanged));

        public Visibility TaxFormVisibility
        {
            get { return (Visibility)GetValue(TaxFormVisibilityProperty); }
            set { SetValue(TaxFormVisibilityProperty, value); }
        }

        /// <summary>
        /// Handle when Tax Form Visibility changes
        /// </summary>
        private static void OnTaxFormVisibilityChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            RefundMonitorView control = source as RefundMonitorView;
            if (control == null)
            {
                return;
            }

            // Read from DataContext, so the change is ignored if DataContext has been replaced
            // with another type.
            RefundMonitorViewModel mvm = control.DataContext as RefundMonitorViewModel;
            if (mvm == null)
            {
                return;
            }

            if (!mvm.Supported)
            {
                control.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The callback runs only when TaxFormVisibility changes, so a later change to
                // Supported takes effect only at the next TaxFormVisibility change.
                control.Visibility = (Visibility)e.NewValue;
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            myRMVM.Refresh();
        }
        #endregion Attached Properties

        #region Constructors
        public RefundMonitorView()
        {
            InitializeComponent();
            // InitializeComponent must run first so the named gauges exist when they are passed to
            // the view model.
            myRMVM = new RefundMonitorViewModel(FederalRefundGauge, StateRefundGauge);
            this.DataContext = myRMVM;
        }
        #endregion Constructors
    }
}
