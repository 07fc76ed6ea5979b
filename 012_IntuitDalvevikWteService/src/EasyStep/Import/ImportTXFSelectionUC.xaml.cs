using System.CodeDom.Compiler;
using System.Windows.Controls;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Map.Factory;
using System.Windows;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using System.Windows.Markup;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
   public partial class ImportTXFSelectionUC : UserControl, IComponentConnector
   {
      private ImportTXFSelectionViewModel viewModel;

      public ImportTXFSelectionUC()
      {
         InitializeComponent();
         viewModel = new ImportTXFSelectionViewModel();
         this.DataContext = viewModel;
         // The first file is preselected so Done has an item. The env constructor does not do
         // this.
         _txfFileNames.SelectedIndex = 0;
      }

      public ImportTXFSelectionUC(ViewExecutionContext env)
      {
         InitializeComponent();
         viewModel = new ImportTXFSelectionViewModel(env);
         this.DataContext = viewModel;
      }

      /// <summary>
      /// Fires when Browse button is clicked
      /// </summary>
      /// <param name="sender">Sending object</param>
      /// <param name="e">Event Argument</param>
      private void Browse_Click(object sender, RoutedEventArgs e)
      {
         int index = viewModel.Browse();

         // Browse replaces the TXFFileList object without raising a change, so ItemsSource is
         // reset by hand to show the new list.
         _txfFileNames.ItemsSource = null;
         _txfFileNames.ItemsSource = viewModel.TXFFileList;

         // This is 0 when the dialog is cancelled or the file is not found, which selects the
         // first item.
         _txfFileNames.SelectedIndex = index;
      }

      /// <summary>
      /// Fires when Done button is clicked
      /// </summary>
      /// <param name="sender">Sending object</param>
      /// <param name="e">Event Argument</param>
      private void Done_Click(object sender, RoutedEventArgs e)
      {
         viewModel.DoneClicked(_txfFileNames.SelectedItem);
      }

      /// <summary>
      /// Fires when Back button is clicked
      /// </summary>
      /// <param name="sender">Sending object</param>
      /// <param name="e">Event Argument</param>
      private void Back_Click(object sender, RoutedEventArgs e)
      {
         viewModel.BackClicked();
      }
   }
}
