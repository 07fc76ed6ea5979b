using System;
using System.Collections.Generic;
using System.Linq;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Import;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    /// <summary>
    /// The financial institutions a screen lists for one import source (the screen's list, split
    /// at commas), and the one picked, which is pushed to the engine's list control.
    /// </summary>
    public class FIListControlViewModel : ViewModelBase
    {
        private readonly int myControlId;
        private string mySelectedItem;

        public FIListControlViewModel(int controlId, ImportSourceType source, string importableList)
        {
            myControlId = controlId;
            Source = source;
            Items = (importableList ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(i => i.Trim()).ToList();
        }

        public ImportSourceType Source { get; private set; }

        public List<string> Items { get; private set; }

        /// <summary>How many rows of the list show at once.</summary>
        public int VisibleRows { get; set; }

        public string SelectedItem
        {
            get
            {
                return mySelectedItem;
            }
            set
            {
                mySelectedItem = value;
                IInterview interview = Ioc.TryResolve<IInterview>();
                if (interview != null && value != null)
                {
                    interview.FiListPushValue(myControlId, value);
                }

                OnPropertyChanged("SelectedItem");
            }
        }
    }
}
