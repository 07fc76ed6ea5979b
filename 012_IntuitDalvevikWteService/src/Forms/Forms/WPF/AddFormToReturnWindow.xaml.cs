/*
 * Hosts an OpenFormsViewModel and forwards tree selection, double-clicks and filter text to it.
 * The view model is disposed on a close request, on the window's Closing event and by the cancel
 * button, so it can be disposed more than once during one close.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF
{
    /// <summary>
    /// Interaction logic for AddFormToReturnWindow.xaml
    /// </summary>
    public partial class AddFormToReturnWindow : Window
    {
        public AddFormToReturnWindow()
        {
            InitializeComponent();
            ViewModel = new OpenFormsViewModel();
            this.DataContext = ViewModel;
            ViewModel.RequestClose += (a, b) => 
            {
                // Close raises Closing, whose handler already disposes the view model before the
                // explicit call below.
                this.Close();
                if (ViewModel != null)
                {
                    ViewModel.Dispose();
                }
            };
            // Puts keyboard focus in the filter box as soon as the window is built.
            this.filterTextBox.Focus();
            Closing += AddFormToReturnWindow_Closing;
        }

        private void AddFormToReturnWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.Dispose();
            }
        }

        public OpenFormsViewModel ViewModel { get; set; }

        public void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ViewModel.SelectedItem = treeView.SelectedItem;
        }

        public void treeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click runs the selection command only when the command reports it can
            // execute.
            if(ViewModel.SelectionCommand.CanExecute(null))
            {
                ViewModel.SelectionCommand.Execute(null);
            }
        }

        public void filterTextBox_Search(object sender, RoutedEventArgs e)
        {
            // The whole text box content becomes the filter keywords.
            ViewModel.FilterKeywords = filterTextBox.Text;
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.Dispose();
            }
        }
    }
}
