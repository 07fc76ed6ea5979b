/*
 * Backs the window that lists tax returns stored in the cloud, keeping the list, the selected
 * return and the signed-in user ID for binding. Restore opens the chosen return through
 * ITaxReturnSync, after a confirmation if a local copy already exists. Delete removes it remotely
 * and then from the list, and signing in as another user reloads the list from ICloudStoreService.
 * Each path that changes the list moves the selection to its first item, and a confirmed restore
 * or a cancel raises RequestClose so the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Map.Mediator;
using System.Windows.Input;
using Intuit.Dalvevik.Wte.Service.Authentication;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.Factory;
using System.Windows.Forms;
using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.CloudStore
{
    public class CloudTaxReturnsListVM : ViewModelBase
    {

        public event EventHandler RequestClose = (a, b) => { };

        public CloudTaxReturnsListVM(ICollection<TaxReturnInfo> taxReturnsList)
        {
            // Only an ObservableCollection is adopted, and it is the caller's own instance, so the
            // later Clear, Add and Remove calls change that collection and the bound list updates.
            var returnsCollection = taxReturnsList as ObservableCollection<TaxReturnInfo>;
            if (returnsCollection != null)
                TaxReturnsList = returnsCollection;

            // Must be resolved before SetInitialInformationAsync, which reads the current user ID
            // from it.
            myAuthentication = Ioc.Resolve<IAuthentication>();
            SetInitialInformationAsync();
            mySignInWithAnotherUser = new RelayCommandAsync(() => SignInAuthetication());
        }

        /// <summary>
        /// The list is reloaded only after the sign-in dialog reports success; otherwise nothing
        /// changes.
        /// </summary>
        private async Task SignInAuthetication()
        {
            bool isSuccess = false;
            if (myAuthentication != null)
            {
                isSuccess = myAuthentication.ShowSignInDialog(ScopeType.OnlyoptOutLaterSignIn, "");
            }

            var cloudStoreService = Ioc.Resolve<ICloudStoreService>();
            if (cloudStoreService != null && isSuccess)
            {
                var returnsCollection = await cloudStoreService.LoadTaxReturnsListAsync() as ObservableCollection<TaxReturnInfo>;
                CurrentUser = myAuthentication.GetCurrentUserId();
                if (returnsCollection != null)
                {
                    // The contents are replaced in place rather than by assigning a new
                    // collection, since TaxReturnsList raises no change notification and the bound
                    // view keeps the old instance.
                    TaxReturnsList.Clear();
                    foreach (var taxReturn in returnsCollection)
                    {
                        TaxReturnsList.Add(taxReturn);
                    }
                    SelectedTaxReturn = TaxReturnsList.FirstOrDefault();
                }
            }
        }
        public ObservableCollection<TaxReturnInfo> TaxReturnsList { get; set; }

        private TaxReturnInfo mySelectedTaxReturn;
        public TaxReturnInfo SelectedTaxReturn
        {
            get
            {
                return mySelectedTaxReturn;
            }
            set
            {
                mySelectedTaxReturn = value;
                OnPropertyChanged("SelectedTaxReturn");
            }
        }

        private string myCurrentUser;
        public string CurrentUser
        {
            get { return myCurrentUser; }
            set
            {
                myCurrentUser = value;
                OnPropertyChanged("CurrentUser");
            }
        }

        private ICommand mySignInWithAnotherUser;
        public ICommand SignInWithAnotherUser
        {
            get { return mySignInWithAnotherUser; }
            set
            {
                mySignInWithAnotherUser = value;
                OnPropertyChanged("SignInWithAnotherUser");
            }
        }

        private IAuthentication myAuthentication;

        /// <summary>
        /// Runs synchronously despite its name; the selection becomes the first return, or null for
        /// an empty list.
        /// </summary>
        private void SetInitialInformationAsync()
        {
            SelectedTaxReturn = null;
            if (myAuthentication != null)
                CurrentUser = myAuthentication.GetCurrentUserId();
            SelectedTaxReturn = TaxReturnsList.FirstOrDefault();
        }

        private ICommand myCancelRestoreCommand;
        public ICommand CancelRestoreCommand
        {
            get
            {
                return myCancelRestoreCommand ??
                       (myCancelRestoreCommand = new RelayCommand(ExecuteCancelRestoreAsync));
            }
        }

        private ICommand myRestoreCommand;
        public ICommand RestoreCommand
        {
            get
            {
                // Created once; the command can run only while a return is selected, and its
                // parameter is the return to open.
                return myRestoreCommand ??
                       (myRestoreCommand = new RelayCommandAsync<object>(o => ExecuteRestoreAsync(o), () => CanRestore));
            }
        }

        private bool CanRestore
        {
            get
            {
                return SelectedTaxReturn != null;
            }
        }

        private async Task ExecuteRestoreAsync(object taxReturnInfoToBeOpened)
        {
            // A null or non-TaxReturnInfo parameter is ignored.
            if (taxReturnInfoToBeOpened == null || !(taxReturnInfoToBeOpened is TaxReturnInfo))
            {
                return;
            }

            var cloudStoreService = Ioc.TryResolve<ITaxReturnSync>();
            var openTaxReturn = true;
            SelectedTaxReturn = taxReturnInfoToBeOpened as TaxReturnInfo;

            // A non-empty local copy ID means this return was restored to this machine before, so
            // the user is asked before the local copy is replaced.
            var originalTaxReturnId = cloudStoreService.GetLocalCopyID(SelectedTaxReturn);
            if (!string.IsNullOrEmpty(originalTaxReturnId))
            {
                var message = "The selected tax return was restored earlier to this machine. Restoring it again will replace your local tax return. Are you sure you want to proceed?";
                var response = ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(message, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)) as AlertEventArgs;
                // Only an explicit No cancels; a null response or any other result lets the
                // restore go ahead.
                if (response != null && response.Result == DialogResult.No)
                {
                    openTaxReturn = false;
                }
            }

            if (openTaxReturn)
            {
                // The window is asked to close before the return opens; the success alert appears
                // only when OpenTaxReturnAsync returns a document.
                RequestClose(this, EventArgs.Empty);
                var document = await cloudStoreService.OpenTaxReturnAsync(SelectedTaxReturn.Key);
                if (document != null)
                {
                    var returnOpenedMessage = "We’ve successfully opened your tax return from the TurboTax Cloud.";
                    ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this, new AlertEventArgs(returnOpenedMessage, MessageBoxButtons.OK, MessageBoxIcon.Information));
                }
            }
        }

        /// <summary>
        /// Records the cancel metric for the restore list dialog and closes it without opening
        /// anything.
        /// </summary>
        private void ExecuteCancelRestoreAsync()
        {
            CloudStoreService.SendSimpleCloudMetrics("RestoreFromCloudCanceled", "FromRestoreListDialog", this);
            RequestClose(this, EventArgs.Empty);
        }

        private ICommand myDeleteReturnCommand;
        public ICommand DeleteReturnCommand
        {
            get
            {
                return myDeleteReturnCommand ??
                       (myDeleteReturnCommand = new RelayCommandAsync<object>(o => ExecuteDeleteReturnAsync(o), () => CanDelete));
            }
        }

        private bool CanDelete
        {
            get
            {
                return SelectedTaxReturn != null;
            }
        }

        private async Task ExecuteDeleteReturnAsync(object taxReturnInfoToBeDeleted)
        {
            if (taxReturnInfoToBeDeleted == null || !(taxReturnInfoToBeDeleted is TaxReturnInfo))
            {
                return;
            }
            SelectedTaxReturn = taxReturnInfoToBeDeleted as TaxReturnInfo;
            // Held in a local so that Remove targets the return that was deleted, even if the
            // selection changes during the await.
            var taxReturnToDelete = SelectedTaxReturn;
            var success = await Ioc.Resolve<ITaxReturnSync>().DeleteTaxReturnAsync(taxReturnToDelete);
            if (success)
            {
                // Update the list of returns
                TaxReturnsList.Remove(taxReturnToDelete);
                // Example: deleting the only return empties the list and leaves the selection
                // null, which makes CanRestore and CanDelete false.
                SelectedTaxReturn = TaxReturnsList.FirstOrDefault();
            }
        }
    }

}
