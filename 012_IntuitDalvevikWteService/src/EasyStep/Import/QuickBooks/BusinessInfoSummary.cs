/*
 * Groups a report title with a list of field/value display items and a WPF Visibility. The
 * constructor starts with an empty list and Visibility.Visible.
 */
using System.Collections.Generic;
using System.Windows;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    public class BusinessInfoSummary
    {
        public string ReportTitle { get; set; }

        public ICollection<BusinessInfoDisplayItem> BusinessInfoCollection { get; set; }

        public Visibility Visibility { get; set; }

        public BusinessInfoSummary(string reportTitle)
        {
            ReportTitle = reportTitle;
            BusinessInfoCollection = new List<BusinessInfoDisplayItem>();
            Visibility = Visibility.Visible;
        }
    }
}
