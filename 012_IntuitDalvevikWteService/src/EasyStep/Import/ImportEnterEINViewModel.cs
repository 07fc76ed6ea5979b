using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    /// <summary>
    /// The view model of the screen where the user enters the employer's EIN of an import.
    /// </summary>
    public class ImportEnterEINViewModel : ViewModelBase
    {
        public ImportEnterEINViewModel()
        {
        }
    }
}
