/*
 * Hosts the notification panel and binds it to the shared NotificationViewModel. Reading Instance
 * here also refreshes the list, so each new control starts with fetched data.
 */
using Intuit.Dalvevik.Wte.Service.Notification.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Notification.WPF
{
    /// <summary>
    /// Interaction logic for Notification.xaml
    /// </summary>
    public partial class Notification : UserControl
    {
        public NotificationViewModel ViewModel { get; set; }

        public Notification()
        {
            InitializeComponent();
            ViewModel = NotificationViewModel.Instance;
            this.DataContext = this.ViewModel;
        }
    }
}
