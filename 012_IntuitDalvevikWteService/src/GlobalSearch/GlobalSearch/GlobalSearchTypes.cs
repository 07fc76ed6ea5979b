/*
 * Declares a service that shows global search from a search view model, an enum that picks basic
 * self-help or self-help with a digital assistant, and a search panel state that can be toggled.
 */
using Intuit.Dalvevik.Wte.Service.Interview.Interview.ViewModel;

namespace Intuit.Dalvevik.Wte.Service.GlobalSearch.GlobalSearch
{
    public interface IGlobalSearchService
    {
        void DisplayGlobalSearch(SearchViewModel searchViewModel);
    }
}

namespace Intuit.Dalvevik.Wte.Service.GlobalSearch.GlobalSearch.ViewModel
{
    public enum HelpType
    {
        BasicSelfHelp,
        SelfHelpWithDigitalAssistant
    }

    public interface ISearchPanelViewState
    {
        void Toggle();
    }
}
