/*
 * Holds the state and commands of the backup-to-cloud dialog: which account choice is selected and
 * which of the intro, sign-in and sign-up panels is visible. The OK command acts on the first
 * selected choice. It either closes the dialog and backs up the current tax return for an already
 * signed-in user, or asks the view through the reload events to refresh the sign-in or sign-up
 * widget. The view answers with ShowWidget once a widget has loaded, and the OK and cancel paths
 * report usage metrics through CloudStoreService.
 */
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Wte.Service.Authentication.ViewModel;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;

namespace Intuit.Dalvevik.Wte.Service.CloudStore
{
    public class BackupToCloudViewModel : ViewModelBase
    {
        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check even
        /// when no view is attached.
        /// </summary>
        public event EventHandler RequestClose = (a,b) => { };
        public event EventHandler ReloadSignUpAccountWidget = (a, b) => { };
        public event EventHandler ReloadSignInAccountWidget = (a,b) => { };

        public BackupToCloudViewModel()
        {
            // In the designer the dialog shows sample data and never resolves IAuthentication.
            if (IsInDesignMode)
            {
                ShowIntroPanel = true;
                ShowSignInPanel = ShowSignUpPanel = false;

                myLoggedInUserId = "test@user.example";
                return;
            }

            // A signed-in user defaults to using that account and anyone else to an existing
            // account; CreateNewAccount starts false, so exactly one choice is set.
            myLoggedInUserId = Ioc.Resolve<IAuthentication>().GetCurrentUserId();
            UseLoggedInAccount = IsLoggedIn;
            UseExistingAccount = !IsLoggedIn;
            ShowIntroPanel = true;
        }

        public bool IsLoggedIn
        {
            get
            {
                if (IsInDesignMode)
                {
                    return true;
                }
                // Signed in means GetCurrentUserId returned a non-empty ID at construction; the ID
                // is read once and never refreshed.
                return !String.IsNullOrEmpty(LoggedInUserId);
            }
        }

        private readonly string myLoggedInUserId;
        public string LoggedInUserId
        {
            get
            {
                return myLoggedInUserId;
            }
        }

        private bool myUseLoggedInAccount;
        public bool UseLoggedInAccount
        {
            get
            {
                return IsInDesignMode || myUseLoggedInAccount;
            }
            set
            {
                myUseLoggedInAccount = value;
            }
        }

        private bool myUseExistingAccount;
        public bool UseExistingAccount
        {
            get
            {
                return IsInDesignMode || myUseExistingAccount;
            }
            set
            {
                myUseExistingAccount = value;
                // UseExistingAccount and CreateNewAccount each raise notifications for both names,
                // so bindings to the pair re-read both values after either changes.
                OnPropertyChanged("UseExistingAccount");
                OnPropertyChanged("CreateNewAccount");
            }
        }

        private bool myCreateNewAccount;
        public bool CreateNewAccount
        {
            get
            {
                // In design mode this reads false, while UseLoggedInAccount and UseExistingAccount
                // read true.
                return !IsInDesignMode && myCreateNewAccount;
            }
            set
            {
                myCreateNewAccount = value;
                OnPropertyChanged("CreateNewAccount");
                OnPropertyChanged("UseExistingAccount");
            }
        }

        private bool myShowIntroPanel;
        public bool ShowIntroPanel
        {
            get
            {
                return myShowIntroPanel;
            }
            set
            {
                myShowIntroPanel = value;
                OnPropertyChanged("ShowIntroPanel");
            }
        }

        private bool myShowSignInPanel;
        public bool ShowSignInPanel
        {
            get
            {
                return myShowSignInPanel;
            }
            set
            {
                myShowSignInPanel = value;
                OnPropertyChanged("ShowSignInPanel");
            }
        }

        private bool myShowSignUpPanel;
        public bool ShowSignUpPanel
        {
            get
            {
                return myShowSignUpPanel;
            }
            set
            {
                myShowSignUpPanel = value;
                OnPropertyChanged("ShowSignUpPanel");
            }
        }

        /// <summary>
        /// Called by the view when an account widget has loaded. The intro panel is hidden and at
        /// most one of the sign-in and sign-up panels is shown. The Progress event with default
        /// arguments follows the "Loading.." progress that ExecuteOKCommandAsync publishes.
        /// </summary>
        public void ShowWidget(WidgetType widgetType)
        {
            ShowIntroPanel = false;
            ShowSignInPanel = widgetType == WidgetType.SignIn;
            ShowSignUpPanel = widgetType == WidgetType.SignUp;
            ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, this, new ProgressEventArgs());
        }

        private ICommand myOKCommand;
        public ICommand OKCommand
        {
            get
            {
                if (myOKCommand == null)
                {
                    // Created on first access and reused afterwards.
                    myOKCommand = new RelayCommandAsync(ExecuteOKCommandAsync);
                }
                return myOKCommand;
            }
        }

        /// <summary>
        /// The choices are tested in order, so if several flags are true the logged-in account
        /// wins, then an existing account, then a new one. Example: a signed-in user keeps the
        /// default UseLoggedInAccount, so the dialog closes and a backup starts with
        /// BackupMode.AlwaysBackup; with UseExistingAccount the sign-in widget is reloaded instead
        /// and the dialog stays open.
        /// </summary>
        private async Task ExecuteOKCommandAsync()
        {
            if (UseLoggedInAccount)
            {
                // Nothing happens when the logged-in choice is set but no user ID was found.
                if (!IsLoggedIn)
                {
                    return;
                }
                CloudStoreService.SendSimpleCloudMetrics("UserLogIn", "Using LoggedIn Account", this);
                RequestClose(this, EventArgs.Empty);
                await BackupCurrentTaxReturnToCloud();
            }
            else if (UseExistingAccount)
            {
                ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, this, new ProgressEventArgs("AccountWidget", "Loading.."));
                CloudStoreService.SendSimpleCloudMetrics("UserLogIn", "Using Existing Account", this);
                ReloadSignInAccountWidget(this, EventArgs.Empty);
            }
            else if (CreateNewAccount)
            {
                ServiceMediator.EventMediator.Publish(ServiceEvents.Progress, this, new ProgressEventArgs("AccountWidget", "Loading.."));
                CloudStoreService.SendSimpleCloudMetrics("UserLogIn", "Creating New Account", this);
                ReloadSignUpAccountWidget(this, EventArgs.Empty);
            }
        }

        public async Task BackupCurrentTaxReturnToCloud()
        {
            // Also called by the view after a successful sign-in through the widget.
            var cloudStoreService = Ioc.TryResolve<ICloudStoreService>();
            await cloudStoreService.BackupTaxReturnAsync(BackupMode.AlwaysBackup);
        }

        private ICommand myCancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (myCancelCommand == null)
                {
                    myCancelCommand = new RelayCommand(ExecuteCancelCommandAsync);
                }
                return myCancelCommand;
            }
        }

        /// <summary>
        /// Records the cancellation metric, then asks the view to close; no backup is started.
        /// </summary>
        private void ExecuteCancelCommandAsync()
        {
            CloudStoreService.SendSimpleCloudMetrics("BackupToCloudCanceled", "BackupToCloud Cancelled", this);
            RequestClose(this, EventArgs.Empty);
        }
    }
}
