using System.Windows;
using Intuit.Dalvevik.Map.Net;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// Interaction logic for NetworkCredentialsDialog.xaml
    /// </summary>
    public partial class NetworkCredentialsDialog : Window
    {
        public NetworkCredentialsDialog()
        {
            Initialize(new NetworkCredentialsViewModel());
        }

        public NetworkCredentialsDialog(NetworkCredentialsViewModel vm)
        {
            Initialize(vm);
        }

        /// <summary>
        /// Both constructors share this. vm must be non-null, as bindings and RequestClose use it.
        /// </summary>
        private void Initialize(NetworkCredentialsViewModel vm)
        {
            this.InitializeComponent();

            this.DataContext = vm;

            // Hook up the view to listen for its close requested message.
            vm.RequestClose += (sender, e) => this.Close();
        }
    }
}
