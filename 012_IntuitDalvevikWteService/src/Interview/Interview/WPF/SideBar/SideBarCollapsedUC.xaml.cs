/*
 * Code-behind for a user control. Its constructor only loads the XAML-defined content and adds no
 * behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.SideBar
{
    /// <summary>
    /// Interaction logic for SideBarCollapsedUC.xaml
    /// </summary>
    public partial class SideBarCollapsedUC : UserControl
    {
        public SideBarCollapsedUC()
        {
            this.InitializeComponent();
        }
    }
}
