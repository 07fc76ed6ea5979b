/*
 * Window bound to a new ConnectDocuSignViewModel that closes itself once that view model sets
 * Close to true.
 */
using System.Windows;

namespace Intuit.DORLEDEX.ProFile.Esignature.View
{
    public partial class ConnectDocuSignStartUp : Window
    {
        public ConnectDocuSignStartUp()
        {
            InitializeComponent();
            DataContext = new ViewModel.ConnectDocuSignViewModel();
            ViewCloser.CloseWhenRequested(this);
        }
    }
}
