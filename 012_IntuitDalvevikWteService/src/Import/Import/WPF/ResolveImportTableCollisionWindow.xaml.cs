/*
 * Shows a table-collision dialog bound to a ResolveImportCollisionVM and closes itself when the
 * view model raises RequestClose. The parameterless constructor builds its own view model, which
 * has data only at design time, so callers supply a filled one.
 */
using System.Windows;
using Intuit.Dalvevik.Wte.Service.Import.Import.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Import.Import.WPF
{
    /// <summary>
    /// Interaction logic for ResolveImportTableCollisionWindow.xaml
    /// </summary>
    public partial class ResolveImportTableCollisionWindow : Window
    {
        public ResolveImportTableCollisionWindow()
        {
            InitializeComponent();

            ResolveImportCollisionVM viewModel = new ResolveImportCollisionVM();
            this.DataContext = viewModel;
            viewModel.RequestClose += (s, e) => { this.Close(); };
        }

        public ResolveImportTableCollisionWindow(ResolveImportCollisionVM viewModel)
        {
            InitializeComponent();

            this.DataContext = viewModel;
            viewModel.RequestClose += (s, e) => { this.Close(); };
        }
    }
}
