using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// A list view whose rows are sorted by the column whose header is clicked; a second click on
    /// the same header reverses the order.
    /// </summary>
    public class SortableListView : ListView
    {
        private string mySortProperty;
        private ListSortDirection mySortDirection = ListSortDirection.Ascending;

        public SortableListView()
        {
            AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(OnColumnHeaderClick));
        }

        private void OnColumnHeaderClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            Binding binding = header?.Column?.DisplayMemberBinding as Binding;
            string property = binding?.Path?.Path ?? header?.Column?.Header as string;
            if (string.IsNullOrEmpty(property))
                return;

            mySortDirection = property == mySortProperty && mySortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            mySortProperty = property;
            Items.SortDescriptions.Clear();
            Items.SortDescriptions.Add(new SortDescription(property, mySortDirection));
        }
    }
}
