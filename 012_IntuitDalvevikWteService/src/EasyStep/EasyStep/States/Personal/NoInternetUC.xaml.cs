using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.States.Personal
{
    /// <summary>
    /// User control associated with StateNoInternet_FR schema
    /// </summary>
    public partial class NoInternetUC
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoInternetUC"/> class.
        /// </summary>
        public NoInternetUC()
        {
            InitializeComponent();

            // Uses the same UpsellStateViewModel as the upsell screens, built here without an
            // execution context.
            DataContext = new UpsellStateViewModel();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NoInternetUC"/> class.
        /// </summary>
        public NoInternetUC(ViewExecutionContext env)
        {
            InitializeComponent();

            DataContext = new UpsellStateViewModel(env);
        }           

    }
}
