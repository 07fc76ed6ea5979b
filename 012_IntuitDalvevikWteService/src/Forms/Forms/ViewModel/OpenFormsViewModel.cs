/*
 * Builds a filtered tree of addable forms from the presenter's form sets, hiding internal
 * templates. Setting FilterKeywords also raises a change for Items, so a bound view reads a fresh
 * filtered copy. SelectionCommand can run only while SelectedItem is a ContainerTemplate. Running
 * it hands the template to the presenter's CreateShowForm and then raises RequestClose. Any
 * ShowForm event from the presenter is republished to the mediator as ShowFormAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.UseCase;

namespace Intuit.Dalvevik.Wte.Service.Forms.Forms.ViewModel
{
    /// <summary>
    /// Lists the forms the user may add to the return, one branch per form set, keeping only the
    /// forms whose names hold every filter keyword. Choosing a form asks the host to show it
    /// (the use case's ShowFormAsync), and closes the window.
    /// </summary>
    public class OpenFormsViewModel : ViewModelBase, IDisposable
    {
        private readonly OpenFormsPresenter myPresenter = new OpenFormsPresenter();
        private object mySelectedItem;
        private string myFilterKeywords;
        private RelayCommand mySelectionCommand;

        public OpenFormsViewModel()
        {
            // The presenter's event arguments go through unchanged, but the sender becomes this
            // view model.
            myPresenter.ShowForm += (sender, e) => UseCaseMeditor.EventMediator.Publish(UseCase.Commands.ShowFormAsync, this, e);
        }

        public event EventHandler RequestClose = delegate { };

        public IList<ContainerTemplateList> Items
        {
            get
            {
                // A null or blank filter gives no keywords, so All is true and every non-internal
                // template passes; "w 2" gives ["w","2"], and a template named "W-2 Wage" passes
                // because both appear, matched case-insensitively.
                string[] keywords = (myFilterKeywords ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                List<ContainerTemplateList> lists = new List<ContainerTemplateList>();
                foreach (ContainerTemplateList list in myPresenter.Items)
                {
                    // New lists are built on every read, so filtering never changes the
                    // presenter's own lists.
                    ContainerTemplateList shown = new ContainerTemplateList { Parent = list.Parent };
                    shown.Templates.AddRange(list.Templates.Where(t => !t.Internal && keywords.All(k =>
                        (t.ShortName + " " + t.LongName).IndexOf(k, StringComparison.OrdinalIgnoreCase) >= 0)));
                    // A form set left with no matching form is dropped from the tree.
                    if (shown.Templates.Count > 0)
                    {
                        lists.Add(shown);
                    }
                }

                return lists;
            }
        }

        public string FilterKeywords
        {
            get { return myFilterKeywords; }
            set
            {
                myFilterKeywords = value;
                OnPropertyChanged("FilterKeywords");
                OnPropertyChanged("Items");
            }
        }

        public object SelectedItem
        {
            get { return mySelectedItem; }
            set
            {
                mySelectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        /// <summary>Shows the chosen form; it can run only while a form, not a form set, is chosen.</summary>
        public ICommand SelectionCommand
        {
            get
            {
                // Created once; its can-run test reads SelectedItem each time it is asked.
                if (mySelectionCommand == null)
                {
                    mySelectionCommand = new RelayCommand(
                        () =>
                        {
                            myPresenter.CreateShowForm((ContainerTemplate)SelectedItem);
                            // RequestClose starts as an empty delegate, so it can be raised
                            // without a null check.
                            RequestClose(this, EventArgs.Empty);
                        },
                        () => SelectedItem is ContainerTemplate);
                }

                return mySelectionCommand;
            }
        }

        public void Dispose()
        {
            myPresenter.Dispose();
        }
    }
}
