/*
 * Carries one row of the multiple-copy reconciliation list: its label, its net amount, the
 * importable it came from, the targets offered and the chosen target.
 */
using System.Collections.ObjectModel;
using Intuit.Dalvevik.Wte.Service.Import;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    public class MultipleRentalAccount
    {
        public string DisplayText { get; set; }
        public double Amount { get; set; }

        public ImportableItem Importable { get; set; }
        public ObservableCollection<Target> AssignableTargetCollection { get; set; }
        public Target SelectedTarget { get; set; }
    }
}
