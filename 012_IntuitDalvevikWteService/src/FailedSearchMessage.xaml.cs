/*
 * A WPF window reporting a failed search, bound to its own new SearchViewModel; the close button
 * closes it, and the support link raises ShowFeedback for subscribers.
 */
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service
{
    /// <summary>
    /// Interaction logic for FailedSearchMessage.xaml
    /// </summary>
    public partial class FailedSearchMessage : System.Windows.Window
    {
        /// <summary>
        /// The empty default handler keeps the event non-null, so raising it without subscribers is
        /// harmless.
        /// </summary>
        public event EventHandler ShowFeedback = delegate { };

        public FailedSearchMessage()
        {
            InitializeComponent();
            DataContext = new SearchViewModel();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void techSupportLink_Click(object sender, RoutedEventArgs e)
        {
            // The window stays open here.
            ShowFeedback(this, EventArgs.Empty);
        }
    }
}
