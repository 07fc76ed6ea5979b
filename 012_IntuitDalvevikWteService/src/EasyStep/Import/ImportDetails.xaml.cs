using System.Windows;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Import;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    /// <summary>
    /// Shows the imported values of one importable, as the import service details it, and steps
    /// to the importables before and after it.
    /// </summary>
    public partial class ImportDetails : Window
    {
        private int myImportableIndex;

        public ImportDetails(int importableIndex)
        {
            InitializeComponent();
            ShowImportable(importableIndex);
        }

        private void ShowImportable(int importableIndex)
        {
            myImportableIndex = importableIndex;
            // The service answers null for an index outside the list, which leaves the window empty.
            DataContext = Ioc.Resolve<IImportService>().GetImportableDetail(importableIndex);
        }

        private void Previous_Click(object sender, RoutedEventArgs e)
        {
            ShowImportable(myImportableIndex - 1);
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            ShowImportable(myImportableIndex + 1);
        }
    }
}
