/*
 * WPF code-behind for the bookmarks control that only loads its XAML layout and assigns no
 * DataContext in code.
 */
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.View
{
    /// <summary>
    /// Interaction logic for BookmarksUserControl.xaml
    /// </summary>
    public partial class BookmarksUserControl : UserControl
    {
        public BookmarksUserControl()
        {
            InitializeComponent();
        }
    }
}
