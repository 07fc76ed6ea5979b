using System.Windows.Controls;
using System.Windows;
using System.Windows.Interop;

namespace Intuit.Dalvevik.Wte.Service.Experimentation.Experiments.ImportW2PDF
{
    /// <summary>
    /// Class that corresponds to Import W2 PDF Experiment XAML file.
    /// </summary>
    public partial class ImportW2PDFUC : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ImportW2PDFUC()
        {            
            this.InitializeComponent();
            // Each control instance gets its own view model, so a new overlay starts with no
            // option selected.
            ImportW2PDFExperimentViewModel uriVm = new ImportW2PDFExperimentViewModel();
            this.DataContext = uriVm;
        }
    }
}
