/*
 * Hosts a WPF view whose XAML bindings resolve only after Initialize sets the supplied view model
 * as the data context.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF
{
    /// <summary>
    /// Interaction logic for TaxHistorySummaryView.xaml
    /// </summary>
    public partial class TaxHistorySummaryView : UserControl
    {
        public TaxHistorySummaryView()
        {
            InitializeComponent();
        }

        public TaxHistorySummaryViewModel ViewModel { get; set; }

        public void Initialize(TaxHistorySummaryViewModel viewModel)
        {
            ViewModel = viewModel;
            // Bindings read DataContext, not ViewModel, so setting ViewModel directly later would
            // not update the view.
            DataContext = ViewModel;
        }
    }
}
