/*
 * Code-behind for a lazily created, draggable WPF window bound to GlanceViewControllerVM. The
 * window closes itself when the view model raises RequestClose. Unloading drops the view model and
 * the cached instance, so the next Instance access builds a new window.
 */
using Intuit.Dalvevik.Wte.Service.GlanceScreenShare.GlanceScreenShare.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;




namespace Intuit.Dalvevik.Wte.Service.GlanceScreenShare.GlanceScreenShare.WPF
{
    /// <summary>
    /// Interaction logic for GlanceViewController.xaml
    /// </summary>
    public partial class GlanceViewController : Window
    {

        /// <summary>
        /// GlanceViewController
        /// </summary>
        private static volatile GlanceViewController instance;
        public GlanceViewController()
        {
            InitializeComponent();
            ViewModel = new GlanceViewControllerVM();
            DataContext = ViewModel;
            // Closing the window leads to Unloaded, which clears the singleton.
            ViewModel.RequestClose += (a, b) =>
            {
                this.Close();
            };
            this.Unloaded += GlanceViewController_Unloaded;
        }
        /// <summary>
        /// The getter does no locking. On creation, the new window is owned by the application's
        /// main window, so WPF keeps it above that window and minimizes it along with it.
        /// </summary>
        public static GlanceViewController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GlanceViewController();
                    instance.Owner = Application.Current.MainWindow;
                }
                return instance;
            }
        }
        /// <summary>
        /// A closed WPF Window cannot be shown again, so clearing instance lets Instance hand out a
        /// fresh window. The handler detaches itself so it does not keep a reference to this
        /// window.
        /// </summary>
        private void GlanceViewController_Unloaded(object sender, RoutedEventArgs e)
        {
            ViewModel = null;
            instance = null;
            this.Unloaded -= GlanceViewController_Unloaded;
        }

        public GlanceViewControllerVM ViewModel
        {
            get;
            set;
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
    }
}
