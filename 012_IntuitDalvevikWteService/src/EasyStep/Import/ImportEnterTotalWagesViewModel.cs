using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    /// <summary>
    /// The view model of the screen where the user enters the total wages of an import.
    /// </summary>
    public class ImportEnterTotalWagesViewModel : ViewModelBase
    {
        public ImportEnterTotalWagesViewModel()
        {
        }
    }
}
