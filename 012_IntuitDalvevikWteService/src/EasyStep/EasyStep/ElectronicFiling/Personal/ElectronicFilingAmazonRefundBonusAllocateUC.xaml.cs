using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.ElectronicFiling.Personal
{
    /// <summary>
    /// Interaction logic for ElectronicFilingAmazonRefundBonusAllocateUC.xaml
    /// </summary>
    public partial class ElectronicFilingAmazonRefundBonusAllocateUC
    {
        // reference for the viewmodel binding
        ElectronicFilingAmazonRefundBonusAllocateViewModel myVM;

        // true while the slider thumb is being dragged
        private bool dragStarted;

        /// <summary>
        /// Init
        /// </summary>
        public ElectronicFilingAmazonRefundBonusAllocateUC()
        {
            InitializeComponent();

            // The view model is built before any slider event can fire; its constructor already
            // loads and stores the initial allocation.
            myVM = new ElectronicFilingAmazonRefundBonusAllocateViewModel();
            DataContext = myVM;
        }

        /// <summary>
        /// Command: drag has completed
        /// </summary>
        private void Slider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // slider control that is binded
            Slider slider = (Slider)sender;
            // end the drag
            ValueChangeCompleted(slider.Value);
            // reset
            dragStarted = false;
        }

        /// <summary>
        /// Command: a drag has started
        /// </summary>
        private void Slider_DragStarted(object sender, DragStartedEventArgs e)
        {
            dragStarted = true;
        }

        /// <summary>
        /// Command: a programmed change happends during a drag, this is our previous final communication
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // we should not be transitioning during a hard programmed drag, so we conntrol that and ignore incase of an accidental hit
            // during a drag. This is going to listen only when we are not dragging the control. This is set to true when the drag starts, and
            // false when it ends
            if (!dragStarted)
            {
                ValueChangeCompleted(e.NewValue);
            }
        }

        /// <summary>
        /// Execution: a value on the slider has changed that we need to respond to
        /// </summary>
        private void ValueChangeCompleted(double finalValue)
        {
            myVM.OnSliderValueChangeCompleted(finalValue);
        }

        #region hyper text

        /// <summary>
        /// Opens a URL in the processes registered default browser
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // see if there is a default system browser in the existing environemnt
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
            catch (System.Exception exception)
            {
                // if something passes and there is no browser available, because this is not information feed, we have to move along. This gets logged as a failure
                Logger.Instance().Error(string.Format("Hyperlink_RequestNavigate: Failed to Launch Browser Window for URL {0}", e.Uri.AbsoluteUri));
                Logger.Instance().Error(exception);
            }
        }

        #endregion
    }
    // end class ElectronicFilingAmazonRefundBonusAllocateUC
}
