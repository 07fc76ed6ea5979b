using System;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Esd.WinClient.Application.UX;
using Install = Intuit.Jalrato.Esd.WinClient.Api.Install;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates
{
    /// <summary>
    /// The update dialogs of one application: no updates available, recent updates, update
    /// history and custom messages, each with the product's skin and the application's update
    /// history.
    /// </summary>
    public partial class UpdateDialog
    {
        public UpdateDialog(UXUpdateDialogData dialogData)
            : this(dialogData, new Model(dialogData.ApplicationId))
        {
        }

        public UpdateDialog(UXUpdateDialogData dialogData, Model model)
        {
            DialogData = dialogData;
            Model = model;
        }

        public UXUpdateDialogData DialogData { get; private set; }

        public Model Model { get; private set; }

        public DialogResult ShowNoUpdatesAvailable(IWin32Window owner, bool criticalOnly)
        {
            using (NoUpdatesAvailableForm form = new NoUpdatesAvailableForm())
            {
                form.CriticalOnly = criticalOnly;
                return Show(owner, form);
            }
        }

        /// <summary>
        /// Shows the downloads and installs the user has not seen yet; with none, nothing is shown
        /// and the result is None.
        /// </summary>
        public DialogResult ShowRecentUpdates(IWin32Window owner)
        {
            if (Model.RecentUpdateActivities.Count == 0)
            {
                return DialogResult.None;
            }
            using (RecentUpdatesForm form = new RecentUpdatesForm(false))
            {
                return Show(owner, form);
            }
        }

        public DialogResult ShowUpdateHistory(IWin32Window owner)
        {
            using (ViewUpdateHistoryForm form = new ViewUpdateHistoryForm())
            {
                return Show(owner, form);
            }
        }

        /// <summary>
        /// Shows the page at the address (an HTML message of the product); a link the user follows
        /// is handed to the handler instead of being opened in the dialog.
        /// </summary>
        public DialogResult ShowCustomMessage(IWin32Window owner, Uri messageUri, EventHandler<WebBrowserNavigatedEventArgs> linkFollowed)
        {
            using (CustomMessageForm form = new CustomMessageForm())
            {
                form.CustomMessageUri = messageUri;
                if (linkFollowed != null)
                {
                    form.CustomMessageNavigated += linkFollowed;
                }
                return Show(owner, form);
            }
        }

        /// <summary>
        /// Checks the update server for updates of the application and downloads them with their
        /// progress shown; then shows the no-updates or the recent-updates dialog. Abort when the
        /// check failed.
        /// </summary>
        public DialogResult CheckForUpdates(IWin32Window owner, Install.UpdateRetriever retriever)
        {
            DialogResult result;
            using (UpdateProgressForm form = new UpdateProgressForm(retriever))
            {
                result = Show(owner, form);
            }
            if (result == DialogResult.No)
            {
                return ShowNoUpdatesAvailable(owner, false);
            }
            return result == DialogResult.Abort ? result : ShowRecentUpdates(owner);
        }

        private DialogResult Show(IWin32Window owner, BaseForm form)
        {
            form.Model = Model;
            form.ApplySkin(DialogData);
            return form.ShowDialog(owner);
        }
    }
}
