using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Wte.Service.Authentication;
using System;
using System.Windows.Input;
using Intuit.Dalvevik.Map.UI.Wpf;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.DebugViewer
{
    /// <summary>
    /// Encapsulate the Authentication debugging view model
    /// </summary>
    public class AuthenticationDebugViewModel : ViewModelBase
    {
        /// <summary>
        /// Encapsulate the runtime authentication service
        /// </summary>
        private IAuthentication               myAuthService;

        /// <summary>
        /// Encapsulate the runtime authentication debug config service
        /// </summary>
        private IAuthenticationDebugConfiguration     myAuthServiceDebugConfig;

        /// <summary>
        /// Encapsulate the signed-in user ID
        /// </summary>
        private string mySignedInUserId = string.Empty;

        /// <summary>
        /// Encapsulate the IUS signed-in user ID
        /// </summary>
        private string myIUSSignedInUserId = string.Empty;

        /// <summary>
        /// Encapsulate the flag indicating whether if we have a long-lived token
        /// </summary>
        private bool   myIsLongLiveTokenPresent;

        /// <summary>
        /// Encapsulate the long-lived token
        /// </summary>
        private string myLongLiveToken = string.Empty;

        /// <summary>
        /// Encapsulate the long-lived token expiration
        /// </summary>
        private string myLongLiveTokenExpiration = string.Empty;

        /// <summary>
        /// Encapsulate the flag indicating whether if we have a short-lived token
        /// </summary>
        private bool   myIsShortLiveTokenPresent;

        /// <summary>
        /// Encapsulate the short-lived token
        /// </summary>
        private string myShortLiveToken = string.Empty;

        /// <summary>
        /// Encapsulate the short-lived token expiration
        /// </summary>
        private string myShortLiveTokenExpiration = string.Empty;

        /// <summary>
        /// Encapsulate the flag indicating whether if we have an IUS token
        /// </summary>
        private bool myIsIUSTokenPresent;

        /// <summary>
        /// Encapsulate the IUS token
        /// </summary>
        private string myIUSToken = string.Empty;

        /// <summary>
        /// Encapsulate the IUS token expiration
        /// </summary>
        private string myIUSTokenExpiration = string.Empty;

        /// <summary>
        /// Initializes a new instance of the AuthenticationDebugViewModel class.
        /// </summary>
        public AuthenticationDebugViewModel()
        {
            // A designer host gets fixed sample values instead of a resolved authentication
            // service, so the layout can be previewed without one.
            if (this.IsInDesignMode)
            {
                this.BuildDesignData();
            }
            else
            {
                this.BuildRuntimeData();
            }
        }

        /// <summary>
        /// Build the design time data
        /// </summary>
        private void BuildDesignData()
        {
            // These are sample values only. The short-lived token is shown as absent and the other
            // two as present, so the designer shows both an enabled login and an enabled logout.
            this.SignedInUserId                 = "turbotaxUser";
            // One instant is reused for all three expirations. ToString formats it with the
            // current culture, the same way the runtime values are formatted.
            DateTime expiration                 = DateTime.Now;

            this.IUSSignedInUserId = "iusTurbotaxUser";
            this.ShortLiveToken                 = "SHORTLIVEDTOKENCOMEANDGO";
            this.IsShortLiveTokenPresent        = false;
            this.ShortLiveTokenExpiration       = expiration.ToString();

            this.LongLiveToken                  = "LONGLIVEDTOKENSAREALWAYSTHERE";
            this.IsLongLiveTokenPresent         = true;
            this.LongLiveTokenExpiration        = expiration.ToString();

            this.IUSToken = "IUSTOKENSAREALWAYSTHERE";
            this.IsIUSTokenPresent = true;
            this.IUSTokenExpiration = expiration.ToString();
        }

        /// <summary>
        /// Build the runtime data
        /// </summary>
        private void BuildRuntimeData()
        {
            // A null result is tolerated. Refresh and the logout commands check for it, and the
            // screen then keeps its initial empty values.
            this.myAuthService          = Ioc.TryResolve<IAuthentication>();
            // The 'as' cast yields null when the service does not implement the debug interface.
            // Refresh then clears every token field instead of reading it.
            this.myAuthServiceDebugConfig = this.myAuthService as IAuthenticationDebugConfiguration;
            // The screen is filled once at construction. After that, Refresh runs only after a
            // login or logout command.
            this.Refresh();
        }

        /// <summary>
        /// Update the view model
        /// </summary>
        private void Refresh()
        {
            // With no service, nothing is overwritten, so every field keeps its initial or last
            // value.
            if (this.myAuthService == null)
            {
                return;
            }

            // User IDs are read even without the debug interface. Only the token details need it.
            this.SignedInUserId = this.myAuthService.GetCurrentUserId();
            this.IUSSignedInUserId = this.myAuthService.GetCurrentUserId(ScopeType.IUS);

            if (this.myAuthServiceDebugConfig != null)
            {
                /**
                 * Process Short-Lived Token
                 */
                this.ShortLiveToken = this.myAuthServiceDebugConfig.GetTicket(ScopeType.EasyStep);
                // A null ticket and an empty ticket both count as absent. This flag decides which
                // of the short-lived login and logout commands is enabled.
                this.IsShortLiveTokenPresent = !string.IsNullOrEmpty(this.ShortLiveToken);

                DateTime time = DateTime.Now;
                // When no expiration is reported, the earlier expiration text is kept rather than
                // cleared.
                if (this.myAuthServiceDebugConfig.GetTokenExpirationTime(ScopeType.EasyStep, out time))
                {
                    this.ShortLiveTokenExpiration = time.ToString();
                }

                /**
                 * Process Long-Lived Token
                 */
                this.LongLiveToken = this.myAuthServiceDebugConfig.GetTicket(ScopeType.IdsToPtat);
                // EasyStep is read as the short-lived token and IdsToPtat as the long-lived one.
                // The login commands use the same scope pairing.
                this.IsLongLiveTokenPresent = !string.IsNullOrEmpty(this.LongLiveToken);

                time = DateTime.Now;
                // The same rule applies here: a false result keeps the earlier text.
                if (this.myAuthServiceDebugConfig.GetTokenExpirationTime(ScopeType.IdsToPtat, out time))
                {
                    this.LongLiveTokenExpiration = time.ToString();
                }

                /**
                 * Process IUS Token
                 */
                this.IUSToken = this.myAuthServiceDebugConfig.GetTicket(ScopeType.IUS);
                this.IsIUSTokenPresent = !string.IsNullOrEmpty(this.IUSToken);

                time = DateTime.Now;
                if (this.myAuthServiceDebugConfig.GetTokenExpirationTime(ScopeType.IUS, out time))
                {
                    this.IUSTokenExpiration = time.ToString();
                }
            }
            else
            {
                // Without the debug interface no token can be inspected, so all three are shown as
                // absent with an empty value and expiration. This enables every login command and
                // disables every logout command.
                this.ShortLiveToken = string.Empty;
                this.IsShortLiveTokenPresent = false;
                this.ShortLiveTokenExpiration = string.Empty;

                this.LongLiveToken = string.Empty;
                this.IsLongLiveTokenPresent = false;
                this.LongLiveTokenExpiration = string.Empty;

                this.IUSToken = string.Empty;
                this.IsIUSTokenPresent = false;
                this.IUSTokenExpiration = string.Empty;
            }
        }

        /// <summary>
        /// Get or set the signed-in user ID
        /// </summary>
        public string SignedInUserId
        {
            get
            {
                return this.mySignedInUserId;
            }

            set
            {
                // Change notification is raised on every assignment, even when the value is the
                // same.
                this.mySignedInUserId = value;
                // The string must match the property name exactly. A rename that misses it
                // silently stops the bound view from updating.
                this.OnPropertyChanged("SignedInUserId");
            }
        }

        /// <summary>
        /// Get or set the IUS signed-in user ID
        /// </summary>
        public string IUSSignedInUserId
        {
            get
            {
                return this.myIUSSignedInUserId;
            }

            set
            {
                this.myIUSSignedInUserId = value;
                this.OnPropertyChanged("IUSSignedInUserId");
            }
        }

        /// <summary>
        /// Get or set whether a long-lived token is present
        /// </summary>
        public bool IsLongLiveTokenPresent
        {
            get
            {
                return this.myIsLongLiveTokenPresent;
            }

            set
            {
                this.myIsLongLiveTokenPresent = value;
                this.OnPropertyChanged("IsLongLiveTokenPresent");
            }
        }

        /// <summary>
        /// Get or set the long-lived token
        /// </summary>
        public string LongLiveToken
        {
            get
            {
                return this.myLongLiveToken;
            }

            set
            {
                this.myLongLiveToken = value;
                this.OnPropertyChanged("LongLiveToken");
            }
        }

        /// <summary>
        /// Get or set the long-lived token expiration
        /// </summary>
        public string LongLiveTokenExpiration
        {
            get
            {
                return this.myLongLiveTokenExpiration;
            }

            set
            {
                this.myLongLiveTokenExpiration = value;
                this.OnPropertyChanged("LongLiveTokenExpiration");
            }
        }

        /// <summary>
        /// Get or set whether a short-lived token is present
        /// </summary>
        public bool IsShortLiveTokenPresent
        {
            get
            {
                return this.myIsShortLiveTokenPresent;
            }

            set
            {
                this.myIsShortLiveTokenPresent = value;
                this.OnPropertyChanged("IsShortLiveTokenPresent");
            }
        }

        /// <summary>
        /// Get or set the short-lived token
        /// </summary>
        public string ShortLiveToken
        {
            get
            {
                return this.myShortLiveToken;
            }

            set
            {
                this.myShortLiveToken = value;
                this.OnPropertyChanged("ShortLiveToken");
            }
        }

        /// <summary>
        /// Get or set the short-lived token expiration
        /// </summary>
        public string ShortLiveTokenExpiration
        {
            get
            {
                return this.myShortLiveTokenExpiration;
            }

            set
            {
                this.myShortLiveTokenExpiration = value;
                this.OnPropertyChanged("ShortLiveTokenExpiration");
            }
        }

        /// <summary>
        /// Get or set whether an IUS token is present
        /// </summary>
        public bool IsIUSTokenPresent
        {
            get
            {
                return this.myIsIUSTokenPresent;
            }

            set
            {
                this.myIsIUSTokenPresent = value;
                this.OnPropertyChanged("IsIUSTokenPresent");
            }
        }

        /// <summary>
        /// Get or set the IUS token
        /// </summary>
        public string IUSToken
        {
            get
            {
                return this.myIUSToken;
            }

            set
            {
                this.myIUSToken = value;
                this.OnPropertyChanged("IUSToken");
            }
        }

        /// <summary>
        /// Get or set the IUS token expiration
        /// </summary>
        public string IUSTokenExpiration
        {
            get
            {
                return this.myIUSTokenExpiration;
            }

            set
            {
                this.myIUSTokenExpiration = value;
                this.OnPropertyChanged("IUSTokenExpiration");
            }
        }

        /// <summary>
        /// Encapsulate the command to log in using Short-lived Token
        /// </summary>
        private RelayCommand myLoginShortLivedTokenCommand;

        /// <summary>
        /// Get the command to log in using Short-lived Token
        /// </summary>
        public ICommand LoginShortLivedTokenCommand
        {
            get
            {
                // The command is created on first read and cached, so every binding receives the
                // same instance.
                if (this.myLoginShortLivedTokenCommand == null)
                {
                    this.myLoginShortLivedTokenCommand = new RelayCommand
                                                             (
                                                              () => this.ExecuteLoginShortLivedToken(),
                                                              () => this.CanExecuteLoginShortLivedToken
                                                             );
                }

                return this.myLoginShortLivedTokenCommand;
            }
        }

        /// <summary>
        /// Get the flag indicating that we can execute the command to log in using Short-lived Token
        /// </summary>
        private bool CanExecuteLoginShortLivedToken
        {
            get
            {
                // Login is offered only while no short-lived token is present, and the matching
                // logout requires one. At most one of the pair is enabled at a time.
                return !this.IsShortLiveTokenPresent;
            }
        }

        /// <summary>
        /// Execute the command to log in using Short-lived Token
        /// </summary>
        private void ExecuteLoginShortLivedToken()
        {
            // The dialog is given the EasyStep scope, which is the scope Refresh reads as the
            // short-lived token.
            var windowInstance = new LoginDebug(ScopeType.EasyStep);
            var LoginWindow = new WpfDialogPromptProxy(windowInstance);
            CommandMediator.Publish
            ("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", LoginWindow, new EventArgs());
            // State is re-read after the dialog is published, so the presence flags, and with them
            // which commands are enabled, follow whatever the sign-in changed.
            this.Refresh();
        }

        /// <summary>
        /// Encapsulate the command to log in using Long-lived Token
        /// </summary>
        private RelayCommand myLoginLongLivedTokenCommand;

        /// <summary>
        /// Get the command to log in using Long-lived Token
        /// </summary>
        public ICommand LoginLongLivedTokenCommand
        {
            get
            {
                if (this.myLoginLongLivedTokenCommand == null)
                {
                    this.myLoginLongLivedTokenCommand = new RelayCommand
                                                             (
                                                              () => this.ExecuteLoginLongLivedToken(),
                                                              () => this.CanExecuteLoginLongLivedToken
                                                             );
                }

                return this.myLoginLongLivedTokenCommand;
            }
        }

        /// <summary>
        /// Get the flag indicating that we can execute the command to log in using Long-lived Token
        /// </summary>
        private bool CanExecuteLoginLongLivedToken
        {
            get
            {
                // This is the opposite of CanExecuteLogoutLongLivedToken, so login and logout for
                // this token are never enabled together.
                return !this.IsLongLiveTokenPresent;
            }
        }

        /// <summary>
        /// Execute the command to log in using Long-lived Token
        /// </summary>
        private void ExecuteLoginLongLivedToken()
        {
            // IdsToPtat is the scope Refresh reads as the long-lived token.
            var windowInstance = new LoginDebug(ScopeType.IdsToPtat);
            var LoginWindow = new WpfDialogPromptProxy(windowInstance);
            CommandMediator.Publish
            ("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", LoginWindow, new EventArgs());
            // As with the other logins, Refresh must follow the dialog so the long-lived presence
            // flag and command states are current.
            this.Refresh();
        }


        /// <summary>
        /// Encapsulate the command to log out using Short-lived Token
        /// </summary>
        private RelayCommand myLogoutShortLivedTokenCommand;

        /// <summary>
        /// Get the command to log out using Short-lived Token
        /// </summary>
        public ICommand LogoutShortLivedTokenCommand
        {
            get
            {
                if (this.myLogoutShortLivedTokenCommand == null)
                {
                    this.myLogoutShortLivedTokenCommand = new RelayCommand
                                                              (
                                                               () => this.ExecuteLogoutShortLivedToken(),
                                                               () => this.CanExecuteLogoutShortLivedToken
                                                              );
                }

                return this.myLogoutShortLivedTokenCommand;
            }
        }

        /// <summary>
        /// Get the flag indicating that we can execute the command to log out using Short-lived Token
        /// </summary>
        private bool CanExecuteLogoutShortLivedToken
        {
            get
            {
                return this.IsShortLiveTokenPresent;
            }
        }

        /// <summary>
        /// Execute the command to log out using Short-lived Token
        /// </summary>
        private void ExecuteLogoutShortLivedToken()
        {
            this.Refresh();
        }


        /// <summary>
        /// Encapsulate the command to log out using Long-lived Token
        /// </summary>
        private RelayCommand myLogoutLongLivedTokenCommand;

        /// <summary>
        /// Get the command to log out using Long-lived Token
        /// </summary>
        public ICommand LogoutLongLivedTokenCommand
        {
            get
            {
                if (this.myLogoutLongLivedTokenCommand == null)
                {
                    this.myLogoutLongLivedTokenCommand = new RelayCommand
                                                              (
                                                               () => this.ExecuteLogoutLongLivedToken(),
                                                               () => this.CanExecuteLogoutLongLivedToken
                                                              );
                }

                return this.myLogoutLongLivedTokenCommand;
            }
        }

        /// <summary>
        /// Get the flag indicating that we can execute the command to log out using Long-lived Token
        /// </summary>
        private bool CanExecuteLogoutLongLivedToken
        {
            get
            {
                return this.IsLongLiveTokenPresent;
            }
        }

        /// <summary>
        /// Execute the command to log out using Long-lived Token
        /// </summary>
        private void ExecuteLogoutLongLivedToken()
        {
            // Without a service nothing is signed out and the screen is not refreshed.
            if (this.myAuthService != null)
            {
                // Refresh follows the sign-out so the screen shows whatever the sign-out changed,
                // including which of login and logout is enabled.
                this.myAuthService.SignOut(ScopeType.IdsToPtat, null);
                this.Refresh();
            }
        }

        /// <summary>
        /// Encapsulate the command to log in using IUS Token
        /// </summary>
        private RelayCommand myLoginIUSTokenCommand;

        /// <summary>
        /// Get the command to log in using IUS Token
        /// </summary>
        public ICommand LoginIUSTokenCommand
        {
            get
            {
                if (this.myLoginIUSTokenCommand == null)
                {
                    this.myLoginIUSTokenCommand = new RelayCommand
                                                             (
                                                              () => this.ExecuteLoginIUSToken(),
                                                              () => this.CanExecuteLoginIUSToken
                                                             );
                }

                return this.myLoginIUSTokenCommand;
            }
        }

        /// <summary>
        /// Get the flag indicating that we can log in using IUS Token
        /// </summary>
        private bool CanExecuteLoginIUSToken
        {
            get
            {
                // Login is offered only while no IUS token is present. Logout requires one.
                return !this.IsIUSTokenPresent;
            }
        }

        /// <summary>
        /// Execute the command to log in using IUS Token
        /// </summary>
        private void ExecuteLoginIUSToken()
        {
            // The IUS scope is also the one used for IUSSignedInUserId, so a sign-in here can
            // change that ID as well.
            var windowInstance = new LoginDebug(ScopeType.IUS);
            var LoginWindow = new WpfDialogPromptProxy(windowInstance);
            CommandMediator.Publish
            ("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.DialogPrompt", LoginWindow, new EventArgs());
            // The state is re-read after the dialog so the IUS user ID, token and command states
            // are current.
            this.Refresh();
        }

        /// <summary>
        /// Encapsulate the command to log out using IUS Token
        /// </summary>
        private RelayCommand myLogoutIUSTokenCommand;

        /// <summary>
        /// Get the command to log out using IUS Token
        /// </summary>
        public ICommand LogoutIUSTokenCommand
        {
            get
            {
                if (this.myLogoutIUSTokenCommand == null)
                {
                    this.myLogoutIUSTokenCommand = new RelayCommand
                                                              (
                                                               () => this.ExecuteLogoutIUSToken(),
                                                               () => this.CanExecuteLogoutIUSToken
                                                              );
                }

                return this.myLogoutIUSTokenCommand;
            }
        }

        /// <summary>
        /// Get the flag indicating that we can log out using IUS Token
        /// </summary>
        private bool CanExecuteLogoutIUSToken
        {
            get
            {
                return this.IsIUSTokenPresent;
            }
        }

        /// <summary>
        /// Execute the command to log out using IUS Token
        /// </summary>
        private void ExecuteLogoutIUSToken()
        {
            if (this.myAuthService != null)
            {
                // The IUS scope is passed here, so only the IUS session is targeted. Refresh then
                // re-reads both user IDs and all three tokens.
                this.myAuthService.SignOut(ScopeType.IUS, null);
                this.Refresh();
            }
        }
    }
}
