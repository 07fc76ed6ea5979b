using System.Collections.Generic;
using System.Windows.Controls;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Import
{
    /// <summary>
    /// The items that the institution sent, of which the user checks the ones to import; the
    /// import then takes the checked items of the import context's list.
    /// </summary>
    public class ImportDataReconcileViewModel : CommandViewModelBase
    {
        public ImportDataReconcileViewModel()
        {
            Importables = Ioc.Resolve<IImportService>().ImportContext.ImportableUIList;
        }

        /// <summary>The import context's own list, so a selection set here is the one imported.</summary>
        public List<ImportableItem> Importables { get; private set; }

        public void DataReconcileMultiple_SetDescription(TextBlock description)
        {
            string source = Ioc.Resolve<IImportService>().ImportContext.FIName;
            description.Text = string.Format("We found these items from {0}. Select the ones you want to import.",
                string.IsNullOrEmpty(source) ? "your financial institution" : source);
        }

        /// <summary>
        /// Checks or unchecks one item. Where only one item may be imported, checking it unchecks
        /// all the others.
        /// </summary>
        public void SetImportableSelection(int index, bool selected, bool allowMultiple)
        {
            if (selected && !allowMultiple)
            {
                foreach (ImportableItem item in Importables)
                {
                    item.Checked = false;
                }
            }
            Importables[index].Checked = selected;
        }
    }
}
