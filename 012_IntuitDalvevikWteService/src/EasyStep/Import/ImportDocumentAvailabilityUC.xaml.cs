/*
 * WPF user control whose code-behind loads its XAML and sets a new
 * ImportDocumentAvailabilityViewModel as the data context that its bindings resolve against.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import
{
    /// <summary>
    /// Interaction logic for ImportDocumentAvailabilityUC.xaml
    /// </summary>
    public partial class ImportDocumentAvailabilityUC : UserControl
    {
        public ImportDocumentAvailabilityUC()
        {
            InitializeComponent();
            DataContext = new ImportDocumentAvailabilityViewModel();
        }

        /// <summary>
        /// Passes the given execution context on to the view model.
        /// </summary>
        public ImportDocumentAvailabilityUC(ViewExecutionContext env)
        {
            InitializeComponent();
            DataContext = new ImportDocumentAvailabilityViewModel(env);
        }
    }
}
