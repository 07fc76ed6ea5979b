/*
 * Code-behind for the print/save dialog. The view model is given a delegate that closes this
 * window, so it can dismiss the dialog without holding a window reference. Unloading the window
 * deletes preview files through SaveToPdfPrompt.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Intuit.Dalvevik.Wte.Service.Printer.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Printer.Wpf
{
    /// <summary>
    /// Interaction logic for PrintWindow.xaml
    /// </summary>
    public partial class PrintWindow : Window
    {
        private PrintSaveViewModel myViewModel;
        public PrintWindow()
        {
            InitializeComponent();
        }

        public PrintWindow(PrintSaveViewModel viewModel)
        {            
            
            myViewModel = viewModel;
            DataContext = myViewModel;
            // Replaces any ClosePrintWindow delegate the view model already had.
            viewModel.ClosePrintWindow = ClosePrintWindow;

            InitializeComponent();            


            
        }

        private void ClosePrintWindow()
        {
            this.Close();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            //Delete preview files
            SaveToPdfPrompt.CleanPreviewFiles();
        }
    }
}
