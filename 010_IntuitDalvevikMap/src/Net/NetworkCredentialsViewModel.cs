/*
 * Backs a proxy sign-in dialog that shows a message built from the proxy address and
 * authentication realm and holds the entered user name and SecureString password. When OkCommand
 * runs, it raises RequestClose and then stores the credentials through ProxyCredentials.Save.
 * Setting either proxy property rebuilds ProxyMessage and raises change notifications for both.
 */
using System;
using System.Security;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.Resources;
using Intuit.Dalvevik.Map.ViewModel;

namespace Intuit.Dalvevik.Map.Net
{
    public class NetworkCredentialsViewModel : ViewModelBase
    {
        /// <summary>
        /// The empty delegate lets ExecuteOk raise the event without a null check when nobody has
        /// subscribed.
        /// </summary>
        public event EventHandler RequestClose = delegate {};
        
        public NetworkCredentialsViewModel()
        {
            if (IsInDesignMode)
            {
                SetDesignData();
            }
            else
            {
                UserName = "";
                Password = new SecureString();
            }
            // At runtime the address and realm are still null here, and String.Format renders null
            // arguments as empty text.
            BuildProxyMessage();
        }

        /// <summary>
        /// Releases the SecureString's buffer when the view model is collected.
        /// </summary>
        ~NetworkCredentialsViewModel()
        {
            if (Password != null)
            {
                Password.Dispose();
                Password = null;
            }
        }

        public string UserName { get; set; }
        public SecureString Password { get; set; }

        string myProxyServerAddress;
        public string ProxyServerAddress
        {
            get { return myProxyServerAddress; }
            set
            {
                myProxyServerAddress = value;
                BuildProxyMessage();
                OnPropertyChanged("ProxyServerAddress");
            }
        }

        string myProxyAuthenticationRealm;
        public string ProxyAuthenticationRealm
        {
            get { return myProxyAuthenticationRealm; }
            set
            {
                myProxyAuthenticationRealm = value;
                BuildProxyMessage();
                OnPropertyChanged("ProxyAuthenticationRealm");
            }
        }

        public string ProxyMessage { get; set; }

        RelayCommand myOkCommand;
        public ICommand OkCommand
        {
            get
            {
                if (myOkCommand == null)
                {
                    // The command is created on first access and the same instance is returned
                    // afterwards.
                    myOkCommand = new RelayCommand(() => ExecuteOk());
                }
                return myOkCommand;
            }
        }

        void ExecuteOk()
        {
            // Listeners are told to close before the credentials are written, so any exception
            // from Save surfaces after the dialog was asked to close.
            RequestClose(this, EventArgs.Empty);

            ProxyCredentials.Save(UserName, Password);
        }

        void BuildProxyMessage()
        {
            // The resource string receives the proxy address and the realm as its first and second
            // format arguments.
            ProxyMessage = String.Format(CS_Resource.NetworkCredentialsViewModel_BuildProxyMessage_ProxyMessage, ProxyServerAddress, ProxyAuthenticationRealm);
            OnPropertyChanged("ProxyMessage");
        }

        [System.ComponentModel.Localizable(false)]
        internal void SetDesignData()
        {
            UserName = "MyUserName";
            Password = SecureStringHandler.ConvertStringToSecureString("MyPassword");
            ProxyServerAddress = "http://127.0.1.0000/";
            ProxyAuthenticationRealm = "TestProxy(username: 1, password: 1)";
            BuildProxyMessage();
        }
    }
}
