/*
 * Code-behind for a user control that creates an ElectronicFilingSuccessHoldViewModel once the
 * control has loaded and sets it as the DataContext for the XAML bindings.
 */
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.ElectronicFiling
{
    /// <summary>
    /// Interaction logic for ElectronicFilingSuccessHoldUC.xaml
    /// </summary>
    public partial class ElectronicFilingSuccessHoldUC : UserControl
    {
        public ElectronicFilingSuccessHoldUC()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ElectronicFilingSuccessHoldUC_Loaded);
        }

        void ElectronicFilingSuccessHoldUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is re-added to the visual tree, and each time
            // it replaces the DataContext with a fresh view model, dropping earlier state.
            ElectronicFilingSuccessHoldViewModel viewModel = new ElectronicFilingSuccessHoldViewModel();

            this.DataContext = viewModel;
        }
    }
}
