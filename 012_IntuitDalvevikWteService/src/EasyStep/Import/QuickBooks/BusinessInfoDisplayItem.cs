/*
 * Holds one field label and its value as two settable strings, with no behaviour of its own.
 */
using System.Windows;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;


namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    public class BusinessInfoDisplayItem 
    {

        public string Field { get; set; }

        public string Value { get; set; }
     
    }
}
