/*
 * Window that closes itself when its data context sets Close to true.
 */
using System.Windows;

namespace Intuit.DORLEDEX.ProFile.Esignature.View
{
    public partial class AccountSelection : Window
    {
        public AccountSelection()
        {
            InitializeComponent();
            ViewCloser.CloseWhenRequested(this);
        }
    }
}
