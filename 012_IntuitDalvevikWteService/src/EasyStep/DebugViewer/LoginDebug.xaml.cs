/*
 * Shows a debug sign-in window for a given scope type: the window builds its view model, hands it
 * the scope, and closes itself when the view model raises Closed. The view model collects user
 * name, password and an optional token expiration override, signs in through the resolved
 * IAuthentication service, and raises Closed after sign-in or on cancel. The override is applied
 * before sign-in and reset after it only when the authentication service also implements
 * IAuthenticationDebugConfiguration.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Authentication;
using System.Threading.Tasks;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.DebugViewer
{
    /// <summary>
    /// Interaction logic for LoginDebug.xaml
    /// </summary>
    public partial class LoginDebug : Window
    {
        public LoginDebug(ScopeType type)
        {
            InitializeComponent();
          
            var vm = new LoginDebugVM();
            vm.Type = type;
            // Both login and cancel end by raising Closed, which closes this window.
            vm.Closed += OnVMClosed;

            DataContext = vm;
        }

        private void OnVMClosed(object sender, EventArgs e)
        {
            this.Close();
        }
    }

    public class LoginDebugVM : Map.ViewModel.ViewModelBase
    {
        public LoginDebugVM()
        {
            // Going through the setter also sets TokenOverridenExpirationTime to 0.
            TokenExpirationTimeOverriden = false;
        }

        private ScopeType myScopeType;
        public ScopeType Type
        {
            get
            {
                return myScopeType;
            }
            set
            {
                myScopeType = value;
                OnPropertyChanged("Type");
            }
        }

        private string myUserName = string.Empty;
        public string UserName
        {
            get
            {
                return myUserName;
            }
            set
            {
                myUserName = value;
                OnPropertyChanged("UserName");
            }
        }


        private string myPassword = string.Empty;
        public string Password
        {
            get
            {
                return myPassword;
            }
            set
            {
                myPassword = value;
                OnPropertyChanged("Password");
            }
        }

        private ICommand myLoginCommand;
        public ICommand LoginCommand
        {
            get
            {
                if (myLoginCommand == null)
                {
                    // CanExecuteLogin always returns true, so login is never disabled.
                    myLoginCommand = new RelayCommandAsync(() => ExecuteLoginAsync(), () => CanExecuteLogin);
                }
                return myLoginCommand;
            }
        }
               
        private bool CanExecuteLogin
        {
            get
            {
                return true;
            }
        }

        private async Task ExecuteLoginAsync()
        {
            var auth = Ioc.Resolve<IAuthentication>();

            var config = auth as IAuthenticationDebugConfiguration;
            // The override applies only when the box is checked, the time is positive and the
            // service supports debug configuration; checked with 0, sign-in uses the normal
            // expiration.
            if (TokenExpirationTimeOverriden && TokenOverridenExpirationTime > 0 && config != null)
            {
                config.OverrideTokenExpirationTime(Type, TokenOverridenExpirationTime);
            }
            
            // The sign-in result is not inspected and the window closes either way; if SignInAsync
            // throws, the reset and Closed below are skipped.
            SignInResult result = await auth.SignInAsync(UserName, Password, Type);
                                                
            if (config != null)
            {
                // Restores the normal expiration for this scope after sign-in, whether or not an
                // override was applied.
                config.ResetTokenExpirationTime(Type);
            }

            if (Closed != null)
            {
                Closed(this, null);
            }
        }

        private RelayCommand myCancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (myCancelCommand == null)
                {
                    // Cancel raises Closed without signing in.
                    myCancelCommand = new RelayCommand(() => { Closed(this, null); }, () => { return true; });
                }
                return myCancelCommand;
            }
        }

        public event EventHandler Closed;

        private bool myTokenExpirationTimeOverriden;
        public bool TokenExpirationTimeOverriden
        {
            get
            {
                return myTokenExpirationTimeOverriden;
            }
            set
            {
                myTokenExpirationTimeOverriden = value;
                // Unchecking clears the override time to 0.
                if (!myTokenExpirationTimeOverriden)
                {
                    TokenOverridenExpirationTime = 0;
                }
                this.OnPropertyChanged("TokenExpirationTimeOverriden");
            }
        }

        private int myTokenOverridenExpirationTime;
        public int TokenOverridenExpirationTime
        {
            get
            {
                return myTokenOverridenExpirationTime;
            }
            set
            {
                myTokenOverridenExpirationTime = value;
                this.OnPropertyChanged("TokenOverridenExpirationTime");
            }
        }
    }
}
