/*
 * Result-view state that shows the results panel and starts a keyword search, stopping early when
 * offline or after a lost connection; once SearchInitiated fires, it unsubscribes and hands over
 * to SearchResultsView.
 */
using Intuit.Dalvevik.Wte.Service.GlobalSearch.GlobalSearch.ViewModel;
using System;

namespace Intuit.Dalvevik.Wte.Service.GlobalSearch.GlobalSearch.ViewModel
{
    public class LoadingResults : ResultViewState
    {
        GlobalSearchViewModel ViewModel;

        public LoadingResults(GlobalSearchViewModel vm)
        {
            ViewModel = vm;
            // The handler is subscribed here rather than in EnterState, so it is live from
            // construction until Cleanup removes it.
            ViewModel.SearchInitiated += ViewModel_SearchInitiated;
        }

        public override void EnterState()
        {
            Map.Logger.Instance().Info("HelpPanel VM: Entering LoadingResults");
            // If the panel state is Minimized, Toggle replaces it with Restored, whose constructor
            // sets ShowResultsPanel true.
            if (!ViewModel.ShowResultsPanel)
            {
                ViewModel.PanelViewState.Toggle();
            }
            ViewModel.ShowSearchResults = true;

            if (!ViewModel.ConnectionState.IsConnected())
            {
                ViewModel.FireInternetDisconnected();
                ViewModel.ShowJumpToLink = ViewModel.SearchItem != null;
                return;
            }
            else if (ViewModel.ConnectionWasLost)
            {
                // With the connection back, ConnectedCommand runs instead, and no search is fired
                // on this path.
                ViewModel.ConnectedCommand.Execute(null);
                return;
            }


            ViewModel.IsLoading = true;
            ViewModel.LoadingText = "Searching...";
            ViewModel.FireSearchOnHelpPanel(new SearchEventArgs(ViewModel.Keyword));
        }

        void ViewModel_SearchInitiated(object sender, EventArgs e)
        {
            Cleanup();
            ViewModel.ResultViewState = new SearchResultsView(ViewModel);
            ViewModel.ResultViewState.EnterState();
        }

        protected override void Cleanup()
        {
            ViewModel.SearchInitiated -= ViewModel_SearchInitiated ;
        }
    }
}
