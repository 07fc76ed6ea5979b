/*
 * WPF code-behind that loads the host control's XAML layout and binds it to a bookmarks host view
 * model.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.View
{
    /// <summary>
    /// Interaction logic for BookmarksHostUserControl.xaml
    /// </summary>
    public partial class BookmarksHostUserControl : UserControl
    {
        public BookmarksHostUserControl()
        {
            InitializeComponent();
            // Bindings declared in this control's XAML resolve against the object returned by the
            // static Instance property.
            DataContext = BookmarksHostViewModel.Instance;
        }
    }
}
