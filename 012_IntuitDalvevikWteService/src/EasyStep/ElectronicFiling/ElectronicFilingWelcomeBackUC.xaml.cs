/*
 * Plain public-field classes nest a token response: an error with code, type and message, and data
 * holding a card token that carries a client mutation id and a response with an id. Alongside
 * them, a WPF user control builds its XAML and binds it to a welcome-back view model, created with
 * or without a view execution context.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Map.ViewModel;


namespace Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling
{
    public class TokenResponseError
    {
        public string code;
        public string type;
        public string message;
    }

    public class TokenResponseData
    {
        public CreditCardToken Moneymovement_Wallet_WalletToken_createCardToken;
    }

    public class CreditCardToken
    {
        public string clientMutationId;
        public CreditCardTokenResponse moneymovementWalletWalletTokenCreateCardTokenRequest;
    }

    public class CreditCardTokenResponse
    {
        public string id;
    }

    /// <summary>
    /// Interaction logic for ElectronicFilingWelcomeBackUC.xaml
    /// </summary>
    public partial class ElectronicFilingWelcomeBackUC : UserControl
    {
        /// <summary>
        /// Constructor 
        /// </summary>
        public ElectronicFilingWelcomeBackUC()
        {
            InitializeComponent();
            // The view model is assigned after InitializeComponent, so the bindings declared in
            // the XAML resolve against it.
            DataContext = new ElectronicFilingWelcomeBackViewModel();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="env">ViewExecutionContext</param>
        public ElectronicFilingWelcomeBackUC(ViewExecutionContext env)
        {
            InitializeComponent();
            // Same as the parameterless constructor, except that the context is handed to the view
            // model.
            DataContext = new ElectronicFilingWelcomeBackViewModel(env);
        }
    }
}
