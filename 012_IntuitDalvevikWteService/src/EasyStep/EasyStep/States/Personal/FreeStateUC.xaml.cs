using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.States.Personal
{
    /// <summary>
    /// User control associated with StateComplete_FR schema
    /// </summary>
    public partial class FreeStateUC
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FreeStateUC"/> class.
        /// </summary>
        public FreeStateUC()
        {
            // DataContext is set after InitializeComponent, so it replaces any DataContext the
            // XAML assigns.
            InitializeComponent();

            DataContext = new UpsellStateViewModel();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeStateUC"/> class.
        /// </summary>
        public FreeStateUC(ViewExecutionContext env)
        {
            InitializeComponent();

            // Passes the execution context through to the view model.
            DataContext = new UpsellStateViewModel(env);
        }           

    }
}
