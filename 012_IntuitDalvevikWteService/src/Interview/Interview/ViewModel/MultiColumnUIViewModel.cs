using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Interview.Screens;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel
{
    /// <summary>
    /// The records of a multi-column list of the screen: sorted by the column whose header is
    /// clicked, added, edited and deleted through the engine.
    /// </summary>
    public class MultiColumnUIViewModel : ViewModelBase
    {
        private readonly int myControlId;
        private string mySortPath;
        private ListSortDirection mySortDirection;
        private RelayCommand myAddCommand;

        public MultiColumnUIViewModel(MultiColumnUI mcui, int controlId)
        {
            myControlId = controlId;
            Rows = new ObservableCollection<string>(mcui == null ? new string[0] : mcui.RowList.ToArray());
            IsPIIPresent = mcui != null && mcui.HasPII;
        }

        public ObservableCollection<string> Rows { get; private set; }

        /// <summary>The list shows personal data (masked while the screen is shared).</summary>
        public bool IsPIIPresent { get; set; }

        public ICommand AddCommand
        {
            get
            {
                if (myAddCommand == null)
                {
                    myAddCommand = new RelayCommand(() => Interview.AddMcuiRecord(myControlId), () => Interview != null);
                }

                return myAddCommand;
            }
        }

        public void EditRecord(int index)
        {
            Interview.EditMcuiRecord(myControlId, index);
        }

        public void DeleteRecord(int index)
        {
            Interview.DeleteMcuiRecord(myControlId, index);
        }

        /// <summary>A first click sorts ascending by the header's column, a second click on it descending.</summary>
        public void SortGrid(GridViewColumnHeader header)
        {
            Binding binding = header.Column == null ? null : header.Column.DisplayMemberBinding as Binding;
            string path = binding == null || binding.Path == null ? string.Empty : binding.Path.Path;
            mySortDirection = path == mySortPath && mySortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            mySortPath = path;
            ICollectionView view = CollectionViewSource.GetDefaultView(Rows);
            view.SortDescriptions.Clear();
            view.SortDescriptions.Add(new SortDescription(path, mySortDirection));
        }

        private static IInterview Interview
        {
            get { return Ioc.TryResolve<IInterview>(); }
        }
    }
}
