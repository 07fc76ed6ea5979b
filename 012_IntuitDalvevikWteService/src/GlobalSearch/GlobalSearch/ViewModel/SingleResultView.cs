/*
 * Result-view state for one opened result: entering it hides the jump-to link and listens for
 * NavigateBackToResults, which disposes this state and enters a fresh SearchResultsView.
 */
using Intuit.Dalvevik.Wte.Service.GlobalSearch.GlobalSearch.ViewModel;
using System;

namespace Intuit.Dalvevik.Wte.Service.GlobalSearch.GlobalSearch.ViewModel
{
    public class SingleResultView : ResultViewState
    {
        GlobalSearchViewModel ViewModel;

        public SingleResultView(GlobalSearchViewModel vm) 
        {
            ViewModel = vm;
        }

        public override void EnterState()
        {
            Map.Logger.Instance().Info("HelpPanel VM: Entering SingleResultView ");
            ViewModel.ShowJumpToLink = false;
            // The subscription is made here, not in the constructor, so a state that is created
            // but never entered ignores back navigation.
            ViewModel.NavigateBackToResults += new EventHandler(ViewModel_NavigateBackToResults);
        }

        void ViewModel_NavigateBackToResults(object sender, EventArgs e)
        {
            Map.Logger.Instance().Info("HelpPanel VM: Going Back to Results");
            ViewModel.ShowJumpToLink = ViewModel.SearchItem != null;
            ViewModel.ResultViewState.Dispose();
            ViewModel.ResultViewState = new SearchResultsView(ViewModel);
            ViewModel.ResultViewState.EnterState();
        }

        protected override void Cleanup()
        {
            // A new delegate to the same method on the same object compares equal, so this removes
            // the handler added in EnterState.
            ViewModel.NavigateBackToResults -= new EventHandler(ViewModel_NavigateBackToResults);
        }
    }
}
