/*
 * Code-behind for the retirement overlay: it binds to itself, supplies fixed header, reason and
 * supported-OS text, and its OK button asks the host to close the overlay.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel;
namespace Intuit.Dalvevik.Wte.Service.Overlay
{
    /// <summary>
    /// Interaction logic for OSRetireMessageUC.xaml
    /// </summary>
    public partial class OSRetireMessageUC : UserControl
    {
        public OSRetireMessageUC()
        {
            InitializeComponent();
            // Making the control its own DataContext lets the XAML bind directly to the three text
            // properties below.
            DataContext = this;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Publishes HideAppOverlay with this control as sender; closing is left to whichever
            // handler listens for that command.
            ServiceMediator.CommandMediator.Publish(ServiceCommands.HideAppOverlay, this, null);
        }

        public string HeaderText
        {
            get
            {
                // The year placeholder is filled with a fixed value, so the text does not follow
                // the running product's year.
                return string.Format("TurboTax {0} CD/Download products will not support Microsoft Windows 8.1", "2024"); //HardcodedIgnore
            }
        }

        public string ReasonForRetirement
        {
            get
            {
                return string.Format("Microsoft has ended support for Windows 8.1.  You will need to update your operating system before installing or downloading next year's version of TurboTax, TurboTax {0}.", "2024"); //HardcodedIgnore
            }
        }

        public string OtherSupportedOSs
        {
            get
            {
                return string.Format("TurboTax {0} CD/Download products will work best with Windows 10 or 11. ", "2024"); //HardcodedIgnore
            }
        }
    }
}
