/*
 * Code-behind for a TXF file selection control. It binds a fresh `ImportTXFSelectionViewModel` as
 * the DataContext. On Browse it lets the view model update its file list, then rebinds the list
 * and selects the index that `Browse` returns.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using Intuit.Dalvevik.Wte.Service;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Jalrato.Map.Metrix;
using Intuit.Jalrato.Map.Logging;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Import
{
    /// <summary>
    /// Interaction logic for ImportTXFSelectionUC.xaml
    /// </summary>
    public partial class ImportTXFSelectionUC : System.Windows.Controls.UserControl
    {
        private ImportTXFSelectionViewModel viewModel;

        public ImportTXFSelectionUC()
        {
            InitializeComponent();
            viewModel = new ImportTXFSelectionViewModel();
            this.DataContext = viewModel;

            _txfFileNames.SelectedIndex = 0;
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            int currentItem = viewModel.Browse();

            // Clearing `ItemsSource` before reassigning makes the list reload from `TXFFileList`,
            // even when that is the same collection object as before.
            _txfFileNames.ItemsSource = null;
            _txfFileNames.ItemsSource = viewModel.TXFFileList;
            _txfFileNames.SelectedIndex = currentItem;
        }
       
        
    }
}
