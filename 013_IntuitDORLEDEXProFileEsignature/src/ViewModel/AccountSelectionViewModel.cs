/*
 * Backs a dialog in which the user picks one of the e-signature provider's accounts and connects
 * it as their default. Text properties take resource keys and store the translated string, and
 * setting Provider builds the matching service through ESigServiceFactory. The caller must set
 * Provider, AccessToken and ProviderUser and fill ProviderAccounts before the user connects.
 * ConnectCommand is enabled only while an account is selected; its handler stores the outcome in
 * ConnectionStatus and raises Close so the view can shut and the caller can read the result.
 */
using Intuit.DORLEDEX.Accelerators.ServiceContainer;
using Intuit.DORLEDEX.Accelerators.Logging;
using Intuit.DORLEDEX.Accelerators.Services;
using Intuit.DORLEDEX.ProFile.Esignature.Model;
using Intuit.DORLEDEX.ProFile.Esignature.Providers;
using Intuit.DORLEDEX.ProFile.Esignature.Service;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Intuit.DORLEDEX.ProFile.Esignature.Command;

namespace Intuit.DORLEDEX.ProFile.Esignature.ViewModel
{
    public class AccountSelectionViewModel : ViewModelBase
    {
        private readonly ILog<AccountSelectionViewModel> log;
        private readonly ILanguageService languageService;
        /// <summary>
        /// Null until Provider is set; ExecuteConnectMethod calls it without a check, so Provider
        /// has to be assigned before the connect command runs.
        /// </summary>
        private IESignatureService service;

        private const string AccountSelectionHeaderKey = "ESign_AccountSelectionHeader";
        private const string AccountSelectionProfileKey = "ESign_AccountSelectionProfile";
        private const string AccountSelectionConnectKey = "ESign_AccountSelectionConnect";
        private bool close;
        private string accountSelectionHeader;
        private string accountSelectionProfile;
        private string connectText;

        /// <summary>
        /// Becomes true once a connect attempt finishes, whether or not it succeeded.
        /// </summary>
        public bool Close
        {
            get => close;
            set
            {
                close = value;
                SetPropertyChanged(nameof(Close));
            }
        }

        /// <summary>
        /// The setter expects a resource key, not display text: the value goes through
        /// GetDisplayString, so assigning already translated text would be looked up as a key.
        /// </summary>
        public string AccountSelectionHeader
        {
            get => accountSelectionHeader;
            set
            {
                accountSelectionHeader = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(AccountSelectionHeader));
            }
        }

        public string AccountSelectionProfile
        {
            get => accountSelectionProfile;
            set
            {
                accountSelectionProfile = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(AccountSelectionProfile));
            }
        }

        public string ConnectText
        {
            get => connectText;
            set
            {
                connectText = languageService.GetDisplayString(value);
                SetPropertyChanged(nameof(ConnectText));
            }
        }

        public ICommand ConnectCommand { get; set; }

        private ObservableCollection<EsigProviderAccount> providerAccounts;

        /// <summary>
        /// Raises the change notification even when the same collection instance is assigned again.
        /// </summary>
        public ObservableCollection<EsigProviderAccount> ProviderAccounts
        {
            get => providerAccounts;
            set
            {
                if (value != providerAccounts)
                {
                    providerAccounts = value;
                }
                SetPropertyChanged(nameof(ProviderAccounts));
            }
        }

        private EsigProviderAccount selectedProviderAccount;

        public EsigProviderAccount SelectedProviderAccount
        {
            get => selectedProviderAccount;
            set
            {
                if (value != selectedProviderAccount)
                {
                    selectedProviderAccount = value;
                }
                SetPropertyChanged(nameof(SelectedProviderAccount));
            }
        }

        private EsigProvider provider;

        /// <summary>
        /// Each assignment replaces service with a new one from the factory, so connecting always
        /// uses the service for the latest provider.
        /// </summary>
        public EsigProvider Provider
        {
            get => provider;
            set
            {
                provider = value;
                service = ESigServiceFactory.CreateEsignatureService(provider);
                SetPropertyChanged(nameof(Provider));
            }
        }

        public EsigProviderUser ProviderUser { get; set; }
        public string AccessToken { get; set; }
        /// <summary>
        /// These have no change notification; the caller fills the first two and reads
        /// ConnectionStatus after Close turns true.
        /// </summary>
        public bool ConnectionStatus { get; set; }

        public AccountSelectionViewModel()
        {
            // Resolved first because the text setters below call languageService.
            languageService = ServiceContainer.Resolve<ILanguageService>();
            log = ServiceContainer.Resolve<ILog<AccountSelectionViewModel>>();

            ConnectCommand = new RelayCommand(ExecuteConnectMethod, CanExecuteConnectMethod);
            AccountSelectionHeader = AccountSelectionHeaderKey;
            AccountSelectionProfile = AccountSelectionProfileKey;
            ConnectText = AccountSelectionConnectKey;
        }

        /// <summary>
        /// With no selected account the command cannot run, which keeps the connect button
        /// disabled.
        /// </summary>
        private bool CanExecuteConnectMethod(object arg) => SelectedProviderAccount != null;

        private void ExecuteConnectMethod(object obj)
        {
            // Does nothing, and leaves Close false, if the token is empty or the account or user
            // is missing.
            if (string.IsNullOrEmpty(AccessToken) || SelectedProviderAccount == null || ProviderUser == null)
            {
                return;
            }

            // The default account is a new object holding the selection's id, name and base URI,
            // not the list item itself.
            ProviderUser.DefaultAccount = new EsigProviderAccount()
            {
                EsigProviderAccountId = SelectedProviderAccount.EsigProviderAccountId,
                EsigProviderAccountName = SelectedProviderAccount.EsigProviderAccountName,
                ProviderBaseURI = SelectedProviderAccount.ProviderBaseURI
            };

            // ConnectionStatus mirrors ConnectAccount's result, and Close is raised in both cases.
            if (service.ConnectAccount(AccessToken, ProviderUser))
            {
                ConnectionStatus = true;
            }
            else
            {
                ConnectionStatus = false;
            }

            Close = true;
        }
    }
}
