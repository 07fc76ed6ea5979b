/*
 * Builds the rows of a chart legend from a Legend: each category's description paired with a brush
 * from the legend's named color scheme. The constructor picks the Legend, either the one given or
 * a five-category placeholder when it is null. It then calls CreateLegendData once to fill Items.
 * Colors are assigned by position, so category i gets the i-th color of the scheme.
 */
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;
using System.Collections.ObjectModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    public class LegendViewModel : ViewModelBase
    {
        private Legend myLegend = null;
        /// <summary>
        /// Filled during construction, before any view binds. Replacing it through Items raises a
        /// change notification.
        /// </summary>
        ObservableCollection<LegendItem> myItems = new ObservableCollection<LegendItem>();
        public LegendViewModel(Legend legend)
        {
          

            // A null legend gets sample data instead, so the view still has five rows to show.
            if (legend == null)
            {
                DefaultData();

            }
            else
            {
                myLegend = legend;
      
            }

            CreateLegendData();
        }

        private void DefaultData()
        {
            // Placeholder legend with the "Rainbow" scheme and five categories named "Description:
            // 0" through "Description: 4".
            Legend tempLegend = new Legend();
            tempLegend.ColorScheme = "Rainbow";

            tempLegend.NumCategories = 5;
            for (int i = 0; i < tempLegend.NumCategories; i++ )
            {
                LegendCategory cat = new LegendCategory();
                cat.Description = "Description: " + i;
                tempLegend.CategoriesList.Add(cat);
            }

            myLegend = tempLegend;

        }

        private void CreateLegendData()
        {
            // The scheme must supply at least as many colors as there are categories, because
            // colors are indexed by category position.
            string[] colors = ChartColorSchemes.GetColorScheme(myLegend.ColorScheme );
            var converter = new System.Windows.Media.BrushConverter();
            int i = 0;
            foreach (LegendCategory cat in myLegend.CategoriesList)
            {
                LegendItem item = new LegendItem();
                item.Description = cat.Description;
                // BrushConverter parses each color string, such as a named color or a "#RRGGBB"
                // value, into a Brush.
                item.Fill = converter.ConvertFromString(colors[i]) as System.Windows.Media.Brush;

                myItems.Add(item);
                i++;
            }
        }


        public ObservableCollection<LegendItem> Items
        {
            get
            {
                return myItems; 
            }
            set
            {
                myItems = value;
                OnPropertyChanged("Items");
            }
        }
    }
}
