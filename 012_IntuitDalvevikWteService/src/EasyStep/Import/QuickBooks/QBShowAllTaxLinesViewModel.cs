/*
 * Loads, on construction, every tax line the connector's synonym finder lists for the return's
 * primary form set, and keeps the tax line the user picks among them.
 */
using System.Collections.ObjectModel;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Import.QuickBooks;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    /// <summary>
    /// Every tax line that the synonym table holds for the return's primary form set, and the one
    /// the user picks among them.
    /// </summary>
    public class QBShowAllTaxLinesViewModel : ViewModelBase
    {
        public QBShowAllTaxLinesViewModel()
        {
            // The collection is created before the lookup, so it stays empty rather than null when
            // the lookup is skipped.
            AllAssignableTaxLineCollection = new ObservableCollection<TaxLine>();
            IQBConnector connector = Ioc.TryResolve<IImportService>().QBConnector;
            // When the connector or its synonym finder is missing, the list stays empty and
            // nothing fails.
            if (connector != null && connector.TaxLineSynonymFinder != null)
            {
                foreach (TaxLine taxLine in connector.TaxLineSynonymFinder.GetAllTaxLines(EasyStepActions.GetPrimaryTaxForm()))
                {
                    AllAssignableTaxLineCollection.Add(taxLine);
                }
            }
        }

        public ObservableCollection<TaxLine> AllAssignableTaxLineCollection { get; set; }

        TaxLine mySelectedTaxLine;
        public TaxLine SelectedTaxLine
        {
            get { return mySelectedTaxLine; }
            set
            {
                mySelectedTaxLine = value;
                OnPropertyChanged("SelectedTaxLine");
            }
        }

        /// <summary>
        /// Derived from the backing field. It is true once any tax line is picked and false again
        /// if SelectedTaxLine is set to null.
        /// </summary>
        public bool IsTaxLineSelected
        {
            get { return mySelectedTaxLine != null; }
        }
    }
}
