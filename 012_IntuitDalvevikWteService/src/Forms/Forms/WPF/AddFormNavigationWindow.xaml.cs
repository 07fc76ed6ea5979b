/*
 * Hosts an AddFormNavigationViewModel as its data context and closes the window when the view
 * model asks it to.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel;
using Intuit.Dalvevik.Map.ViewModel;
using System.Windows.Navigation;


namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF
{
    /// <summary>
    /// Interaction logic for AddFormNavigationWindow.xaml
    /// </summary>
    public partial class AddFormNavigationWindow : NavigationWindow
    {
        public AddFormNavigationWindow()
        {
            InitializeComponent();
            ViewModel = new AddFormNavigationViewModel();
            this.DataContext = ViewModel;
            ViewModel.RequestClose += (a, b) => this.Close();
        }

        public AddFormNavigationViewModel ViewModel { get; set; }

        public void CopyNameTextBoxGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focusing the copy-name box marks the typed name as the active choice and clears any
            // previously selected copy.
            ViewModel.SelectedCopyNameActive = true;
            ViewModel.SelectedCopy = null;
        }
    }
}
