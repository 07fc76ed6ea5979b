/*
 * Panel state for a collapsed results panel: it hides the panel, shows the restore icon and puts
 * the keyword in the header, and Toggle swaps in Restored.
 */
namespace Intuit.Dalvevik.Wte.Service.GlobalSearch.GlobalSearch.ViewModel
{
    public class Minimized : ISearchPanelViewState
    {
        GlobalSearchViewModel ViewModel;

        public Minimized(GlobalSearchViewModel vm)
        {
            Map.Logger.Instance().Info("HelpPanel VM: Minimized");
            ViewModel = vm;
            ViewModel.ShowResultsPanel = false;
            ViewModel.ResizeIconPath = "../Resources/widget-restore-icon-white.png";
            ViewModel.HeaderText = "Results for " + ViewModel.Keyword;
        }

        public void Toggle()
        {
            ViewModel.PanelViewState = new Restored(ViewModel);
        }
    }
}
