/*
 * Code-behind for an import delete-confirmation control that builds its view model from the given
 * import source and binds to it. Yes removes the import data and then returns to the summary,
 * while the back button returns without removing anything.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Service.Import;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Import
{
    public partial class ImportDeleteConfirmationUC : UserControl
    {
        private ImportDeleteConfirmationViewModel vm;

        public ImportDeleteConfirmationUC(ImportSourceAccounts source)
        {
            InitializeComponent();
            this.vm = new ImportDeleteConfirmationViewModel(source);
            this.DataContext = this.vm;
        }

        private void BackToSummary_Click(object sender, RoutedEventArgs e)
        {
            this.vm.BackToSummary(this);
        }

        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            // The data is removed before returning, so the summary is shown after the removal.
            this.vm.RemoveImportData();
            this.vm.BackToSummary(this);
        }

    }
}
