using System.Windows.Controls;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Import;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.EasyStep.Import
{
    /// <summary>
    /// Asks whether the data imported from one source is to be removed; either way the import
    /// summary screen shows again.
    /// </summary>
    public class ImportDeleteConfirmationViewModel : CommandViewModelBase
    {
        private const string kImportMap = "easystep\\EP_IMPORT.xml";
        private const string kImportSummaryScreen = "ImportSummaryScreen";

        public ImportDeleteConfirmationViewModel(ImportSourceAccounts source)
        {
            Source = source;
        }

        public ImportSourceAccounts Source { get; private set; }

        public void RemoveImportData()
        {
            Ioc.Resolve<IImportService>().DeleteSource(Source);
        }

        /// <summary>The summary is an EasyStep screen: the interview goes back to it.</summary>
        public void BackToSummary(UserControl view)
        {
            Ioc.Resolve<IInterview>().JumpToEasyStep(kImportMap, kImportSummaryScreen, null);
        }
    }
}
