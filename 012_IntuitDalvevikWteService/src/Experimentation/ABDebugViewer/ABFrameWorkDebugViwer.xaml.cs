/*
 * Code-behind for a WPF debug window that is bound to a new ABFrameWorkDebugViewModel.
 */
using System.Windows;

namespace Intuit.Dalvevik.Wte.Service.Experimentation.ABDebugViewer
{
    /// <summary>
    /// Interaction logic for ABFrameWorkDebugViewer.xaml
    /// </summary>
    public partial class ABFrameWorkDebugViewer : Window
    {
        public ABFrameWorkDebugViewer()
        {
            // The DataContext is set before InitializeComponent, so XAML bindings find the view
            // model when they are created.
            this.DataContext = new ABFrameWorkDebugViewModel();
            InitializeComponent();
        }
    }
}
