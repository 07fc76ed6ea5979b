using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.EasyStep.States.Personal
{
    /// <summary>
    /// User control associated with UpsellStateGotcha schema
    /// </summary>
    public partial class UpsellStateGotchaUC
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpsellStateGotchaUC"/> class.
        /// </summary>
        public UpsellStateGotchaUC()
        {
            InitializeComponent();

            // Unlike the other state screens, this one binds to UpsellStateGotchaViewModel, built
            // without an execution context.
            DataContext = new UpsellStateGotchaViewModel();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpsellStateGotchaUC"/> class.
        /// </summary>
        public UpsellStateGotchaUC(ViewExecutionContext env)
        {
            InitializeComponent();

            DataContext = new UpsellStateGotchaViewModel(env);
        }           

    }
}
