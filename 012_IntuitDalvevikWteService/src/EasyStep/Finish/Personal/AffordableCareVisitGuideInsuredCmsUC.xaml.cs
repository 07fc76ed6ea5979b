/*
 * Hosts a screen whose XAML binds to AffordableCareVisitGuideInsuredCmsVM; each constructor builds
 * the XAML, then creates the view model and sets it as DataContext.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Finish.Personal
{
    /// <summary>
    /// Interaction logic for AffordableCareVisitGuideInsuredCmsUC.xaml
    /// </summary>
    public partial class AffordableCareVisitGuideInsuredCmsUC : UserControl
    {
        AffordableCareVisitGuideInsuredCmsVM vm;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AffordableCareVisitGuideInsuredCmsUC()
        {
            this.InitializeComponent();
            this.vm = new AffordableCareVisitGuideInsuredCmsVM();
            this.DataContext = vm;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="env">ExecutionContext object</param>
        public AffordableCareVisitGuideInsuredCmsUC(ViewExecutionContext env) 
        {
            this.InitializeComponent();
            // Given a context, the view model's ActionCommand does nothing; the parameterless one
            // instead publishes a metrics event and routes Back and kEPRC_Done.
            this.vm = new AffordableCareVisitGuideInsuredCmsVM(env);
            this.DataContext = vm;
        }
    }
}
