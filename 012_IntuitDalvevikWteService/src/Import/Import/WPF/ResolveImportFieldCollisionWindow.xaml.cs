/*
 * Shows a field-collision dialog bound to a ResolveImportCollisionVM and closes itself when the
 * view model raises RequestClose. The parameterless constructor builds its own view model, which
 * has data only at design time, so callers supply a filled one.
 */
using System.Windows;
using Intuit.Dalvevik.Wte.Service.Import.Import.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Import.Import.WPF
{
    /// <summary>
    /// Interaction logic for ResolveImportFieldCollisionWindow.xaml
    /// </summary>
    public partial class ResolveImportFieldCollisionWindow : Window
    {
        public ResolveImportFieldCollisionWindow()
        {
            InitializeComponent();

            ResolveImportCollisionVM viewModel = new ResolveImportCollisionVM();
            this.DataContext = viewModel;
            viewModel.RequestClose += (s, e) => { this.Close(); };
        }

        public ResolveImportFieldCollisionWindow(ResolveImportCollisionVM viewModel)
        {
            InitializeComponent();

            this.DataContext = viewModel;
            viewModel.RequestClose += (s, e) => { this.Close(); };
        }
    }
}
