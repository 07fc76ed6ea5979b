/*
 * Chooses which of four data templates renders a landing row, based on the row's status, whether
 * it has been visited and whether its this-year text is empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF
{
    public class CurrentYearDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ThisYearTemplate { get; set; }
        public DataTemplate NotVisitedTemplate { get; set; }
        public DataTemplate MissingInfoTemplate { get; set; }
        public DataTemplate VisitedButNoAmountTemplate { get; set; }

        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            LandingItem myItem = item as LandingItem;
            if (myItem != null)
            {
                var st = myItem.RowStatus;
                // Missing-info status is checked first, so it wins even for a visited row that has
                // an amount.
                if (myItem.RowStatus == LandingItem.RowStatusType.MissingInfo)
                {
                    return MissingInfoTemplate;
                }
                else if (myItem.HasBeenVisited)
                {
                    // A visited row whose ThisYear is null or empty gets the no-amount template;
                    // e.g. ThisYear "" gives VisitedButNoAmountTemplate.
                    if (String.IsNullOrEmpty(myItem.ThisYear) == true)
                    {
                        return VisitedButNoAmountTemplate;
                    }
                    return ThisYearTemplate;
                }
                else if (myItem.HasBeenVisited == false)
                {
                    return NotVisitedTemplate;
                }
            }
            // Items that are not a LandingItem, including null, fall back to ThisYearTemplate.
            return ThisYearTemplate;
        }
    }
}
