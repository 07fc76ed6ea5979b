/*
 * Creates its own AttachmentsViewModel as data context and closes the window when the view model
 * raises RequestClose.
 */
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.WPF
{
    /// <summary>
    /// Interaction logic for AttachmentsView.xaml
    /// </summary>
    public partial class AttachmentsView : Window
    {
        public AttachmentsView()
        {
            InitializeComponent();
            this.ViewModel = new AttachmentsViewModel();
            this.DataContext = ViewModel;
            ViewModel.RequestClose += (a, b) => this.Close();
        }


        public AttachmentsViewModel ViewModel { get; set; }

    }
}
