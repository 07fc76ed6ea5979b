using System;
using System.Net.NetworkInformation;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.GlobalSearch.GlobalSearch.ViewModel
{
    /// <summary>
    /// The help panel's search: the keyword, the panel state (restored or minimized) and the result
    /// state (loading, result list, single result). The panel's web widget raises the Fire... calls.
    /// </summary>
    public class GlobalSearchViewModel : ViewModelBase
    {
        private string keyword;
        private SearchItem searchItem;
        private bool showResultsPanel;
        private string resizeIconPath;
        private string headerText;
        private bool showSearchResults;
        private bool showJumpToLink;
        private bool isLoading;
        private string loadingText;
        private RelayCommand connectedCommand;

        public GlobalSearchViewModel()
        {
            ConnectionState = new NetworkConnectionState();
            PanelViewState = new Restored(this);
        }

        public event EventHandler SearchInitiated;

        public event EventHandler NavigateBackToResults;

        public event EventHandler<SearchEventArgs> SearchOnHelpPanel;

        public event EventHandler ReloadHelpPanel;

        public string Keyword
        {
            get { return keyword; }
            set { keyword = value; OnPropertyChanged("Keyword"); }
        }

        /// <summary>
        /// The outline topic the keyword leads to, shown as the jump-to link; null when there is none.
        /// </summary>
        public SearchItem SearchItem
        {
            get { return searchItem; }
            set { searchItem = value; OnPropertyChanged("SearchItem"); }
        }

        public bool ShowResultsPanel
        {
            get { return showResultsPanel; }
            set { showResultsPanel = value; OnPropertyChanged("ShowResultsPanel"); }
        }

        public string ResizeIconPath
        {
            get { return resizeIconPath; }
            set { resizeIconPath = value; OnPropertyChanged("ResizeIconPath"); }
        }

        public string HeaderText
        {
            get { return headerText; }
            set { headerText = value; OnPropertyChanged("HeaderText"); }
        }

        public bool ShowSearchResults
        {
            get { return showSearchResults; }
            set { showSearchResults = value; OnPropertyChanged("ShowSearchResults"); }
        }

        public bool ShowJumpToLink
        {
            get { return showJumpToLink; }
            set { showJumpToLink = value; OnPropertyChanged("ShowJumpToLink"); }
        }

        public bool IsLoading
        {
            get { return isLoading; }
            set { isLoading = value; OnPropertyChanged("IsLoading"); }
        }

        public string LoadingText
        {
            get { return loadingText; }
            set { loadingText = value; OnPropertyChanged("LoadingText"); }
        }

        public ISearchPanelViewState PanelViewState { get; set; }

        public ResultViewState ResultViewState { get; set; }

        /// <summary>
        /// Set when a search found the machine offline, until the connection is back.
        /// </summary>
        public bool ConnectionWasLost { get; set; }

        public NetworkConnectionState ConnectionState { get; set; }

        /// <summary>
        /// The connection is back: the panel reloads its widget.
        /// </summary>
        public ICommand ConnectedCommand
        {
            get
            {
                return connectedCommand = connectedCommand ?? new RelayCommand(() =>
                {
                    ConnectionWasLost = false;
                    if (ReloadHelpPanel != null)
                    {
                        ReloadHelpPanel(this, EventArgs.Empty);
                    }
                });
            }
        }

        public void FireSearchOnHelpPanel(SearchEventArgs args)
        {
            if (SearchOnHelpPanel != null)
            {
                SearchOnHelpPanel(this, args);
            }
        }

        public void FireSearchInitiated()
        {
            if (SearchInitiated != null)
            {
                SearchInitiated(this, EventArgs.Empty);
            }
        }

        public void FireInternetDisconnected()
        {
            ConnectionWasLost = true;
            IsLoading = false;
        }

        public void FireNavigateToSingleResult()
        {
            if (ResultViewState != null)
            {
                ResultViewState.Dispose();
            }

            ResultViewState = new SingleResultView(this);
            ResultViewState.EnterState();
        }

        public void FireNavigateBackToResults()
        {
            if (NavigateBackToResults != null)
            {
                NavigateBackToResults(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Whether the machine has a network connection.
    /// </summary>
    public class NetworkConnectionState
    {
        public bool IsConnected()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }

    /// <summary>
    /// A state of the result area; Dispose leaves it (its subscriptions are removed).
    /// </summary>
    public abstract class ResultViewState : IDisposable
    {
        public abstract void EnterState();

        protected abstract void Cleanup();

        public void Dispose()
        {
            Cleanup();
        }
    }

    /// <summary>
    /// The list of results of the last search.
    /// </summary>
    public class SearchResultsView : ResultViewState
    {
        private readonly GlobalSearchViewModel viewModel;

        public SearchResultsView(GlobalSearchViewModel vm)
        {
            viewModel = vm;
        }

        public override void EnterState()
        {
            viewModel.IsLoading = false;
            viewModel.ShowSearchResults = true;
        }

        protected override void Cleanup()
        {
        }
    }

    /// <summary>
    /// A search for a keyword on the help panel.
    /// </summary>
    public class SearchEventArgs : EventArgs
    {
        public SearchEventArgs(string keyword)
        {
            Keyword = keyword;
        }

        public string Keyword { get; private set; }
    }
}
