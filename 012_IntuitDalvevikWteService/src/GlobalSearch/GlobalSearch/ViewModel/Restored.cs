/*
 * Panel state for an expanded results panel: it shows the panel, sets the minimize icon and a
 * fixed header, and Toggle swaps in a new Minimized.
 */
namespace Intuit.Dalvevik.Wte.Service.GlobalSearch.GlobalSearch.ViewModel
{
    public class Restored : ISearchPanelViewState
    {
        GlobalSearchViewModel ViewModel;

        public Restored(GlobalSearchViewModel vm)
        {
            Map.Logger.Instance().Info("HelpPanel VM: Restored");
            ViewModel = vm;
            ViewModel.ShowResultsPanel = true;
            ViewModel.ResizeIconPath = "../Resources/widget-minimize-icon-white.png";
            ViewModel.HeaderText = "Top Questions";
        }

        public void Toggle()
        {
            ViewModel.PanelViewState = new Minimized(ViewModel);
        }
    }
}
