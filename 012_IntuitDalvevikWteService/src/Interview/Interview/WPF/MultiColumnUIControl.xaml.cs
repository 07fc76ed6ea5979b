/*
 * A control that hosts a MultiColumnUIViewModel, built from the given MultiColumnUI and control
 * id, as its data context, and sorts its grid when a column header is clicked. Each click first
 * undoes the previous header's decoration by resetting its currency text margin and removing its
 * SortAdorner. It then picks a direction, decorates the clicked header with a new adorner, and
 * asks the view model to sort. The current sort column and its adorner are kept in fields between
 * clicks.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Map.UI.Wpf;

using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;
using TextBlock = System.Windows.Controls.TextBlock;


namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF
{
    public partial class McuiControl : UserControl
    {
        private GridViewColumnHeader myCurrentSortColumn;
        /// <summary>
        /// Opaque grey brush used to draw every sort adorner.
        /// </summary>
        private Brush myBrush = new SolidColorBrush(Color.FromArgb(255, 102, 102, 102));
        /// <summary>
        /// The adorner is stored so its direction can be read and it can be removed on the next
        /// click.
        /// </summary>
        private SortAdorner myCurrentAdorner;
        private MultiColumnUIViewModel myMcuiVm;

        public McuiControl(MultiColumnUI mcui, int controlId)
        {

            this.InitializeComponent();
            myMcuiVm = new MultiColumnUIViewModel(mcui, controlId);
            this.DataContext = myMcuiVm;
        }

        public void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            if (e == null) return;

            // Null when the click did not start on a column header.
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

            ListSortDirection direction;
            if (myCurrentSortColumn != null)
            {
                // Puts the previous header's currency text back to a margin of 5 on all sides.
                TextBlock prevCurrencyTextBlock = VisualTreeHelpers.GetDescendantStartsWithName(myCurrentSortColumn, "currencyTextBlock") as TextBlock;
                if (prevCurrencyTextBlock != null)
                {
                    prevCurrencyTextBlock.Margin = new Thickness(5, 5, 5, 5);
                }
                AdornerLayer.GetAdornerLayer(myCurrentSortColumn).Remove(myCurrentAdorner);
            }

            // A new column always starts Ascending. A second click on the same column switches to
            // Descending, and a third click starts Ascending again because the stored adorner then
            // reads Descending.
            direction = ListSortDirection.Ascending;
            if ((myCurrentSortColumn != null) && myCurrentSortColumn == headerClicked && (ListSortDirection)myCurrentAdorner.Direction == direction)
            {
                direction = ListSortDirection.Descending;
            }

            // When the source was not a header, the old adorner has already been removed but
            // nothing new is added and no sort happens.
            if (headerClicked != null)
            {
                myCurrentSortColumn = headerClicked;

                TextBlock currentCurrencyTextBlock = VisualTreeHelpers.GetDescendantStartsWithName(myCurrentSortColumn, "currencyTextBlock") as TextBlock;
                if (currentCurrencyTextBlock != null)
                {
                    // Widens only the right margin, from 5 to 20, while this header is the sort
                    // column.
                    currentCurrencyTextBlock.Margin = new Thickness(5, 5, 20, 5);
                }

                myCurrentAdorner = new SortAdorner(myCurrentSortColumn, direction, myBrush);
                AdornerLayer.GetAdornerLayer(myCurrentSortColumn).Add(myCurrentAdorner);

                // Only the header is passed. The direction shown by the adorner is not given to
                // the view model.
                myMcuiVm.SortGrid(headerClicked);
            }
        }

        public MultiColumnUIViewModel McuiVm
        {
            get { return myMcuiVm; }
        }
    }
}
