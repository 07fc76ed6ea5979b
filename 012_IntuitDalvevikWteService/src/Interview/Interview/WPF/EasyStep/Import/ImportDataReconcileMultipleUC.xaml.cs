/*
 * Code-behind for an import reconcile control that binds one view model, created with the control,
 * as its DataContext. A TextBlock passes itself to the view model on load so the view model can
 * set its description, and the import button copies the list's selection into the view model
 * before running the done command.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Import
{
    /// <summary>
    /// Interaction logic for ImportDataReconcileMultipleUC.xaml
    /// </summary>
    public partial class ImportDataReconcileMultipleUC : System.Windows.Controls.UserControl
    {
        ImportDataReconcileViewModel viewModel = new ImportDataReconcileViewModel();

        public ImportDataReconcileMultipleUC()
        {
            InitializeComponent();
            this.DataContext = viewModel;
        }

        private void TextBlock_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            viewModel.DataReconcileMultiple_SetDescription(sender as TextBlock);
        }

        private void ImportNow_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            for (int i = 0; i < viewModel.Importables.Count; i++)
            {
                // Index i is marked selected only if the list control holds that item; with three
                // items and only the second selected, the calls pass false, true, false.
                viewModel.SetImportableSelection(i, Importables.SelectedItems.Contains(viewModel.Importables[i]), true);
            }
            // This runs after the loop so the command sees the complete selection.
            viewModel.ActionCommand.Execute("kEPRC_Done");
        }
    }
}
