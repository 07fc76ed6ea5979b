/*
 * Shows the non-W2 step of the financial-institution data-acquisition import, with a solid gray
 * background behind it. The parameterless constructor binds its own view model, adds the
 * background, and fills the dynamic and help sections unless the view model reports an FDP import.
 * The context-taking constructor only binds a new view model.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.WPF.ControlStyles;
using Intuit.Dalvevik.Wte.Service.Interview.Interview.XamlPainter;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import {
    /// <summary>
    /// Interaction logic for ImportDataAcquisitionNonW2UC.xaml
    /// </summary>
    public partial class ImportDataAcquisitionNonW2UC : UserControl
    {
        /// <summary>
        /// Only the parameterless constructor binds this instance; the other constructor binds a
        /// separate view model.
        /// </summary>
        private ImportFIDataAcquisitionViewModel vm = new ImportFIDataAcquisitionViewModel(false);
    
        public ImportDataAcquisitionNonW2UC()
        {
            InitializeComponent();
            this.DataContext = vm;
            AddNonW2Background();
            // For an FDP import both sections are left unbuilt.
            if (!vm.isFDPImport)
            {
                vm.BuildScreen(dynamicSection);
                vm.BuildHelpAndExplanationSection(helpSection);
            }
        }

        public ImportDataAcquisitionNonW2UC(ViewExecutionContext env)
        {
            InitializeComponent();
            ImportFIDataAcquisitionViewModel importFIDataAcquisitionNonW2ViewModel = new ImportFIDataAcquisitionViewModel(env, false);
            this.DataContext = importFIDataAcquisitionNonW2ViewModel;
        }

        private void AddNonW2Background()
        {
            BackgroundUC background = new BackgroundUC(InterviewGraphicsStyles.Instance.GetBackgroundStyle("solid_gray"));
            // Z-index -1 draws the background beneath sibling content, and the span of 2 stretches
            // it across two grid columns.
            background.SetValue(Panel.ZIndexProperty, -1);
            background.SetValue(Grid.ColumnSpanProperty, 2);
            this.NonW2Background.Children.Add(background);
        }      
    }    
}
