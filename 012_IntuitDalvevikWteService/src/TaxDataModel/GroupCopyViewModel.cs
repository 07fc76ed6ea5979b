using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
    /// <summary>
    /// Group copy view model for the dialog to remove copies.
    /// </summary>
    public class GroupCopyViewModel : ViewModelBase
    {
        /// <summary>
        /// Selected group copy item from UI.
        /// </summary>
        private GroupCopy mySelectedGroupCopy;

        /// <summary>
        /// Reference to tax return presenter.
        /// </summary>
        private TaxReturnProject myTaxReturn;

        /// <summary>
        /// Group copy list representing the existing copies.
        /// </summary>
        private ObservableCollection<GroupCopy> myGroupCopyList;

        /// <summary>
        /// The remove group copy command.
        /// </summary>
        private RelayCommand myRemoveGroupCopyCommand;

        /// <summary>
        /// Event hooked up by View to request for closing the UI.
        /// </summary>
        public event EventHandler RequestClose = delegate {}; //// empty subscription to avoid null validation
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Intuit.Dalvevik.Wte.Service.TaxDataModel.GroupCopyViewModel"/> class.
        /// </summary>
        /// <param name="taxReturn">The tax return.</param>
        public GroupCopyViewModel(TaxReturnProject taxReturn)
        {
            // The copy list is not built here. It is built on the first read of GroupCopyList.
            myTaxReturn = taxReturn;
        }

        /// <summary>
        /// Initializes the group copy list.
        /// </summary>
        private void InitializeGroupCopyList()
        {
            // Each read of ExistingGroupCopies queries the service again and returns a new
            // collection.
            if (ExistingGroupCopies == null)
            {
                return;
            }

            // Assigning through the property raises change notification for the bound view.
            GroupCopyList = new ObservableCollection<GroupCopy>();

            foreach (GroupCopy copy in ExistingGroupCopies)
            {
                AddGroupCopy(copy);
            }
        }

        /// <summary>
        /// Adds the group copy.
        /// </summary>
        /// <param name="copy">The copy.</param>
        private void AddGroupCopy(GroupCopy copy)
        {
            if (copy == null)
            {
                return;
            }
            
            // Only self and member copies are shown to the user as these are most commonly copied forms.
            GroupTemplate.AgencyScopeType template = copy.Template.AgencyScope;
            // Only Self or Member copies with a non-empty template name are listed.
            if (template == GroupTemplate.AgencyScopeType.Self || template == GroupTemplate.AgencyScopeType.Member)
            {
                if (!string.IsNullOrEmpty(copy.Template.Name))
                {
                    GroupCopyList.Add(copy);
                }
            }

            // Children are visited even when their parent is not listed, so the result is a flat,
            // depth-first list.
            foreach (GroupCopy childCopy in copy.Children)
            {
                AddGroupCopy(childCopy);
            }
        }

        /// <summary>
        /// Removes the group copy.
        /// </summary>
        /// <param name="groupCopy">The group copy.</param>
        private void RemoveGroupCopy(GroupCopy groupCopy)
        {
            RemoveGroupCopyContext context = new RemoveGroupCopyContext(TaxReturn);
            context.GroupCopyAddress = groupCopy.Address;
            // The resolved service is used without a null check.
            Ioc.TryResolve<ITaxDataModelService>().RemoveGroupCopy(context);
        }

        /// <summary>
        /// Gets or sets the object representing UI-selected item.
        /// </summary>
        /// <value>The selected template.</value>
        public GroupCopy SelectedGroupCopy
        {
            get
            {
                return mySelectedGroupCopy;
            }

            set
            {
                mySelectedGroupCopy = value;
                OnPropertyChanged("SelectedGroupCopy");
            }
        }

        /// <summary>
        /// Gets tax return.
        /// </summary>
        /// <value>The tax return.</value>
        public TaxReturnProject TaxReturn
        {
            get
            {
                return myTaxReturn;
            }
        }

        /// <summary>
        /// Gets or sets the group copy list.
        /// </summary>
        /// <value>The group copy list.</value>
        public ObservableCollection<GroupCopy> GroupCopyList
        {
            get
            {
                if (myGroupCopyList == null)
                {
                    InitializeGroupCopyList();
                }

                return myGroupCopyList;
            }

            set
            {
                myGroupCopyList = value;
                OnPropertyChanged("GroupCopyList");
            }
        }
        
        /// <summary>
        /// Gets the existing group copies.
        /// </summary>
        /// <value>The existing group copies.</value>
        internal ObservableCollection<GroupCopy> ExistingGroupCopies
        {
            get
            {
                EnumerateGroupCopiesContext context = new EnumerateGroupCopiesContext(TaxReturn);
                return new ObservableCollection<GroupCopy>(Ioc.TryResolve<ITaxDataModelService>().EnumerateGroupCopies(context));
            }
        }

        /// <summary>
        /// Gets the copy agency scope.
        /// </summary>
        /// <value>The copy agency scope.</value>
        public GroupTemplate.AgencyScopeType CopyAgencyScope
        {
            get
            {
                EnumerateGroupCopiesContext context = new EnumerateGroupCopiesContext(TaxReturn);
                // A flat list is requested, so each copy is counted once. The result is the
                // bitwise OR of all copy scopes, or None when there are no copies.
                context.Hierarchal = false;
                IList<GroupCopy> list = Ioc.TryResolve<ITaxDataModelService>().EnumerateGroupCopies(context);
                GroupTemplate.AgencyScopeType result = GroupTemplate.AgencyScopeType.None;
                foreach (GroupCopy copy in list)
                {
                    result |= copy.Template.AgencyScope;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the template agency scope.
        /// </summary>
        /// <value>The template agency scope.</value>
        public GroupTemplate.AgencyScopeType TemplateAgencyScope
        {
            get
            {
                // This is the bitwise OR of all template scopes for this return, or None when the
                // list is empty.
                EnumerateGroupTemplatesContext context = new EnumerateGroupTemplatesContext(TaxReturn.RuntimeId);
                context.TaxReturnProjectId = TaxReturn.Id;
                IList<GroupTemplate> list = Ioc.TryResolve<ITaxDataModelService>().EnumerateGroupTemplates(context);
                GroupTemplate.AgencyScopeType result = GroupTemplate.AgencyScopeType.None;
                foreach (GroupTemplate template in list)
                {
                    result |= template.AgencyScope;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the remove group copy command.
        /// </summary>
        /// <value>The remove group copy command.</value>
        public ICommand RemoveGroupCopyCommand
        {
            get
            {
                if (myRemoveGroupCopyCommand == null)
                {
                    // The command is created once. Its enabled state follows whether a copy is
                    // selected.
                    myRemoveGroupCopyCommand = new RelayCommand(
                        () => { ExecuteRemoveGroupCopyCommand(); },
                        () => { return CanExecuteRemoveGroupCopyCommand; });
                }

                return myRemoveGroupCopyCommand;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can execute close command.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance [can execute close command]; otherwise, <c>false</c>.
        /// </value>
        public bool CanExecuteRemoveGroupCopyCommand
        {
            get { return SelectedGroupCopy != null; }
        }
        
        /// <summary>
        /// Executes the remove group copy command.
        /// </summary>
        internal void ExecuteRemoveGroupCopyCommand()
        {
            // The command can also be invoked directly, so the selection is checked again here.
            if (!CanExecuteRemoveGroupCopyCommand)
            {
                return;
            }

            // set up the message for alert prompt
            StringBuilder message = new StringBuilder();
            message.AppendFormat(TaxDataModelUserPrompts.RemoveGroupCopyWarning, SelectedGroupCopy.Template.Name);
            message.Append(Environment.NewLine);
            message.Append(Environment.NewLine);
            message.Append(TaxDataModelUserPrompts.RemoveGroupCopyPrompt);

            // set up the prompt with arguments
            AlertEventArgs args = new AlertEventArgs(message.ToString());
            args.Buttons = System.Windows.Forms.MessageBoxButtons.YesNo;
            args.Icon = System.Windows.Forms.MessageBoxIcon.Question;
            // The answer is read right after Publish. The prompt handler must set args.Result
            // before returning, or the result counts as not Yes.
            ServiceMediator.CommandMediator.Publish(ServiceCommands.AlertPrompt, this, args);

            // if user clicked YES
            if (args.Result == System.Windows.Forms.DialogResult.Yes)
            {
                if (Logger.Instance().IsTraceEnabled())
                {
                    Logger.Instance().Trace(string.Format("Selected item removed from existing copies: {0}", SelectedGroupCopy.Template.Name));
                }

                // The selection is still needed here, so it is cleared only after the removal.
                RemoveGroupCopy(SelectedGroupCopy);

                // Reinitialize group copy list to get the latest
                // group copy list from TDMS
                GroupCopyList = null;
                SelectedGroupCopy = null;
                // Values are recalculated so the return reflects the removed copy.
                Ioc.TryResolve<ITaxDataModelService>().CompleteCalculations();
            }

            // close the dialog if all the copies have been removed already.
            if (GroupCopyList.Count == 0)
            {
                RequestClose(this, new EventArgs());
            }
        }
    }
}
