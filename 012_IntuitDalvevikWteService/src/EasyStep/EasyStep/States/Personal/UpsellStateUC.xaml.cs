using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.States.Personal
{
    /// <summary>
    /// User control associated with UpsellState schema
    /// </summary>
    public partial class UpsellStateUC
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpsellStateUC"/> class.
        /// </summary>
        public UpsellStateUC()
        {
            InitializeComponent();

            // DataContext is set after InitializeComponent, so it replaces any DataContext the
            // XAML assigns.
            DataContext = new UpsellStateViewModel();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpsellStateUC"/> class.
        /// </summary>
        public UpsellStateUC(ViewExecutionContext env)
        {
            InitializeComponent();

            DataContext = new UpsellStateViewModel(env);
        }
    }
}
