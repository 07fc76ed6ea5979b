using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    /// <summary>
    /// The view model of the document availability screen of the import; it carries the interview's execution context.
    /// </summary>
    public class ImportDocumentAvailabilityViewModel : ViewModelBase
    {
        public ImportDocumentAvailabilityViewModel()
        {
        }

        public ImportDocumentAvailabilityViewModel(ViewExecutionContext env) : base(env)
        {
        }
    }
}
