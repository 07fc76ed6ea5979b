using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.Overlay
{
    /// <summary>
    /// Interaction logic for XpRetireMessageUC.xaml
    /// </summary>
    public partial class XpRetireMessageUC
    {
        /// <summary>
        /// Initializes a new instance of the XpRetireMessageUC class.
        /// </summary>
        public XpRetireMessageUC()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Hides whichever app overlay is current through the mediator; this control does not
            // remove itself.
            ServiceMediator.CommandMediator.Publish(ServiceCommands.HideAppOverlay, this, null);
        }
    }
}
