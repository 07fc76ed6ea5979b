/*
 * Code-behind for a WPF user control that sets its DataContext to the shared
 * UserSignInInformationViewModel instance as soon as the control is constructed.
 */
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.OII
{
    /// <summary>
    /// Interaction logic for UserSignInInformationView.xaml
    /// </summary>
    public partial class UserSignInInformationView : UserControl
    {
        private UserSignInInformationViewModel myVM
        {
            // Yields null if DataContext is later replaced with another type.
            get { return this.DataContext as UserSignInInformationViewModel; }
        }

        public UserSignInInformationView()
        {
            InitializeComponent();

            this.DataContext = UserSignInInformationViewModel.Instance;
        }
    }
}
