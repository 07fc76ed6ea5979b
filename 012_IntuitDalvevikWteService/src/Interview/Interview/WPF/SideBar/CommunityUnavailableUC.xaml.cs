/*
 * Code-behind for a user control. Its constructor only loads the XAML content through
 * InitializeComponent, with no further logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.SideBar
{
    /// <summary>
    /// Interaction logic for CommunityUnavailableUC.xaml
    /// </summary>
    public partial class CommunityUnavailableUC : UserControl
    {
        public CommunityUnavailableUC()
        {
            InitializeComponent();
        }
    }
}
