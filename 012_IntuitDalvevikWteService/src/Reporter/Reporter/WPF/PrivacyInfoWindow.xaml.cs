/*
 * Displays the privacy information window defined in XAML, with no behavior beyond loading its
 * markup.
 */
using System.Windows.Controls;
using System.Windows;

namespace Intuit.Dalvevik.Wte.Service.Reporter.Reporter.WPF
{
    /// <summary>
    /// Interaction logic for PrivacyInfoWindow.xaml
    /// </summary>
    internal partial class PrivacyInfoWindow : Window
    {
        public PrivacyInfoWindow()
        {
            InitializeComponent();
        }
    }
}
